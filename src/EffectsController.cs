/*
 * Drives screen-wide feedback for the game. Camera filter components are switched on and off by
 * enum through a dictionary built in initialize. A flash canvas and two blend-mode images are
 * faded with DOTween, circle transitions go to the transition controller, and shake and tremble go
 * to GameScreen alongside iOS haptics. initialize must run before the other methods, because it
 * fills the dictionary and the GameScreen reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG;
using DG.Tweening;
using BlendModes;
using UnityEngine.UI;
using Kino;

public class EffectsController : CnCController
{
    public enum ScreenEffect
    {
        HEAT,
        BLUR_FOCUS,
        PIXELATION,
 
    }
    /// <summary>
    /// Optional settings for PlayScreenEffect; only BLUR_FOCUS reads them, using point as the blur
    /// centre.
    /// </summary>
    public class ScreenEffectParams
    {
        public float amount;
        public Vector2 point;
    }

    //screen shake
	public float screenShakeMultiplier;

    public CanvasGroup flashCanvas;
    public Image flashImage;

    public CanvasGroup blendCanvas;
    public Image blendImage;

    public CanvasGroup blendCanvasUnderlay;
    public Image blendImageUnderlay;

    [Space]
	[Header("Screen Effects")]
    public CameraFilterPack_Distortion_Wave_Horizontal heat;
    public CameraFilterPack_Pixel_Pixelisation pixelation;
    public CameraFilterPack_Blur_Focus blurFocus;

    //references
    private GameScreen m_gameScreen;

    /// <summary>
    /// Enum-to-component lookup; StopAllScreenEffects disables every entry.
    /// </summary>
    private Dictionary<ScreenEffect, MonoBehaviour> m_cameraFilterEffects;

    private Tweener m_flashTween;

    public override void initialize()
    {
        base.initialize();

        m_gameScreen = m_controller.getController<GameScreen>();

        m_cameraFilterEffects = new Dictionary<ScreenEffect, MonoBehaviour>();
        m_cameraFilterEffects.Add(ScreenEffect.HEAT, heat);
        m_cameraFilterEffects.Add(ScreenEffect.BLUR_FOCUS, blurFocus);
        m_cameraFilterEffects.Add(ScreenEffect.PIXELATION, pixelation);

        // The flash overlay starts invisible.
        flashCanvas.alpha = 0;

        StopAllScreenEffects();
    }

    public void setRoom(Room p_room)
    {
        // Pair with removeRoom for the same room, or the handler stays subscribed to that room's
        // event.
        p_room.OnRoomDestroyedEntity += EntityDestroyedHandler;
    }

    public void removeRoom(Room p_room)
    {
        p_room.OnRoomDestroyedEntity -= EntityDestroyedHandler;
    }

    public void EntityDestroyedHandler(Entity p_entity)
    {
    }

    public void ScreenTremble(int p_maxPixelDisplacement, float p_timeUntilDecay)
    {
        m_gameScreen.tremble(p_maxPixelDisplacement, p_timeUntilDecay);
    }

    public void ScreenShake(float p_force) 
    {
        // Thresholds apply to the scaled force. With a multiplier of 1, a force of 1.5 gives a
        // medium impact; with 0.5 it becomes 0.75, a light impact; below 0.5 there is no haptic.
        p_force *= screenShakeMultiplier;
        m_gameScreen.shake(p_force);
        
        if(p_force >= 2)  iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
        else if(p_force >= 1) iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
        else if(p_force >= 0.5)  iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
    }
    
	public void ButtonDown()
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Success);
    }

    public void PlayScreenEffect(ScreenEffect p_effect, ScreenEffectParams param = null)
    {
        // Effects absent from the dictionary are ignored.
        if (m_cameraFilterEffects.ContainsKey(p_effect))
            m_cameraFilterEffects[p_effect].enabled = true;
        

        if (param != null)
        {
            switch (p_effect)
            {
                case ScreenEffect.BLUR_FOCUS:
                    // The cast relies on the BLUR_FOCUS entry being the blurFocus component
                    // registered in initialize.
                    CameraFilterPack_Blur_Focus blurFocusEffect = m_cameraFilterEffects[p_effect] as CameraFilterPack_Blur_Focus;
                    blurFocusEffect.CenterX = param.point.x;
                    blurFocusEffect.CenterY = param.point.y;
                    break;

            }
        }
    }

    public void StopScreenEffect(ScreenEffect p_effect)
    {
        if (m_cameraFilterEffects.ContainsKey(p_effect))
            m_cameraFilterEffects[p_effect].enabled = false;
    }

    public T GetScreenEffect<T>(ScreenEffect p_effect) where T : MonoBehaviour
    {
        if (m_cameraFilterEffects.ContainsKey(p_effect))
            return m_cameraFilterEffects[p_effect] as T;

        return null;
    }

    public void ScreenFlash(int times = 3, Color color = default(Color))
    {
        if (m_flashTween != null)
        {
            if (m_flashTween.IsActive())
            {
                // Killing with completion finishes the running flash before the new one restarts
                // the alpha.
                m_flashTween.Kill(true);
            }
        }

        // default(Color) is all zeros, so omitting the colour gives white.
        if (color == default(Color))
            color = Color.white;

        flashCanvas.alpha = 1;
        flashImage.color = color;
        // Each loop fades alpha from 1 to 0 in 0.2 seconds, restarting at 1 under DOTween's
        // default loop type. Three loops last 0.6 seconds.
        m_flashTween = flashCanvas.DOFade(0, 0.2f).SetLoops(times);
    }

    public void SetScreenFadeSorting(string p_sortingLayer, int p_sortingOrder)
    {
        // Changes where the flash overlay draws; ResetScreenFadeSorting restores layer "UI", order
        // 0.
        flashCanvas.GetComponent<Canvas>().sortingLayerName = p_sortingLayer;
        flashCanvas.GetComponent<Canvas>().sortingOrder = p_sortingOrder;
    }

    public void ResetScreenFadeSorting()
    {
        SetScreenFadeSorting("UI", 0);
    }

    public void ScreenFade(Color color, float alpha = 1, float duration = 1)
    {
        flashImage.color = color;
        // Fades from the canvas's current alpha to the target over duration seconds.
        flashCanvas.DOFade(alpha, duration);
        
    }

    public void ScreenFlashInstantUnderlay(Color color)
    {
        blendCanvasUnderlay.alpha = 1;
        blendImageUnderlay.color = color;

        BlendModeEffect blendModeEffect = blendImageUnderlay.GetComponent<BlendModeEffect>();
        // The instant underlay always uses the Normal blend mode.
        blendModeEffect.BlendMode = BlendMode.Normal;
    }

    public void ScreenFlashInstant(Color color)
    {
        flashImage.color = color;
        flashCanvas.alpha = 1;
    }

    public void StopScreenFlash()
    {
        flashCanvas.alpha = 0;
    }

    public void StopAllScreenEffects()
    {
        foreach (var item in m_cameraFilterEffects)
        {
            item.Value.enabled = false;
        }

        RemoveBlendMode();
        RemoveBlendModeFadeUnderlay();
    }

    public void CloseBlackCircle(Vector2 p_point, float p_duration)
    {
        m_transitionController.animateClose(p_point, p_duration);
    }

    public void CloseBlackCircleInRadius(Vector2 p_point, float p_duration, float p_radius)
    {
        m_transitionController.animateClose(p_point, p_duration, p_radius);
    }

    public void CloseBlackCircleNoReset(Vector2 p_point, float p_duration, Ease p_ease)
    {
        m_transitionController.animateCloseNoReset(p_point, p_duration, 0, p_ease);
    }

    public void OpenBlackCircle(Vector2 p_point, float p_duration)
    {
        m_transitionController.animateOpen(p_point, p_duration);
    }

    public void EnableBlackOverlay()
    {
        m_transitionController.setupOverlay();
    }

    public void DisableBlackOverlay()
    {
        m_transitionController.deactivateOverlay();
    }

    public void BlendModeFade(Color color, BlendMode blendMode, float p_fadeFrom, float p_fadeTo, float p_duration)
    {
        // The colour's own alpha is replaced, so the fade always starts at p_fadeFrom.
        color.a = p_fadeFrom;

        blendImage.color = color;
        BlendModeEffect blendModeEffect = blendImage.GetComponent<BlendModeEffect>();
        blendModeEffect.BlendMode = blendMode;

        blendImage.DOFade(p_fadeTo, p_duration);
    }


    public void RemoveBlendMode()
    {
        // A clear colour hides the overlay; its blend mode is left as set.
        blendImage.color = Color.clear;
    }

    public void BlendModeFadeUnderlay(Color color, BlendMode blendMode, float p_fadeFrom, float p_fadeTo, float p_duration)
    {
        blendImageUnderlay.color = color;
        BlendModeEffect blendModeEffect = blendImageUnderlay.GetComponent<BlendModeEffect>();
        blendModeEffect.BlendMode = blendMode;

        // Here the canvas group alpha is faded rather than the image colour, so the colour's own
        // alpha also applies.
        blendCanvasUnderlay.alpha = p_fadeFrom;
        blendCanvasUnderlay.DOFade(p_fadeTo, p_duration);

    }

    public void RemoveBlendModeFadeUnderlay()
    {
        blendCanvasUnderlay.alpha = 0;
    }

    public void HitStopWithScreenShake(float p_stopDuration, float p_shakeForce)
    {
        StartCoroutine(DoHitStopWithScreenShake(p_stopDuration, p_shakeForce));
    }

    IEnumerator DoHitStopWithScreenShake(float p_stopDuration, float p_shakeForce)
    {
        // GameTime is frozen for p_stopDuration seconds, then set to 1 rather than to its earlier
        // value, and the shake follows.
        GameTime.timeScale = 0;
        yield return new WaitForSeconds(p_stopDuration);
        GameTime.timeScale = 1;
        ScreenShake(p_shakeForce);
    }
}

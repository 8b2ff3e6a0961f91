/*
 * Checks the visible results of EffectsController calls: haptic feedback chosen by shake force,
 * displacement of the game view, camera filters switched on and off, alpha and color of the flash
 * and blend canvases, the transition circle and overlay, hit stop on GameTime and the splash
 * screen's timed fades. Each test starts the game, triggers an effect, advances frames with play()
 * and then reads component fields. Waits run a little past an effect's length, as 1.1 seconds for
 * one second, so its tween has ended before the check, and tweened floats are compared to three
 * decimals.
 */
using UnityEngine;
using BlendModes;
using DG.Tweening;
using Xunit;
using static EffectsController;
using Feedback = iOSHapticFeedback.iOSFeedbackType;

public class EffectsTests : GameTest
{
    EffectsController effects => get<EffectsController>();
    static readonly Color red = new Color(1, 0, 0, 1);

    /// <summary>
    /// 0.5 still gives light feedback while 0.4 gives none, so a force band starts between them.
    /// </summary>
    [Theory]
    [InlineData(2f, Feedback.ImpactHeavy)]
    [InlineData(1f, Feedback.ImpactMedium)]
    [InlineData(0.5f, Feedback.ImpactLight)]
    [InlineData(0.4f, Feedback.None)]
    public void ScreenShakeHapticsFollowTheForce(float p_force, Feedback p_feedback)
    {
        start();
        // Instance is static and keeps the last trigger from earlier tests, so it is cleared
        // first.
        iOSHapticFeedback.Instance.lastFeedback = Feedback.None;
        effects.ScreenShake(p_force);
        Assert.Equal(p_feedback, iOSHapticFeedback.Instance.lastFeedback);
    }

    [Fact]
    public void ShakeAndTrembleDisplaceTheScreenUntilItRests()
    {
        start();
        RectTransform gameView = get<GameScreen>().m_gameView;
        effects.ScreenShake(2);
        play(0.1f);
        Assert.NotEqual(Vector2.zero, gameView.anchoredPosition);
        effects.ScreenTremble(4, 0.5f);
        play(1.5f);
        // Vector2 compares exactly, so the view must return to precisely zero once both effects
        // end.
        Assert.Equal(Vector2.zero, gameView.anchoredPosition);
        effects.ButtonDown();
        Assert.Equal(Feedback.Success, iOSHapticFeedback.Instance.lastFeedback);
    }

    [Fact]
    public void ScreenEffectsEnableAndDisableTheirFilters()
    {
        start();
        effects.PlayScreenEffect(ScreenEffect.BLUR_FOCUS, new ScreenEffectParams { point = new Vector2(0.2f, 0.7f) });
        var blur = effects.GetScreenEffect<CameraFilterPack_Blur_Focus>(ScreenEffect.BLUR_FOCUS);
        // The effect's point becomes the blur filter's centre, with the filter enabled.
        Assert.Equal((true, 0.2f, 0.7f), (blur.enabled, blur.CenterX, blur.CenterY));
        effects.PlayScreenEffect(ScreenEffect.HEAT);
        effects.StopScreenEffect(ScreenEffect.HEAT);
        effects.PlayScreenEffect(ScreenEffect.PIXELATION);
        // Playing another effect must not switch the stopped heat filter back on.
        Assert.False(effects.heat.enabled);
        effects.StopAllScreenEffects();
        Assert.False(blur.enabled || effects.pixelation.enabled);
    }

    [Fact]
    public void FlashKillsARunningFlashAndFadeActsOnTheFlashCanvas()
    {
        start();
        effects.ScreenFlash(10, red);
        Assert.Equal(red, effects.flashImage.color);
        play(0.3f);
        // A new flash 0.3 seconds into the one started with 10 restarts at full alpha in the
        // default white, so the running flash was killed.
        effects.ScreenFlash(1);
        Assert.Equal((1f, Color.white), (effects.flashCanvas.alpha, effects.flashImage.color));
        play(0.25f);
        // Only this second flash is left, and it has faded the canvas to 0 by this point.
        Assert.Equal(0, effects.flashCanvas.alpha);

        effects.ScreenFlashInstant(red);
        Assert.Equal(1, effects.flashCanvas.alpha);
        effects.StopScreenFlash();
        effects.ScreenFade(red, 0.5f, 1);
        play(1.1f);
        Assert.Equal(0.5f, effects.flashCanvas.alpha, 3);
        effects.SetScreenFadeSorting("Top", 5);
        effects.ResetScreenFadeSorting();
        Canvas canvas = effects.flashCanvas.GetComponent<Canvas>();
        Assert.Equal(("UI", 0), (canvas.sortingLayerName, canvas.sortingOrder));
    }

    [Fact]
    public void BlendModesSetTheModeAndFade()
    {
        start();
        effects.BlendModeFade(red, BlendMode.Multiply, 0, 1, 1);
        Assert.Equal(BlendMode.Multiply, effects.blendImage.GetComponent<BlendModeEffect>().BlendMode);
        play(1.1f);
        Assert.Equal(1, effects.blendImage.color.a, 3);
        effects.RemoveBlendMode();
        Assert.Equal(Color.clear, effects.blendImage.color);

        effects.BlendModeFadeUnderlay(red, BlendMode.Screen, 1, 0.5f, 1);
        play(1.1f);
        Assert.Equal(0.5f, effects.blendCanvasUnderlay.alpha, 3);
        effects.RemoveBlendModeFadeUnderlay();
        effects.ScreenFlashInstantUnderlay(red);
        // The instant underlay flash sets full alpha and the Normal mode over the Screen mode set
        // above.
        Assert.Equal((1f, BlendMode.Normal), (effects.blendCanvasUnderlay.alpha, effects.blendImageUnderlay.GetComponent<BlendModeEffect>().BlendMode));
    }

    [Fact]
    public void BlackCircleClosesAndOpensAndTheOverlayShows()
    {
        start();
        TransitionController transition = get<TransitionController>();
        Vector2 point = new Vector2(10, 20);
        float screenDiagonal = get<ViewController>().targetScreenSize.magnitude;
        effects.CloseBlackCircle(point, 1);
        // A close starts from a circle as wide as the screen diagonal; a 3 by 4 target size would
        // start at 5.
        Assert.Equal(screenDiagonal, transition.m_circle.sizeDelta.x, 3);
        play(1.1f);
        Assert.Equal((point, 0f), (transition.m_circle.anchoredPosition, transition.m_circle.sizeDelta.x));
        effects.OpenBlackCircle(point, 1);
        play(1.1f);
        Assert.Equal(screenDiagonal, transition.m_circle.sizeDelta.x, 3);
        effects.CloseBlackCircleInRadius(point, 1, 50);
        play(1.1f);
        effects.CloseBlackCircleNoReset(point, 1, Ease.InBack);
        play(0.1f);
        // The no-reset close starts from the size the radius-50 close left, and InBack first eases
        // away from the target, so 0.1 seconds in the width lies between 100 and 120.
        Assert.InRange(transition.m_circle.sizeDelta.x, 100, 120);
        play(1);
        Assert.Equal(0, transition.m_circle.sizeDelta.x, 3);

        effects.EnableBlackOverlay();
        Assert.True(transition.m_overlay.activeSelf);
        effects.DisableBlackOverlay();
        Assert.False(transition.m_overlay.activeSelf);
    }

    [Fact]
    public void HitStopStopsGameTimeThenRestoresItAndShakes()
    {
        start();
        effects.HitStopWithScreenShake(0.5f, 2);
        play(0.3f);
        Assert.Equal(0, GameTime.timeScale);
        play(0.3f);
        // After the 0.5-second stop the scale is back to 1, and the force-2 shake gives heavy
        // feedback, as in the haptics theory.
        Assert.Equal((1f, Feedback.ImpactHeavy), (GameTime.timeScale, iOSHapticFeedback.Instance.lastFeedback));
    }

    [Fact]
    public void SplashFadesItsLogosAndScreensThenFinishesAndCloses()
    {
        start();
        var splash = view<SplashScreen>(ViewDefinition.SPLASH);
        play(1.3f);
        Assert.Equal(1, splash.m_logos[0].alpha, 3);
        play(1.3f);
        // At 2.6 seconds the first logo and first splash screen have faded out and the second
        // screen shows, yet the splash is not finished.
        Assert.Equal((0f, 0f, 1f, false), (splash.m_logos[0].alpha, splash.m_splashScreens[0].alpha, splash.m_splashScreens[1].alpha, splash.m_finished));
        play(1.6f);
        Assert.Equal((true, 0f, false), (splash.m_finished, splash.m_splashScreens[1].alpha, splash.gameObject.activeSelf));
    }
}

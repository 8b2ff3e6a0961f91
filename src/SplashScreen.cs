/*
 * Plays a fixed splash timeline of logos and backgrounds, and sets the public m_finished flag when
 * it ends.
 */
using UnityEngine;

using DG.Tweening;

public class SplashScreen : View 
{
    public bool m_finished;
    public CanvasGroup[] m_splashScreens;
    public CanvasGroup[] m_logos;

    public override void open()
    {
        m_finished = false;

        Sequence splashSequence = DOTween.Sequence();

        foreach( CanvasGroup logo in m_logos )
        {
            logo.alpha = 0.0f;
        }

        // Each array needs at least two entries.
        m_splashScreens[ 0 ].alpha = 1.0f;
        m_splashScreens[ 1 ].alpha = 0.0f;

        m_logos[ 1 ].alpha = 1.0f;

        // First logo: fades in over 0–1s and holds until 1.5s. From 1.5s to 2.5s it fades out
        // while the first screen fades out and the second fades in. One more one-second step
        // follows before the flag is set at 3.5s.
        splashSequence.Append( m_logos[ 0 ].DOFade( 1.0f, 1.0f ) );
        splashSequence.AppendInterval( 0.5f );
        splashSequence.Append( m_logos[ 0 ].DOFade( 0.0f, 1.0f ) );
        splashSequence.Join( m_splashScreens[ 0 ].DOFade( 0.0f, 1.0f ) );
        splashSequence.Join( m_splashScreens[ 1 ].DOFade( 1.0f, 1.0f ) );
        splashSequence.Append( m_logos[ 1 ].DOFade( 1.0f, 1.0f ) );

        splashSequence.AppendCallback( delegate() { m_finished = true; } );
    }

    public override void close()
    {
        // Only the second screen fades out; the base close runs after half a second.
        m_splashScreens[ 1 ].DOFade( 0.0f, 0.5f ).OnComplete( base.close );
    }
}

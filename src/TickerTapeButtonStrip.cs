/*
 * A serializable strip animation owned by a screen. A tape sprite grows from zero to its original
 * height, then its caption buttons and toggles appear in staggered order, and the sequence
 * reverses to close. SetStats must run first to supply timings and sounds and to reset to Hidden.
 * The owner then calls OnUpdate every tick and OnActivate to open or close the strip. The tape's
 * current height serves as shared progress, so reversing mid-roll continues from that height
 * instead of restarting.
 */
using System;
using UnityEngine;

[Serializable]
public class TickerTapeButtonStrip
{
    public enum State
    {
        Hidden,
        RollingOut,
        ButtonsAppearing,
        Idle,
        ButtonsDisappearing,
        RollingIn
    };
	
	public SimpleSprite m_tapeSprite;
	
	
	
	/// <summary>
	/// Starts as Hidden. SetStats also sets Hidden, which hides the tape and every button.
	/// </summary>
	State m_currState = State.Hidden;
	Vector2 m_origSize = new Vector2();
	/// <summary>
	/// The original size is captured lazily on the first RollingOut, just before the tape is shrunk
	/// to zero height. Later rolls reuse this captured size.
	/// </summary>
	bool m_bGotOrigSize;
	
	float m_timeToRollOut;
	float m_timeToRollIn;
	
	float m_rollTimer;

    AudioClip m_rollOutSound;
    AudioClip m_rollInSound;

	public CaptionButton[] m_captionButtons;
	
	public CaptionToggleButton[] m_captionToggles;

    public State GetState()
    {
        return m_currState;
    }

	/// <summary>
	/// Each button, then each toggle, gets a prep delay that grows by prepStep in array order. For
	/// example, a prepStep of 0.1 with two buttons and one toggle gives 0, 0.1 and 0.2. The final
	/// SetState(Hidden) hides everything.
	/// </summary>
	public void SetStats(	float timeToRollOut,
							float timeToRollIn,
							float prepStep,
							float maxScale, 
							float riseTimerMax, 
							float fallTimerMax,
                            AudioClip rollOutSound,
                            AudioClip rollInSound )
	{
		m_timeToRollOut = timeToRollOut;
		m_timeToRollIn = timeToRollIn;
        m_rollOutSound = rollOutSound;
        m_rollInSound = rollInSound;
        float currPrep = 0.0f;
		foreach ( CaptionButton butt in m_captionButtons )
		{
            butt.SetStats( currPrep, maxScale, riseTimerMax, fallTimerMax, false );
			butt.SetState( CaptionButton.State.Hidden );
			currPrep += prepStep;
		}
		foreach ( CaptionToggleButton tog in m_captionToggles )
		{
			tog.SetStats( currPrep, maxScale, riseTimerMax, fallTimerMax, false );
			tog.SetState( CaptionToggleButton.State.Hidden );
			currPrep += prepStep;
		}
		SetState( State.Hidden );
	}
	
	void HideAll()
	{
        m_tapeSprite.Hide( true );
		foreach ( CaptionButton butt in m_captionButtons )
		{
			butt.Hide( true );
			butt.SetState( CaptionButton.State.Hidden );
		}
		
		foreach ( CaptionToggleButton tog in m_captionToggles )
		{
			tog.Hide( true );
			tog.SetState( CaptionToggleButton.State.Hidden );
		}
	}

	public void SetState( State destState )
	{
		m_currState = destState;
		
		switch( m_currState )
		{
		case State.Hidden:
		{
			HideAll();
		}
		break;
		
		case State.RollingOut:
		{
			m_tapeSprite.Hide( false );

            // The sound is optional. It is skipped when the clip or the UI audio source is null.
            if ( null != m_rollOutSound )
            {
                AudioSource source = Game.Instance().GetUIScreenManager().GetUIAudioSource();
                if ( null != source )
                {
                    source.PlayOneShot( m_rollOutSound );
                }
            }

			if ( m_bGotOrigSize == false )
			{
				m_bGotOrigSize = true;
				m_origSize.x = m_tapeSprite.width;
				m_origSize.y = m_tapeSprite.height;
				m_tapeSprite.SetSize( m_origSize.x, 0.0f );
			}
			
			// The timer is set from the current height so the roll continues smoothly. With an
			// original height of 100, a current height of 40 and a roll-out time of 1, the timer
			// becomes 0.6. OnUpdate then computes 1 - 0.6 = 0.4, which keeps the height at 40.
			float currPercentageCompleteness = ( 1.0f - ( m_tapeSprite.height / m_origSize.y ) );
			
			m_rollTimer = ( currPercentageCompleteness * m_timeToRollOut );
		}
		break;
		
		case State.ButtonsAppearing:
		{
			foreach ( CaptionButton butt in m_captionButtons )
			{
				butt.Hide( false );
				butt.SetState( CaptionButton.State.PrepDelay );
			}
			
			foreach ( CaptionToggleButton tog in m_captionToggles )
			{
				tog.Hide( false );
				tog.SetState( CaptionToggleButton.State.PrepDelay );
			}
		}
		break;
		
		case State.Idle:
		{
		}
		break;
		
		case State.ButtonsDisappearing:
		{
			foreach ( CaptionButton butt in m_captionButtons )
			{
				butt.Hide( true );
				butt.SetState( CaptionButton.State.Hidden );
			}
			
			foreach ( CaptionToggleButton tog in m_captionToggles )
			{
				tog.Hide( true );
				tog.SetState( CaptionToggleButton.State.Hidden );
			}
		}
		break;
		
		case State.RollingIn:
		{
            if ( null != m_rollInSound )
            {
                AudioSource source = Game.Instance().GetUIScreenManager().GetUIAudioSource();
                if ( null != source )
                {
                    source.PlayOneShot( m_rollInSound );
                }
            }

			// With a current height of 40 of 100 and a roll-in time of 2, the timer becomes 0.8.
			// OnUpdate's first percent is then 0.4, so shrinking starts from the current height.
			float currPercentageCompleteness = ( m_tapeSprite.height / m_origSize.y );
			
			m_rollTimer = ( currPercentageCompleteness * m_timeToRollIn );
		}
		break;
		
		default:
		{
			Debug.LogError( "Unknown/unsupported state encountered!" );
		}
		break;
		}
	}
	
	/// <summary>
	/// Buttons and toggles are updated before the state switch, so their prep delays and animations
	/// advance in every strip state.
	/// </summary>
	public void OnUpdate( float dt )
	{
		foreach ( CaptionButton butt in m_captionButtons )
		{
			butt.OnUpdate( dt );
		}
		
		foreach ( CaptionToggleButton tog in m_captionToggles )
		{
			tog.OnUpdate( dt );
		}
	
		switch( m_currState )
		{
		case State.Hidden:
		{
		}
		break;
		
		case State.RollingOut:
		{
			m_rollTimer = Mathf.Max( ( m_rollTimer - dt ), 0.0f );
			
			float percent = 1.0f - ( m_rollTimer / m_timeToRollOut );
			
			m_tapeSprite.SetSize( m_origSize.x, m_origSize.y * percent );

			if ( m_rollTimer <= 0.0f )
			{
				SetState( State.ButtonsAppearing );
			}
		}
		break;
		
		case State.ButtonsAppearing:
		{
			// Waits until every button and toggle reports Idle. With no buttons and no toggles,
			// the strip goes Idle on the next tick.
			bool bFinishedPrep = true;
			foreach ( CaptionButton butt in m_captionButtons )
			{
				if ( butt.GetState() != CaptionButton.State.Idle )
				{
					bFinishedPrep = false;
				}
			}
			
			foreach ( CaptionToggleButton tog in m_captionToggles )
			{
				if ( tog.GetState() != CaptionToggleButton.State.Idle )
				{
					bFinishedPrep = false;
				}
			}
			
			if ( bFinishedPrep )
			{
				SetState( State.Idle );
			}
		}
		break;
		
		case State.Idle:
		{
		}
		break;
		
		case State.ButtonsDisappearing:
		{
			// The buttons were already hidden on entry, so this state lasts one tick before
			// rolling in.
			SetState( State.RollingIn );
		}
		break;
		
		case State.RollingIn:
		{
			m_rollTimer = Mathf.Max( ( m_rollTimer - dt ), 0.0f );
			
			float percent = ( m_rollTimer / m_timeToRollIn );
			
			m_tapeSprite.SetSize( m_origSize.x, m_origSize.y * percent );
			
			if ( m_rollTimer <= 0.0f )
			{
				SetState( State.Hidden );
			}
		}
		break;
		
		default:
		{
			Debug.LogError( "Unknown/unsupported state encountered!" );
		}
		break;
		}
	}

    /// <summary>
    /// Acts as a toggle. Hidden, ButtonsDisappearing and RollingIn go to RollingOut. RollingOut,
    /// ButtonsAppearing and Idle go to ButtonsDisappearing, which then rolls in.
    /// </summary>
    public void OnActivate()
    {
		switch( m_currState )
		{
		case State.Hidden:
		{
            SetState( State.RollingOut );
		}
		break;
		
		case State.RollingOut:
		{
            SetState( State.ButtonsDisappearing );
		}
		break;
		
		case State.ButtonsAppearing:
		{
            SetState( State.ButtonsDisappearing );
		}
		break;
		
		case State.Idle:
		{
			SetState( State.ButtonsDisappearing );
		}
		break;
		
		case State.ButtonsDisappearing:
		{
            SetState( State.RollingOut );
		}
		break;
		
		case State.RollingIn:
		{
            SetState( State.RollingOut );
		}
		break;
		
		default:
		{
			Debug.LogError( "Unknown/unsupported state encountered!" );
		}
		break;
		}
    }
}

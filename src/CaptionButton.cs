using System;
using UnityEngine;

/// <summary>
/// A button with a caption that pops in: after a prep delay it scales up to a maximum scale, falls
/// back to its normal scale, and is then Idle. It is driven by its owner's OnUpdate.
/// </summary>
[Serializable]
public class CaptionButton
{
	public enum State
	{
		Hidden,
		PrepDelay,
		Rising,
		Falling,
		Idle
	};

	public UIButton		m_button;
	public SpriteText	m_caption;

	float m_prepDelay;
	float m_maxScale = 1.0f;
	float m_riseTimerMax;
	float m_fallTimerMax;
	float m_timer;

	State m_currState = State.Hidden;

	/// <summary>
	/// The last flag is passed by the callers (always false); nothing shows what it selects, so it
	/// is not used.
	/// </summary>
	public void SetStats( float prepDelay, float maxScale, float riseTimerMax, float fallTimerMax, bool unused )
	{
		m_prepDelay = prepDelay;
		m_maxScale = maxScale;
		m_riseTimerMax = riseTimerMax;
		m_fallTimerMax = fallTimerMax;
	}

	public State GetState()
	{
		return m_currState;
	}

	public void Hide( bool bHide )
	{
		m_button.Hide( bHide );
		m_caption.Hide( bHide );
	}

	void SetScale( float scale )
	{
		m_button.transform.localScale = new Vector3( scale, scale, scale );
	}

	/// <summary>
	/// Hidden hides the button. PrepDelay leaves it as shown, at normal scale, until the delay is
	/// over.
	/// </summary>
	public void SetState( State destState )
	{
		m_currState = destState;
		switch( m_currState )
		{
		case State.Hidden:
		{
			Hide( true );
			SetScale( 1.0f );
		}
		break;

		case State.PrepDelay:
		{
			SetScale( 1.0f );
			m_timer = m_prepDelay;
		}
		break;

		case State.Rising:
		{
			m_timer = m_riseTimerMax;
		}
		break;

		case State.Falling:
		{
			m_timer = m_fallTimerMax;
		}
		break;

		case State.Idle:
		{
			SetScale( 1.0f );
		}
		break;

		default:
		{
			Debug.LogError( "Unknown/unsupported state encountered!" );
		}
		break;
		}
	}

	// Share of a timed step done. A zero or negative length counts as done at once, so no NaN.
	static float Progress( float timer, float timerMax )
	{
		if ( timerMax <= 0.0f )
		{
			return 1.0f;
		}
		return 1.0f - ( timer / timerMax );
	}

	public void OnUpdate( float dt )
	{
		switch( m_currState )
		{
		case State.PrepDelay:
		{
			m_timer = Mathf.Max( m_timer - dt, 0.0f );
			if ( m_timer <= 0.0f )
			{
				SetState( State.Rising );
			}
		}
		break;

		case State.Rising:
		{
			m_timer = Mathf.Max( m_timer - dt, 0.0f );
			SetScale( Mathf.Lerp( 1.0f, m_maxScale, Progress( m_timer, m_riseTimerMax ) ) );
			if ( m_timer <= 0.0f )
			{
				SetState( State.Falling );
			}
		}
		break;

		case State.Falling:
		{
			m_timer = Mathf.Max( m_timer - dt, 0.0f );
			SetScale( Mathf.Lerp( m_maxScale, 1.0f, Progress( m_timer, m_fallTimerMax ) ) );
			if ( m_timer <= 0.0f )
			{
				SetState( State.Idle );
			}
		}
		break;
		}
	}
}

/// <summary>
/// A caption button used as a toggle in the ticker tape strip; it pops in exactly like
/// CaptionButton.
/// </summary>
[Serializable]
public class CaptionToggleButton : CaptionButton
{
}

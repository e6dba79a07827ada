/*
 * A serializable meter made of a bracket sprite and a fill sprite. It fades in, animates its fill
 * width from a start fraction to a target over a fixed time, and later fades out. SetStats stores
 * colours, fractions and times. The owner drives the cycle with SetState(FadingIn) and OnUpdate
 * each tick, and SetState(FadingOut) to close. UpdatePercentShown is the single place that turns
 * m_percentShown into width and colour. The width is based on the size captured the first time
 * Hidden is entered.
 */
using System;
using UnityEngine;

[Serializable]
public class UIMeter
{
    public enum State
    {
        Hidden,
        FadingIn,
        FillingUp,
        Idle,
        FadingOut
    };

    public enum ColorBehavior
    {
        LightUpAtFull,
        LerpColorToFull
    };
	
	public SimpleSprite m_bracketSprite;
	public SimpleSprite m_meterSprite;
	
	public Color m_startColor;
	public Color m_endColor;
	public ColorBehavior m_colorBehavior;
	
	float m_percentFull;		// Amount this meter is full or not	

	float m_percentShown;		// Amount this meter is showing
	/// <summary>
	/// The starting point of the FillingUp interpolation. It is set only by SetStats, so entering
	/// Hidden does not change it.
	/// </summary>
	float m_originalPercentShown;
	public float m_fullFillTime;
	float m_fillTimer;
	/// <summary>
	/// The divisor for the fill progress, copied from m_fullFillTime when FillingUp begins.
	/// </summary>
	float m_currPctFillTimeMax;
	
	// The time it takes to fade in the meter
	public float m_fadeInTime;
	public float m_fadeOutTime;
	float m_fadeTimer;
	
	Vector2 m_maxSize;
	bool m_bHasMaxSize;
	
	State m_currState = State.Hidden;

    public State GetState()
    {
        return m_currState;
    }
	
	public void SetCamera( Camera camera )
	{
		m_bracketSprite.SetCamera(camera);
		m_meterSprite.SetCamera(camera);
	}
	
	public void SetState( State destState )
	{
		m_currState = destState;
		switch( m_currState )
		{
		case State.Hidden:
		{
			m_bracketSprite.Hide( true );
			// Until SetState(Hidden) has run once, m_maxSize stays zero and UpdatePercentShown
			// sizes the fill sprite to 0 by 0.
			if ( m_bHasMaxSize == false )
			{
				m_maxSize.x = m_meterSprite.width;
				m_maxSize.y = m_meterSprite.height;
				m_bHasMaxSize = true;
			}
			m_meterSprite.Hide( true );
			// Resetting to zero leaves the hidden meter at zero width until the next fill or
			// SetStats.
			m_percentShown = 0.0f;
			UpdatePercentShown();
		}
		break;
		
		case State.FadingIn:
		{
			m_bracketSprite.Hide( false );
			m_meterSprite.Hide( false );
			
			UpdatePercentShown();
			
			// A zero or negative fade time makes both sprites opaque and enters FillingUp within
			// this same call.
			if ( m_fadeInTime <= 0.0f )
			{
				UIUtils.SetAlpha( m_bracketSprite, 1.0f );
				UIUtils.SetAlpha( m_meterSprite, 1.0f );
				SetState( State.FillingUp );
			}
			else
			{
				UIUtils.SetAlpha( m_bracketSprite, 0.0f );
				UIUtils.SetAlpha( m_meterSprite, 0.0f );
				m_fadeTimer = m_fadeInTime;
			}
		}
		break;
		
		case State.FillingUp:
		{
			m_meterSprite.Hide( false );
			// A zero or negative fill time jumps straight to the target with no animation and
			// settles in Idle, avoiding a division by zero in OnUpdate.
			if ( m_fullFillTime <= 0.0f )
			{
				m_percentShown = m_percentFull;
				UpdatePercentShown();
				SetState( State.Idle );
			}
			else
			{
				UpdatePercentShown();
				m_currPctFillTimeMax = m_fullFillTime;
				m_fillTimer = m_currPctFillTimeMax;
			}
		}
		break;
		
		case State.Idle:
		{
		}
		break;
		
		case State.FadingOut:
		{
			if ( m_fadeOutTime <= 0.0f )
			{
				SetState( State.Hidden );
			}
			else
			{
				m_fadeTimer = m_fadeOutTime;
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
	
	public void OnUpdate( float dt )
	{
		switch( m_currState )
		{
		case State.Hidden:
		{
		}
		break;
		
		case State.FadingIn:
		{
			m_fadeTimer = Mathf.Max( m_fadeTimer - dt, 0.0f);
			// For example, a fade-in time of 0.5 with 0.2 elapsed leaves a timer of 0.3 and an
			// alpha of 0.4.
			float currAlpha = 1.0f - ( m_fadeTimer / m_fadeInTime );
			
			UIUtils.SetAlpha( m_bracketSprite, currAlpha );
			UIUtils.SetAlpha( m_meterSprite, currAlpha );
			
			if ( m_fadeTimer <= 0.0f )
			{
				SetState( State.FillingUp );
			}
		}
		break;
		
		case State.FillingUp:
		{
			m_fillTimer = Mathf.Max( m_fillTimer - dt, 0.0f);
			// With an original of 0.2, a target of 0.8 and a fill time of 1, after 0.25 seconds
			// percentComplete is 0.25 and m_percentShown is 0.35.
			float percentComplete = 1.0f - ( m_fillTimer / m_currPctFillTimeMax );
			m_percentShown = Mathf.Lerp( m_originalPercentShown, m_percentFull, percentComplete );
			UpdatePercentShown();
			
			if ( m_fillTimer <= 0.0f )
			{
				SetState( State.Idle );
			}
		}
		break;
		
		case State.Idle:
		{
		}
		break;
		
		case State.FadingOut:
		{
			m_fadeTimer = Mathf.Max( m_fadeTimer - dt, 0.0f);
			// Alpha falls from 1 at entry to 0 when the timer runs out.
			float currAlpha = m_fadeTimer / m_fadeOutTime;;
			
			UIUtils.SetAlpha( m_bracketSprite, currAlpha );
			UIUtils.SetAlpha( m_meterSprite, currAlpha );
			
			if ( m_fadeTimer <= 0.0f )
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
	
	void UpdatePercentShown()
	{
		// Only the width scales, and the height stays at the captured maximum. A fraction of 0.5
		// on a 200-wide meter gives a width of 100.
		float newWidth = m_maxSize.x * m_percentShown;
		m_meterSprite.SetSize( newWidth, m_maxSize.y );
		switch ( m_colorBehavior )
		{
			case ColorBehavior.LerpColorToFull:
			{
				// Color.Lerp clamps its fraction to the 0 to 1 range, so values above 1 show the
				// end colour.
				Color currColorShown = Color.Lerp( m_startColor, m_endColor, m_percentShown );
				UIUtils.SetColor( m_meterSprite, currColorShown );
			}
			break;
			
			case ColorBehavior.LightUpAtFull:
			{
				// The colour switches only when the fill reaches 1. Any value below 1, such as
				// 0.99, keeps the start colour.
				Color currColor = ( m_percentShown >= 1.0f ) ? m_endColor : m_startColor;
				UIUtils.SetColor( m_meterSprite, currColor );
			}
			break;
			
			default:
			{
				Debug.LogError( "Unknown/unsupported color behavior!" );
			}
			break;
		}
	}
	
	// 0.0f == empty, 1.0f == max sustained
	public void SetStats(	Color startColor, 
							Color endColor, 
							ColorBehavior colorBehavior, 
							float startPercentage, 
							float targetPercentage, 
							float fullFillTime, 
							float fadeUpTime, 
							float fadeDownTime )
	{
		m_startColor = startColor;
		m_endColor = endColor;
		m_colorBehavior = colorBehavior;
		
		// The start value is both the current display and the interpolation origin, and the target
		// is reached at the end of FillingUp. Nothing is redrawn here; the values take effect on
		// the next state entry or fill tick.
		m_percentShown = startPercentage;
		m_originalPercentShown = startPercentage;
		m_percentFull = targetPercentage;
		m_fullFillTime = fullFillTime;
	
		m_fadeInTime = fadeUpTime;
		m_fadeOutTime = fadeDownTime;
	}
}

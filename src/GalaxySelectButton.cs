using System;
using UnityEngine;

/// <summary>
/// The galaxy map's button to a neighbouring galaxy: its name and a meter of the scrap gathered
/// toward unlocking it. It scales and fades in, then its meter fades in and fills.
/// </summary>
[Serializable]
public class GalaxySelectButton
{
	public enum State
	{
		Hidden,
		DialogAppear,
		Idle
	};

	public UIButton m_parentObj;
	public SpriteText m_nameText;
	public UIMeter m_meter;

	State m_currState = State.Hidden;
	float m_scaleUpTime;
	float m_fadeUpTime;
	float m_appearTimer;
	Vector3 m_origScale;
	bool m_bGotOrigScale;

	public State GetState()
	{
		return m_currState;
	}

	public void SetCamera( Camera camera )
	{
		m_parentObj.SetCamera( camera );
		m_nameText.SetCamera( camera );
		m_meter.SetCamera( camera );
	}

	/// <summary>
	/// The meter shows the progress from the active galaxy's cost to this galaxy's cost, clamped
	/// to 0..1. Example: costs 10 and 30 with 20 scrap show half full. A zero range shows full.
	/// </summary>
	public void SetStats(	string name,
							int scrapToUnlock,
							int scrapCount,
							int activeGalaxyScrapToUnlock,
							float scaleUpTime,
							float fadeUpTime,
							float meterFillUpTime,
							float meterFadeUpTime,
							float meterFadeDownTime,
							Color meterStartColor,
							Color meterEndColor,
							UIMeter.ColorBehavior colorBehavior )
	{
		m_nameText.Text = name;
		m_scaleUpTime = scaleUpTime;
		m_fadeUpTime = fadeUpTime;

		m_meter.SetStats( meterStartColor, meterEndColor, colorBehavior, 0.0f, ScrapProgress( scrapCount, scrapToUnlock, activeGalaxyScrapToUnlock ), meterFillUpTime, meterFadeUpTime, meterFadeDownTime );
	}

	/// <summary>
	/// The share of the way from the previous unlock cost to this one that the scrap count covers;
	/// full when there is no way to go.
	/// </summary>
	public static float ScrapProgress( int scrapCount, int scrapToUnlock, int prevScrapToUnlock )
	{
		int range = scrapToUnlock - prevScrapToUnlock;
		if ( range > 0 )
		{
			return Mathf.Clamp01( (float)( scrapCount - prevScrapToUnlock ) / range );
		}
		return 1.0f;
	}

	public void SetState( State destState )
	{
		m_currState = destState;
		switch( m_currState )
		{
		case State.Hidden:
		{
			m_parentObj.Hide( true );
			m_nameText.Hide( true );
			m_meter.SetState( UIMeter.State.Hidden );
		}
		break;

		case State.DialogAppear:
		{
			// The authored scale is read before the first scale-up shrinks it.
			if ( m_bGotOrigScale == false )
			{
				m_origScale = m_parentObj.transform.localScale;
				m_bGotOrigScale = true;
			}
			m_meter.SetState( UIMeter.State.Hidden );
			m_parentObj.Hide( false );
			m_nameText.Hide( false );
			m_appearTimer = 0.0f;
			ShowAppearProgress();
		}
		break;

		case State.Idle:
		{
			m_meter.SetState( UIMeter.State.FadingIn );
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
		m_meter.OnUpdate( dt );

		if ( m_currState == State.DialogAppear )
		{
			m_appearTimer += dt;
			if ( ShowAppearProgress() )
			{
				SetState( State.Idle );
			}
		}
	}

	bool ShowAppearProgress()
	{
		return ShowAppearProgress( m_parentObj, m_nameText, m_origScale, m_appearTimer, m_scaleUpTime, m_fadeUpTime );
	}

	// Applies the scale and alpha for the time appeared so far; true once both are complete.
	public static bool ShowAppearProgress( SpriteRoot button, SpriteText nameText, Vector3 origScale, float timer, float scaleUpTime, float fadeUpTime )
	{
		float scale = ( scaleUpTime <= 0.0f ) ? 1.0f : Mathf.Clamp01( timer / scaleUpTime );
		float alpha = ( fadeUpTime <= 0.0f ) ? 1.0f : Mathf.Clamp01( timer / fadeUpTime );

		button.transform.localScale = origScale * scale;
		UIUtils.SetAlpha( button, alpha );
		UIUtils.SetAlpha( nameText, alpha );

		return scale >= 1.0f && alpha >= 1.0f;
	}
}

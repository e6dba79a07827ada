using System;
using UnityEngine;

/// <summary>
/// A star's (planet's) button on the galaxy map: its name and a meter of the scrap gathered toward
/// unlocking it. It waits its delay, then scales and fades in with its meter. A tap on an unlocked
/// star sends the ship there.
/// </summary>
[Serializable]
public class StarSelectButton
{
	public enum State
	{
		Hidden,
		PrepWait,
		Appearing,
		Idle
	};

	public UIButton m_button;
	public SpriteText m_nameText;
	public UIMeter m_meter;

	State m_currState = State.Hidden;
	GalaxySelection m_galaxySelection;
	Star m_star;
	int m_scrapToUnlock;
	int m_scrapCount;
	float m_scaleUpTime;
	float m_fadeUpTime;
	float m_delay;
	float m_timer;
	Vector3 m_origScale;
	bool m_bGotOrigScale;

	/// <summary>
	/// The meter shows the progress from the parent galaxy's cost to this star's cost, clamped to
	/// 0..1; a zero range shows full.
	/// </summary>
	public void SetStats(	GalaxySelection galaxySelection,
							Star star,
							string displayName,
							int scrapToUnlock,
							int scrapCount,
							int parentGalaxyScrapToUnlock,
							float scaleUpTime,
							float fadeUpTime,
							float meterFillUpTime,
							float meterFadeUpTime,
							float meterFadeDownTime,
							Color meterStartColor,
							Color meterEndColor,
							UIMeter.ColorBehavior colorBehavior,
							float delay )
	{
		m_galaxySelection = galaxySelection;
		m_star = star;
		m_nameText.Text = displayName;
		m_scrapToUnlock = scrapToUnlock;
		m_scrapCount = scrapCount;
		m_scaleUpTime = scaleUpTime;
		m_fadeUpTime = fadeUpTime;
		m_delay = delay;

		m_meter.SetStats( meterStartColor, meterEndColor, colorBehavior, 0.0f, GalaxySelectButton.ScrapProgress( scrapCount, scrapToUnlock, parentGalaxyScrapToUnlock ), meterFillUpTime, meterFadeUpTime, meterFadeDownTime );
	}

	public void SetState( State destState )
	{
		m_currState = destState;
		switch( m_currState )
		{
		case State.Hidden:
		{
			m_button.Hide( true );
			m_nameText.Hide( true );
			m_meter.SetState( UIMeter.State.Hidden );
		}
		break;

		case State.PrepWait:
		{
			m_button.Hide( true );
			m_nameText.Hide( true );
			m_meter.SetState( UIMeter.State.Hidden );
			m_timer = m_delay;
		}
		break;

		case State.Appearing:
		{
			// The authored scale is read before the first scale-up shrinks it.
			if ( m_bGotOrigScale == false )
			{
				m_origScale = m_button.transform.localScale;
				m_bGotOrigScale = true;
			}
			m_button.Hide( false );
			m_nameText.Hide( false );
			m_meter.SetState( UIMeter.State.FadingIn );
			m_timer = 0.0f;
			ShowAppearProgress();
		}
		break;

		case State.Idle:
		{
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

		switch( m_currState )
		{
		case State.PrepWait:
		{
			m_timer -= dt;
			if ( m_timer <= 0.0f )
			{
				SetState( State.Appearing );
			}
		}
		break;

		case State.Appearing:
		{
			m_timer += dt;
			if ( ShowAppearProgress() )
			{
				SetState( State.Idle );
			}
		}
		break;
		}
	}

	/// <summary>
	/// Called through Star.OnStarButtonHit, which the button invokes. Only an unlocked star
	/// (scrapCount &gt;= scrapToUnlock) sends the ship to it.
	/// </summary>
	public void OnStarButtonHit()
	{
		if ( m_scrapCount >= m_scrapToUnlock )
		{
			m_galaxySelection.ActivateStar( m_star, true );
		}
	}

	bool ShowAppearProgress()
	{
		return GalaxySelectButton.ShowAppearProgress( m_button, m_nameText, m_origScale, m_timer, m_scaleUpTime, m_fadeUpTime );
	}
}

/*
 * Shows the normal and inferno scrap counts as plain integers and fades both texts in together.
 * The owner calls SetStats for the numbers, SetState to start the fade, and OnUpdate each frame;
 * only the MovingOnscreen state advances the fade.
 */
using System;
using UnityEngine;

/// <summary>
/// The galaxy map's readout of the scrap secured so far, normal and inferno. It fades onscreen,
/// then sits Idle.
/// </summary>
[Serializable]
public class GalaxySelectScrapTotals
{
	public enum State
	{
		Hidden,
		MovingOnscreen,
		Idle
	};

	public SpriteText m_normalText;
	public SpriteText m_infernoText;
	/// <summary>
	/// Seconds the fade lasts; only the alpha changes, and the position does not.
	/// </summary>
	public float m_moveOnscreenTime = 0.3f;

	State m_currState = State.Hidden;
	float m_timer;

	public void SetCamera( Camera camera )
	{
		m_normalText.SetCamera( camera );
		m_infernoText.SetCamera( camera );
	}

	public void SetStats( int normal, int flaming )
	{
		m_normalText.Text = normal.ToString();
		m_infernoText.Text = flaming.ToString();
	}

	public void SetState( State destState )
	{
		m_currState = destState;
		switch( m_currState )
		{
		case State.Hidden:
		{
			Hide( true );
		}
		break;

		case State.MovingOnscreen:
		{
			Hide( false );
			m_timer = 0.0f;
			// The fade starts fully transparent.
			SetAlpha( 0.0f );
		}
		break;

		case State.Idle:
		{
			SetAlpha( 1.0f );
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
		if ( m_currState == State.MovingOnscreen )
		{
			m_timer += dt;
			// Reaching or passing the time goes Idle at full alpha, so alpha never exceeds 1 and a
			// zero time never divides. Example: with 0.3 seconds, after 0.15 seconds the alpha is
			// 0.5.
			if ( m_timer >= m_moveOnscreenTime )
			{
				SetState( State.Idle );
			}
			else
			{
				SetAlpha( m_timer / m_moveOnscreenTime );
			}
		}
	}

	void Hide( bool hide )
	{
		m_normalText.Hide( hide );
		m_infernoText.Hide( hide );
	}

	void SetAlpha( float alpha )
	{
		UIUtils.SetAlpha( m_normalText, alpha );
		UIUtils.SetAlpha( m_infernoText, alpha );
	}
}

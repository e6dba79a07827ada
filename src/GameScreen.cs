using System;
using UnityEngine;

/// <summary>
/// The in-game screen: its on-screen direction, jump and inertia buttons are read while held.
/// </summary>
[AddComponentMenu("UI/Screens/Game Screen")]
public class GameScreen : UIScreen
{
	/// <summary>
	/// The on-screen pad. A button counts as held while its control state is ACTIVE.
	/// </summary>
	[Serializable]
	public class DPad
	{
		public UIButton m_leftButton;
		public UIButton m_rightButton;
		public UIButton m_jumpButton;
		public UIButton m_inertiaButton;

		static bool IsHeld( UIButton button )
		{
			return button.controlState == UIButton.CONTROL_STATE.ACTIVE;
		}

		/// <summary>
		/// x is -1 while left is held, else 1 while right is held, else 0; y is 0.
		/// </summary>
		public Vector2 GetDirection()
		{
			if ( IsHeld( m_leftButton ) )
			{
				return new Vector2( -1.0f, 0.0f );
			}
			if ( IsHeld( m_rightButton ) )
			{
				return new Vector2( 1.0f, 0.0f );
			}
			return Vector2.zero;
		}

		public bool IsJumpPressed()
		{
			return IsHeld( m_jumpButton );
		}

		public bool IsInertiaPressed()
		{
			return IsHeld( m_inertiaButton );
		}

		public void Hide( bool bHide )
		{
			m_leftButton.Hide( bHide );
			m_rightButton.Hide( bHide );
			m_jumpButton.Hide( bHide );
			m_inertiaButton.Hide( bHide );
		}
	}

	public DPad		m_dpad = new DPad();

	/// <summary>
	/// The control schemes (as saved by SaveManager) that steer by tilting; empty when none does.
	/// </summary>
	public int[]	m_tiltControlSchemes = new int[0];

	bool			m_bShown;

	/// <summary>
	/// A screen pushed before its Start keeps showing.
	/// </summary>
	void Start()
	{
		if ( !m_bShown )
		{
			SetControlsVisible( false );
		}
	}

	public bool IsTiltControlScheme( int scheme )
	{
		return Array.IndexOf( m_tiltControlSchemes, scheme ) >= 0;
	}

	public void SetControlsVisible( bool bVisible )
	{
		m_bShown = bVisible;
		m_dpad.Hide( !bVisible );
	}

	public DPad GetDPad()
	{
		return m_dpad;
	}

	public override void OnScreenStatusChange( eStatus activeStatus )
	{
		switch ( activeStatus )
		{
			case eStatus.IGotPushedOn:
			case eStatus.IAmBackOnTop:
			{
				SetControlsVisible( true );
				break;
			}

			case eStatus.IGotPoppedOff:
			case eStatus.SomeoneOnTopOfMe:
			{
				SetControlsVisible( false );
				break;
			}
		}
	}
}

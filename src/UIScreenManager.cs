using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stack of UI screens, kept on the Game object. Only the top screen is updated and gets the
/// back button; game time stands still while the top screen pauses the game.
/// </summary>
public class UIScreenManager : MonoBehaviour
{
	public GameScreen			m_gameScreen;
	public GenericDialogBox		m_genericDialogScreen;
	public PauseScreen			m_pauseScreen;
	public UIScreen				m_nonModalPopUp;
	public Camera				m_guiCamera;
	public AudioSource			m_uiAudioSource;

	List<UIScreen>				m_screens = new List<UIScreen>();
	float						m_lastRealTime;

	void Awake()
	{
		m_lastRealTime = Time.realtimeSinceStartup;
	}

	UIScreen GetTopScreen()
	{
		if ( m_screens.Count == 0 )
		{
			return null;
		}
		return m_screens[m_screens.Count - 1];
	}

	/// <summary>
	/// The old top is told SomeoneOnTopOfMe, or PopupOnTop when the new screen is a popup, then the
	/// new screen is told IGotPushedOn.
	/// </summary>
	public void PushScreen( UIScreen screen )
	{
		UIScreen oldTop = GetTopScreen();
		m_screens.Add( screen );
		if ( null != oldTop )
		{
			oldTop.OnScreenStatusChange( screen.IsPopUp() ? UIScreen.eStatus.PopupOnTop : UIScreen.eStatus.SomeoneOnTopOfMe );
		}
		screen.OnScreenStatusChange( UIScreen.eStatus.IGotPushedOn );
	}

	/// <summary>
	/// The popped screen is told IGotPoppedOff, then the new top IAmBackOnTop, or PopupRemoved
	/// when the popped screen was a popup.
	/// </summary>
	public void PopScreen()
	{
		if ( m_screens.Count == 0 )
		{
			Debug.LogError( "PopScreen called with no screens on the stack!" );
			return;
		}
		UIScreen popped = m_screens[m_screens.Count - 1];
		m_screens.RemoveAt( m_screens.Count - 1 );
		bool wasPopUp = popped.IsPopUp();
		popped.OnScreenStatusChange( UIScreen.eStatus.IGotPoppedOff );

		UIScreen newTop = GetTopScreen();
		if ( null != newTop )
		{
			newTop.OnScreenStatusChange( wasPopUp ? UIScreen.eStatus.PopupRemoved : UIScreen.eStatus.IAmBackOnTop );
		}
	}

	/// <summary>
	/// Empties the stack, telling each screen, top first, that it got popped off.
	/// </summary>
	public void ClearAllScreens()
	{
		List<UIScreen> screens = new List<UIScreen>( m_screens );
		m_screens.Clear();
		for ( int ii = screens.Count - 1; ii >= 0; --ii )
		{
			if ( null != screens[ii] )
			{
				screens[ii].OnScreenStatusChange( UIScreen.eStatus.IGotPoppedOff );
			}
		}
	}

	public bool IsInGameMode()
	{
		UIScreen top = GetTopScreen();
		return null != top && top == m_gameScreen;
	}

	public Camera GetGUICamera()
	{
		return m_guiCamera;
	}

	public AudioSource GetUIAudioSource()
	{
		return m_uiAudioSource;
	}

	/// <summary>
	/// The UI time step is measured in real time, so screens keep animating while game time is
	/// held still. The top screen is fetched again after each call out, since a screen may push or
	/// pop screens from its handlers.
	/// </summary>
	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float uiDT = now - m_lastRealTime;
		m_lastRealTime = now;

		UIScreen top = GetTopScreen();
		if ( null != top && Input.GetKeyDown( KeyCode.Escape ) )
		{
			top.HandleSystemEvent( new SystemEvent_BackButtonPressed() );
		}

		top = GetTopScreen();
		if ( null != top )
		{
			top.OnUpdate( uiDT );
		}

		top = GetTopScreen();
		Time.timeScale = ( null != top && top.PausesGame() ) ? 0.0f : 1.0f;
	}

	void OnApplicationPause( bool pauseStatus )
	{
		UIScreen top = GetTopScreen();
		if ( pauseStatus && null != top )
		{
			top.HandleSystemEvent( new SystemEvent_OnAppPaused() );
		}
	}
}

using UnityEngine;

/// <summary>
/// The pause popup. Game time stands still while it is on top; resume, or the back button, closes
/// it.
/// </summary>
[AddComponentMenu("UI/Screens/Pause Screen")]
public class PauseScreen : UIScreen
{
	public enum PauseScreenMode
	{
		GalaxySelection
	};

	public UIButton		m_resumeButton;
	public SpriteText	m_title;

	PauseScreenMode		m_mode = PauseScreenMode.GalaxySelection;
	bool				m_bShown;

	/// <summary>
	/// A screen pushed before its Start keeps showing.
	/// </summary>
	void Start()
	{
		if ( !m_bShown )
		{
			Show( false );
		}
	}

	public void SetPauseScreenMode( PauseScreenMode mode )
	{
		m_mode = mode;
	}

	public override bool PausesGame()
	{
		return true;
	}

	public override bool IsPopUp()
	{
		return true;
	}

	void Show( bool bShow )
	{
		m_bShown = bShow;
		m_title.Hide( !bShow );
		m_resumeButton.Hide( !bShow );
	}

	public override void OnScreenStatusChange( eStatus activeStatus )
	{
		Show( IsOnTop( activeStatus ) );
	}

	public override bool HandleSystemEvent( SystemEvent evt )
	{
		if ( evt is SystemEvent_BackButtonPressed )
		{
			OnResumePressed();
			return true;
		}
		return false;
	}

	public void OnResumePressed()
	{
		if ( m_bShown )
		{
			Game.Instance().GetUIScreenManager().PopScreen();
		}
	}
}

using UnityEngine;

/// <summary>
/// Shown while the ship sits at a star: the star's name and a back button. Back starts the ship
/// home and closes this screen, which brings the galaxy map back on top.
/// </summary>
[AddComponentMenu("UI/Screens/Level Select Screen")]
public class LevelSelectScreen : UIScreen
{
	public SpriteText		m_starNameText;
	public UIButton			m_backButton;
	public GalaxySelection	m_galaxySelection;

	bool					m_bShown;

	/// <summary>
	/// GalaxySelection may push this screen from its own Start, before this Start; it then keeps
	/// showing.
	/// </summary>
	void Start()
	{
		if ( !m_bShown )
		{
			Show( false );
		}
	}

	public void SetStar( Star star )
	{
		m_starNameText.Text = star.m_starName;
	}

	void Show( bool bShow )
	{
		m_bShown = bShow;
		m_starNameText.Hide( !bShow );
		m_backButton.Hide( !bShow );
	}

	public override void OnScreenStatusChange( eStatus activeStatus )
	{
		Show( IsOnTop( activeStatus ) );
	}

	public override bool HandleSystemEvent( SystemEvent evt )
	{
		if ( evt is SystemEvent_BackButtonPressed )
		{
			OnBackPressed();
			return true;
		}
		return false;
	}

	/// <summary>
	/// The return is started before the pop, so the map, back on top, sees the ship returning.
	/// The screen is hidden whenever it is not on top, and then does nothing.
	/// </summary>
	public void OnBackPressed()
	{
		if ( !m_bShown )
		{
			return;
		}
		m_galaxySelection.DeactivateStar();
		Game.Instance().GetUIScreenManager().PopScreen();
	}
}

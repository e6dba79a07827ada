using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shown while the ship sits at a star: the star's name, a button a level of the star, a bonus
/// button when the star has a bonus level, and a back button. Back starts the ship home and closes
/// this screen, which brings the galaxy map back on top.
/// </summary>
[AddComponentMenu("UI/Screens/Level Select Screen")]
public class LevelSelectScreen : UIScreen
{
	public SpriteText		m_starNameText;
	public UIButton			m_backButton;
	public GalaxySelection	m_galaxySelection;
	public CaptionButton[]	m_levelButtons = { new CaptionButton(), new CaptionButton(), new CaptionButton(), new CaptionButton() };
	public CaptionButton	m_bonusButton;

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

	/// <summary>
	/// One button a level of the star, in the star's order, captioned in the current language; the
	/// buttons past the star's levels stay hidden. The bonus button waits for OnUpdate: the bonus
	/// level is named after the push.
	/// </summary>
	void Show( bool bShow )
	{
		m_bShown = bShow;
		m_starNameText.Hide( !bShow );
		m_backButton.Hide( !bShow );
		List<string> levels = bShow ? Game.Instance().GetLevelsInThisStar() : new List<string>();
		for ( int ii = 0; ii < m_levelButtons.Length; ++ii )
		{
			m_levelButtons[ii].Hide( ii >= levels.Count );
			if ( ii < levels.Count )
			{
				m_levelButtons[ii].m_caption.Text = Game.Instance().GetNumericalLevelName( levels[ii] ) + ". " + Game.Instance().GetLevelFancyName( levels[ii] );
			}
		}
		m_bonusButton.Hide( true );
	}

	/// <summary>
	/// Being pushed remembers that the player is on the level select screen, so the map, next time
	/// it appears, reminds a player without the full game of the store.
	/// </summary>
	public override void OnScreenStatusChange( eStatus activeStatus )
	{
		if ( activeStatus == eStatus.IGotPushedOn )
		{
			PlayerPrefs.SetInt( "levelSelect", 1 );
		}
		Show( IsOnTop( activeStatus ) );
	}

	public override void OnUpdate( float uiDT )
	{
		m_bonusButton.Hide( !Game.Instance().HasBonusLevel() );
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

	public void OnLevel0Pressed() { LoadLevel( 0 ); }
	public void OnLevel1Pressed() { LoadLevel( 1 ); }
	public void OnLevel2Pressed() { LoadLevel( 2 ); }
	public void OnLevel3Pressed() { LoadLevel( 3 ); }

	void LoadLevel( int index )
	{
		if ( m_bShown )
		{
			Game.Instance().LoadLevel( Game.Instance().GetLevelsInThisStar()[index] );
		}
	}

	/// <summary>
	/// The bonus level opens once every level of the star is completed.
	/// </summary>
	public void OnBonusPressed()
	{
		if ( m_bShown && Game.Instance().IsBonusLevelUnlocked() )
		{
			Game.Instance().LoadBonusLevel();
		}
	}
}

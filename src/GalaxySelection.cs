/*
 * Runs the galaxy-map screen: it restores the saved galaxy and star from PlayerPrefs, moves the
 * camera and spaceship between galaxies and planets, and shows the north/south galaxy buttons and
 * the per-star buttons with their unlock meters. A private state machine sequences the work:
 * SetState performs the entry actions of a state, and OnUpdate polls the camera or spaceship every
 * frame to move from PrepToAppear through Appearing to Idle, or through the traveling states.
 * ActivateGalaxy and ActivateStar are the entry points for moving, and both write the choice to
 * PlayerPrefs so a restart resumes there. Scrap totals read from PlayerPrefs decide whether a
 * galaxy can be reached, and blocked moves push the screen manager's shared generic dialog with
 * localized text. Screen-stack notifications hide and reshow the whole map and toggle the
 * advertisement.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("UI/Screens/Galaxy Selection Screen")]
public class GalaxySelection : UIScreen
{
	// member data
	public const string m_showSpecialOfferKey = "ShowSpecialOffer";
	
	public Vector2				m_screenEdgeMinOffsets = Vector2.zero;
	public Vector2				m_screenEdgeMaxOffsets = Vector2.zero;
	
	/// <summary>
	/// Where the name search in Start begins, and the galaxy used when no saved name is found along
	/// its north or south chain.
	/// </summary>
	public Galaxy				m_defaultGalaxy;
	/// <summary>
	/// Set in Start before this screen is pushed; OnUpdate, Update and the button handlers
	/// dereference it directly.
	/// </summary>
	private Galaxy				m_activeGalaxy;
	/// <summary>
	/// The star last passed to ActivateStar; SetupStarsButtons and DeactivateStar read its level
	/// data and position.
	/// </summary>
	private Star				m_activeStar;
	
	/// <summary>
	/// Meter and button timings for the two galaxy buttons, passed unchanged to
	/// GalaxySelectButton.SetStats.
	/// </summary>
	public float				m_meterFillUpTime = 0.2f;
	public float				m_meterFadeUpTime = 0.15f;
	public float				m_meterFadeDownTime = 0.15f;
	
	public Color				m_meterStartColor = Color.blue;
	public Color				m_meterEndColor = Color.cyan;
	public UIMeter.ColorBehavior m_colorBehavior = UIMeter.ColorBehavior.LerpColorToFull;
	
	/// <summary>
	/// The next button always stands for m_galaxyToNorth and the prev button for m_galaxyToSouth.
	/// The next button's render camera is also what OnUpdate checks to detect a GUI camera change.
	/// </summary>
	public GalaxySelectButton	m_nextGalaxyButton;
	public GalaxySelectButton	m_prevGalaxyButton;
	public float				m_buttonFadeUpTime = 0.15f;
	public float				m_buttonScaleUpTime = 0.15f;
	
	public GalaxySelectScrapTotals m_scrapTotals;

	public UIButton				m_pauseButton;
	public UIButton				m_crystalButton;
	public EZScreenPlacement	m_pauseCrystalPanelPlacement;
	
	public UIButton				m_shopButton;
	public Transform			m_shopOffscreenPos;
	/// <summary>
	/// Resting y captured in Start before anything moves the button; the Appearing state slides the
	/// button from the offscreen marker's y back to this value.
	/// </summary>
	float						m_shopButtonDestYPos;
	/// <summary>
	/// Counts down from m_shopButtonMoveInTime during Appearing; the shop button and the currency
	/// readout share this timer.
	/// </summary>
	float						m_shopButtonTimer;

	public UIButton 			m_spaceBucksReadout;
	public Transform			m_spaceBucksOffscreenPos;
	/// <summary>
	/// Resting y of the currency readout, captured in Start like the shop button's.
	/// </summary>
	float						m_spaceBucksDestYPos;

	/// <summary>
	/// Stagger between star buttons; with 0.1 and three stars the delays are 0, 0.1 and 0.2
	/// seconds.
	/// </summary>
	public float				m_starButtonAppearDelay = 0.1f;
	public float				m_starButtonMeterFillUpTime = 0.2f;
	public float				m_starButtonMeterFadeUpTime = 0.15f;
	public float				m_starButtonMeterFadeDownTime = 0.15f;
	public Color				m_starButtonMeterStartColor = Color.blue;
	public Color				m_starButtonMeterEndColor = Color.cyan;
	public UIMeter.ColorBehavior m_starButtonMeterColorBehavior = UIMeter.ColorBehavior.LerpColorToFull;
	public float				m_starButtonFadeUpTime = 0.15f;
	public float				m_starButtonScaleUpTime = 0.15f;

	/// <summary>
	/// Length of the shop and readout slide, and the shortest time Appearing can last. It is the
	/// divisor of the slide fraction in OnUpdate, so keep it above zero.
	/// </summary>
	public float				m_shopButtonMoveInTime = 0.5f;
	
	/// <summary>
	/// Seconds the camera lerp takes when ActivateGalaxy is called with lerping.
	/// </summary>
	public float				m_timeBetweenGalaxies = 5.0f;
	
	/// <summary>
	/// Pushed on top of this screen when the ship reaches a planet.
	/// </summary>
	public LevelSelectScreen	m_levelSelectScreen;
	public Spaceship			m_travelingSpaceship;
	
	List<Star>					m_stars = new List<Star>();
	
	/// <summary>
	/// Limits the store reminder to one showing per instance; only Start resets it.
	/// </summary>
	bool						m_hasShownLiteVersion;
	
	public SpriteText			m_spaceBucksText;
	
	//defs
	enum State
	{
		/// <summary>
		/// PrepToAppear lasts a single OnUpdate, which re-places the galaxy and enters Appearing.
		/// </summary>
		PrepToAppear,
		Appearing,
		LiteVersionReminder,
		Idle,
		TravelingToGalaxy,
		TravelingToPlanet,
		SittingAtPlanet,
		ReturningFromPlanet,
	}

	/// <summary>
	/// Because the starting value is PrepToAppear, the first OnUpdate places the galaxy and begins
	/// the appear animation.
	/// </summary>
	State						m_currState = State.PrepToAppear;
	/// <summary>
	/// When true, the next Update pops the top screen once and clears the flag.
	/// </summary>
	bool m_waitingOnPurchasing;
	
	/// <summary>
	/// A star registers itself here and its button starts hidden. A star without a button is logged
	/// but still added.
	/// </summary>
	public void AddStarChild(Star child)
	{
		m_stars.Add(child);
		if(null == child.m_starButton)
		{
			Debug.LogError("Added a star that had no associated UI button!");
		}
		else
		{
			child.m_starButton.SetState(StarSelectButton.State.Hidden);
		}
	}

	/// <summary>
	/// The resting y positions must be read before any Appearing pass moves the buttons offscreen.
	/// The saved star is restored after this screen is pushed, so the level-select screen pushed by
	/// ActivateStar lands above it.
	/// </summary>
	void Start()
	{
		m_hasShownLiteVersion = false;
		HideAll();
		m_shopButtonDestYPos = m_shopButton.transform.position.y;
		m_spaceBucksDestYPos = m_spaceBucksReadout.transform.position.y;

		m_activeGalaxy = null;
		// The saved galaxy is matched by GameObject name, the same name ActivateGalaxy writes.
		if (PlayerPrefs.HasKey("CurrentGalaxyName"))
		{
			m_activeGalaxy = FindGalaxyWithName(m_defaultGalaxy, PlayerPrefs.GetString("CurrentGalaxyName"));
		}
		
		if (m_activeGalaxy == null)
		{
			m_activeGalaxy = m_defaultGalaxy;
		}

		// The galaxy is activated without lerping, so a restart places the camera and ship at the
		// saved galaxy straight away.
		ActivateGalaxy(m_activeGalaxy, false);
		
		Game.Instance().GetUIScreenManager().PushScreen(this);

		// The saved star is matched by GameObject name rather than m_starName. A match puts the
		// ship at the planet without travel.
		if (PlayerPrefs.HasKey("CurrentStarName"))
		{
			string starName = PlayerPrefs.GetString("CurrentStarName");
			foreach (Star star in m_activeGalaxy.m_stars)
			{
				if (star.name.CompareTo(starName) == 0)
				{
					ActivateStar(star, false);
					break;
				}
			}
		}
        // For the build variant flagged by Game, the shop button and the currency readout are
        // turned off together with their children.
        if (Game.Instance().GetIsAmazonVersion())//amazon version, hide the shop
        {
            m_shopButton.gameObject.SetActiveRecursively(false);
            m_spaceBucksReadout.gameObject.SetActiveRecursively(false);
        }
	}
	
	/// <summary>
	/// Checks the start galaxy, then follows only m_galaxyToSouth links, and only if that fails
	/// follows m_galaxyToNorth links. Example: in the chain A→north B→north C, starting at A and
	/// searching for C, the south search is skipped because A has no south link, and the north
	/// search visits B and then finds C. It returns null when nothing matches, and Start then falls
	/// back to the default.
	/// </summary>
	private Galaxy FindGalaxyWithName(Galaxy startingGalaxy, string name)
	{
		if (startingGalaxy.name.CompareTo(name) == 0)
		{
			return startingGalaxy;
		}
		
		Galaxy south = null, north = null;
		if (startingGalaxy.m_galaxyToSouth != null)
		{
			south = FindGalaxyWithNameSouth(startingGalaxy.m_galaxyToSouth, name);
		}
		
		if (south == null && startingGalaxy.m_galaxyToNorth != null)
		{
			north = FindGalaxyWithNameNorth(startingGalaxy.m_galaxyToNorth, name);
		}
		
		return south == null ? north : south;
	}
	
	/// <summary>
	/// Recursive walk with one call per galaxy; it relies on the south links ending in null.
	/// </summary>
	private Galaxy FindGalaxyWithNameSouth(Galaxy startingGalaxy, string name)
	{
		if (startingGalaxy.name.CompareTo(name) == 0)
		{
			return startingGalaxy;
		}
			
		Galaxy south = null;
		if (startingGalaxy.m_galaxyToSouth != null)
		{
			south = FindGalaxyWithNameSouth(startingGalaxy.m_galaxyToSouth, name);
		}
		
		return south;
	}
	
	/// <summary>
	/// Mirror of the south walk along m_galaxyToNorth links.
	/// </summary>
	private Galaxy FindGalaxyWithNameNorth(Galaxy startingGalaxy, string name)
	{
		if (startingGalaxy.name.CompareTo(name) == 0)
		{
			return startingGalaxy;
		}
			
		Galaxy north = null;
		if (startingGalaxy.m_galaxyToNorth != null)
		{
			north = FindGalaxyWithNameNorth(startingGalaxy.m_galaxyToNorth, name);
		}
		
		return north;
	}
	
	/// <summary>
	/// Hides every map control and the advertisement. The galaxy buttons and the active galaxy are
	/// null-checked; the other controls are assumed to be assigned. In Start it runs before
	/// m_activeGalaxy is set, so no star buttons are touched there.
	/// </summary>
	void HideAll()
	{
		if (m_nextGalaxyButton != null)
		{
			m_nextGalaxyButton.SetState(GalaxySelectButton.State.Hidden);
		}
		if (m_prevGalaxyButton != null)
		{
			m_prevGalaxyButton.SetState(GalaxySelectButton.State.Hidden);
		}
		if(null != m_activeGalaxy)
		{
			foreach(Star star in m_activeGalaxy.m_stars)
			{
				StarSelectButton button = star.m_starButton;
				button.SetState(StarSelectButton.State.Hidden);
			}
		}
		m_scrapTotals.SetState(GalaxySelectScrapTotals.State.Hidden);
		
		m_pauseButton.Hide( true );
		m_crystalButton.Hide( true );
		m_shopButton.Hide(true);
		m_spaceBucksReadout.Hide(true);
		SkyNet.HideAdvertisement();
	}

	/// <summary>
	/// Screen-stack events hide the map. Popups only toggle the advertisement, so the buttons stay
	/// visible under a popup.
	/// </summary>
	public override void OnScreenStatusChange( eStatus activeStatus )
	{
		switch ( activeStatus )
		{
			case eStatus.IAmBackOnTop:
			{
				// If the ship is returning from a planet, ActivateGalaxy switches the state from
				// PrepToAppear to ReturningFromPlanet. Otherwise it sets the buttons up at once,
				// and the next OnUpdate activates the galaxy again and enters Appearing.
				HideAll();
				SetState(State.PrepToAppear);
				ActivateGalaxy(m_activeGalaxy, false);
                SkyNet.ShowAdvertisement();
                break;
			}
			
			case eStatus.IGotPushedOn:
			{
				HideAll();
				SetState(State.PrepToAppear);
				SkyNet.ShowAdvertisement();
                break;
			}

			case eStatus.IGotPoppedOff:
			{
				HideAll();
				SkyNet.HideAdvertisement();
                break;
			}
			
			case eStatus.SomeoneOnTopOfMe:
			{
				HideAll();
				SkyNet.HideAdvertisement();
                break;
			}
			
			case eStatus.PopupOnTop:
			{
				SkyNet.HideAdvertisement();
				break;
			}
			
			case eStatus.PopupRemoved:
			{
				SkyNet.ShowAdvertisement();
				break;
			}
		}
	}
	
	/// <summary>
	/// Runs only the entry actions of the new state; the waiting and polling for each state happen
	/// in OnUpdate.
	/// </summary>
	void SetState(State destState)
	{
		m_currState = destState;
		switch(m_currState)
		{
			case State.PrepToAppear:
			{
				// Pause and crystal stay disabled from here until Idle enables them again.
				m_pauseButton.controlIsEnabled = false;
				m_crystalButton.controlIsEnabled = false;
				break;
			}
			case State.Appearing:
			{
				// The scrap totals come from the same PlayerPrefs keys that gate galaxies and
				// stars.
				int valueOfFlamingJunk = PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");
				int valueOfNormalJunk = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
				m_scrapTotals.SetStats(valueOfNormalJunk, valueOfFlamingJunk);
				m_scrapTotals.SetState(GalaxySelectScrapTotals.State.MovingOnscreen);
				
				m_pauseButton.Hide( false );
				m_crystalButton.Hide( false );
				m_shopButton.Hide( false );

				// The timer restarts and both controls jump to their offscreen y; OnUpdate then
				// lerps them back.
				m_shopButtonTimer = m_shopButtonMoveInTime;
				Vector3 tempShopPosition = new Vector3(m_shopButton.transform.position.x, m_shopOffscreenPos.transform.position.y, m_shopButton.transform.position.z);
				m_shopButton.Hide( false ); 
				m_shopButton.transform.position = tempShopPosition;

				m_spaceBucksReadout.Hide(false);				
				m_spaceBucksReadout.transform.position = new Vector3(m_spaceBucksReadout.transform.position.x, m_spaceBucksOffscreenPos.transform.position.y, m_spaceBucksReadout.transform.position.z);
				SkyNet.ShowAdvertisement();

				break;
			}
			
			// This state never persists. Showing a dialog and then switching to Idle both happen
			// within this one SetState call, so OnUpdate never sees it.
			case State.LiteVersionReminder:
			{
				// The offer string is read only when the key exists and the internet is available.
				// A non-empty offer wins over the one-time store reminder.
				string specialOffer = string.Empty;
				if(PlayerPrefs.HasKey(m_showSpecialOfferKey))
				{
					if(Game.Instance().IsInternetAvailable())
					{
						specialOffer = PlayerPrefs.GetString(m_showSpecialOfferKey);
					}
				}
				
				if(specialOffer.Length > 0)
				{
					ShowSpecialOffer(specialOffer);
				}
				else if (!m_hasShownLiteVersion)
				{
					m_hasShownLiteVersion = true;
					ShowStoreReminder();
				}
				// Both dialog helpers already enter Idle; this call makes the path end in Idle
				// even when neither dialog is shown.
				SetState(State.Idle);
				break;
			}
			
			case State.Idle:
			{
				m_pauseButton.controlIsEnabled = true;
				m_crystalButton.controlIsEnabled = true;
				break;
			}
				
			case State.TravelingToGalaxy:
			{
				// Everything is hidden during the camera move; arriving leads to Appearing and
				// then Idle, which re-enables pause and crystal.
				HideAll();
				m_pauseButton.controlIsEnabled = false;
				m_crystalButton.controlIsEnabled = false;
				break;
			}
			
			case State.TravelingToPlanet:
			{
				HideAll();
				break;
			}
			case State.SittingAtPlanet:
			{
				// The level-select screen is on top during this state, so nothing is done here.
				break;
			}
			
			case State.ReturningFromPlanet:
			{
				HideAll();
				break;
			}
			default:
			{
				Debug.LogError("Unknown/unsupported state encountered!");
				break;
			}
		}
	}
	
	/// <summary>
	/// Runs every frame whether or not this screen is on top. It turns the active galaxy and
	/// refreshes the currency text from the "gold" key, which defaults to 0.
	/// </summary>
	void Update()
	{
		if (m_waitingOnPurchasing)
		{
			m_waitingOnPurchasing = false;
			Game.Instance().GetUIScreenManager().PopScreen();
			Debug.Log("GalaxySelection.Update() - purchase has completed - UI should have updated!");
		}
		m_activeGalaxy.UpdateRotation();

		m_spaceBucksText.Text = "" + PlayerPrefs.GetInt("gold", 0);
	}
	
	/// <summary>
	/// Per-frame screen logic with uiDT as the time step: it keeps the controls on the GUI camera,
	/// animates the buttons, advances the state machine, updates any non-modal popup and handles
	/// the pause keys.
	/// </summary>
	public override void OnUpdate(float uiDT)
	{
		Camera guicam = Game.Instance().GetUIScreenManager().GetGUICamera();
		// The map's buttons, totals and readout are switched to the GUI camera whenever it changes.
		// The next-galaxy button's camera serves as the change check.
		if(guicam != m_nextGalaxyButton.m_parentObj.renderCamera)
		{
			m_nextGalaxyButton.SetCamera(guicam);
			m_prevGalaxyButton.SetCamera(guicam);
			m_scrapTotals.SetCamera(guicam);
			m_pauseButton.SetCamera( guicam );
			m_crystalButton.SetCamera( guicam );
			m_pauseCrystalPanelPlacement.SetCamera( guicam );
			m_shopButton.SetCamera(guicam);
			m_spaceBucksReadout.SetCamera(guicam);
		}
		
		// The child buttons animate only through these calls, so they freeze whenever OnUpdate is
		// not called.
		m_nextGalaxyButton.OnUpdate(uiDT);
		m_prevGalaxyButton.OnUpdate(uiDT);
		m_scrapTotals.OnUpdate(uiDT);
		foreach(Star star in m_activeGalaxy.m_stars)
		{
			StarSelectButton button = star.m_starButton;
			button.OnUpdate(uiDT);
		}

		switch(m_currState)
		{
			case State.PrepToAppear:
			{
				ActivateGalaxy(m_activeGalaxy, false);
				SetState(State.Appearing);
				break;
			}
			case State.Appearing:
			{
				// Appearing finishes when the shop timer has run out and each neighbour button
				// that exists is Idle. A missing neighbour does not hold it back.
				bool allFinishedLoading = true;
				
				if (null != m_activeGalaxy.m_galaxyToNorth && GalaxySelectButton.State.Idle != m_nextGalaxyButton.GetState())
				{
					allFinishedLoading = false;
				}
				if (null != m_activeGalaxy.m_galaxyToSouth && GalaxySelectButton.State.Idle != m_prevGalaxyButton.GetState())
				{
					allFinishedLoading = false;
				}

				// Example: with a move-in time of 0.5, after 0.2 seconds the timer is 0.3 and t is
				// 0.4, so both controls are 40% of the way down. The clamp at 0 keeps t at 1 or
				// below.
				m_shopButtonTimer = Mathf.Max(m_shopButtonTimer - uiDT, 0.0f); // countdown til we slam the rest on screen
				float t = 1.0f - (m_shopButtonTimer / m_shopButtonMoveInTime);

				// The offscreen y is read from the marker every frame, while x and z keep their
				// current values.
				Vector3 shopOffscreenPos = new Vector3(m_shopButton.transform.position.x, m_shopOffscreenPos.transform.position.y, m_shopButton.transform.position.z);
				Vector3 shopDestPos = new Vector3(shopOffscreenPos.x, m_shopButtonDestYPos, shopOffscreenPos.z);
				Vector3 shopLerpPos = Vector3.Lerp(shopOffscreenPos, shopDestPos, t);

				m_shopButton.transform.position = shopLerpPos;
				
				Vector3 spaceBucksOffscreenPos = new Vector3(m_spaceBucksReadout.transform.position.x, m_spaceBucksOffscreenPos.transform.position.y, m_spaceBucksReadout.transform.position.z);
				Vector3 spaceBucksDestPos = new Vector3(m_spaceBucksReadout.transform.position.x, m_spaceBucksDestYPos, m_spaceBucksReadout.transform.position.z);
				Vector3 spaceBucksLerpPos = Vector3.Lerp(spaceBucksOffscreenPos, spaceBucksDestPos, t);

				m_spaceBucksReadout.transform.position = spaceBucksLerpPos;

				if (m_shopButtonTimer > 0.0f)
				{
					allFinishedLoading = false;
				}
				
				if(allFinishedLoading)
				{
					// Players without the normal pack whose "levelSelect" pref is 1 go through the
					// reminder path; everyone else goes straight to Idle.
					if(!(Game.Instance().GetPurchasesManager().HasNormalPack()))//if user (re)starts game on the level select screen, it should trigger the visit dialog
					{
						if (1 == PlayerPrefs.GetInt("levelSelect"))
						{
							SetState(State.LiteVersionReminder);
						}
						else
						{
							SetState(State.Idle);
						}
					}
					else
					{
						SetState(State.Idle);
					}
				}
				break;
			}
			
			case State.LiteVersionReminder:
			{
				//waiting for dialog to resolve
				break;
			}
			
			case State.Idle:
			{
				break;
			}
				
			case State.TravelingToGalaxy:
			{
				// Without a LevelSelectCamera on the main camera, this state does not advance.
				LevelSelectCamera camera = Camera.mainCamera.GetComponent<LevelSelectCamera>();
				if(camera && !camera.IsLerpingToAnchor())
				{
					SetupActiveGalaxiesButtons();
					SetState(State.Appearing);
				}
				break;
			}
			
			case State.TravelingToPlanet:
			{
				// When the ship arrives, SetupStarsButtons pushes the level-select screen.
				if (!m_travelingSpaceship.IsTravelingToPlanet())
				{
					SetupStarsButtons();
					SetState(State.SittingAtPlanet);
				}
				break;
			}
			case State.SittingAtPlanet:
			{
				break;
			}
			
			case State.ReturningFromPlanet:
			{
				// Once the ship is back, the galaxy buttons are rebuilt and the appear sequence
				// runs again.
				if (!m_travelingSpaceship.IsRetuningFromPlanet())
				{
					SetupActiveGalaxiesButtons();
					SetState(State.Appearing);
				}
				break;
			}
			
			default:
			{
				Debug.LogError("Unknown/unsupported state encountered!");
				break;
			}
		}
		
		UIScreenManager manager = Game.Instance().GetUIScreenManager();
		if (null != manager  &&  null != manager.m_nonModalPopUp)
		{
			manager.m_nonModalPopUp.OnUpdate(uiDT);
		}

		// The Pause and Return keys open the pause screen in any state, unlike the back button,
		// which is checked against the state.
		if(Input.GetKeyDown(KeyCode.Pause) || Input.GetKeyDown(KeyCode.Return))
		{
			OnPauseButtonHit();
		}
	}
	
	/// <summary>
	/// The one-argument form always travels with lerping.
	/// </summary>
	public void ActivateGalaxy(Galaxy newGalaxy)
	{
		ActivateGalaxy(newGalaxy,true);
	}
	
	/// <summary>
	/// With lerping, the camera eases to the new anchor over m_timeBetweenGalaxies, the ship flies
	/// there and the state becomes TravelingToGalaxy. Without it, both snap into place, and the
	/// buttons are set up at once unless the ship is returning from a planet.
	/// </summary>
	public void ActivateGalaxy(Galaxy newGalaxy, bool lerpToDestination)
	{
		LevelSelectCamera camera = Camera.mainCamera.GetComponent<LevelSelectCamera>();
		if(camera)
		{
			camera.SetCameraAnchor(newGalaxy.m_cameraAnchor.transform.position);
			if(lerpToDestination)
			{
				camera.LerpToAnchor(m_timeBetweenGalaxies);
			}
			else
			{
				camera.MoveToCameraAnchor();
			}
		}

		if(lerpToDestination)
		{
			m_travelingSpaceship.MoveToNewGalaxy(newGalaxy.m_shipAnchor.transform.position);
		}
		else
		{
			m_travelingSpaceship.SetupAtNewGalaxy(newGalaxy.m_shipAnchor.transform.position);
		}
		
		// The previous galaxy is kept so that its star buttons can be hidden after the switch, when
		// m_activeGalaxy no longer refers to them and HideAll would miss them.
		Galaxy prevGalaxy = m_activeGalaxy;
		m_activeGalaxy = newGalaxy;
		
		m_nextGalaxyButton.SetState(GalaxySelectButton.State.Hidden);
		m_prevGalaxyButton.SetState(GalaxySelectButton.State.Hidden);
		if(null != prevGalaxy)
		{
			foreach(Star star in prevGalaxy.m_stars)
			{
				StarSelectButton button = star.m_starButton;
				button.SetState(StarSelectButton.State.Hidden);
			}
		}
		
		if(lerpToDestination)
		{
			SetState(State.TravelingToGalaxy);
		}
		else if(m_travelingSpaceship.IsRetuningFromPlanet())
		{
			SetState(State.ReturningFromPlanet);
		}
		else
		{
			SetupActiveGalaxiesButtons();
		}
		
		// Saved under the GameObject name, which is the key FindGalaxyWithName matches in Start.
		PlayerPrefs.SetString("CurrentGalaxyName",newGalaxy.name);
	}
	
	/// <summary>
	/// Sets up the north and south buttons against the active galaxy, then each star's button with
	/// a growing delay.
	/// </summary>
	public void SetupActiveGalaxiesButtons()
	{
		SetupGalaxySelectButton(m_activeGalaxy.m_galaxyToNorth, m_nextGalaxyButton);
		SetupGalaxySelectButton(m_activeGalaxy.m_galaxyToSouth, m_prevGalaxyButton);

		if(null != m_activeGalaxy)
		{
			float delay = 0.0f;
			foreach(Star star in m_activeGalaxy.m_stars)
			{
				SetupStarSelectButton(m_activeGalaxy, star, delay);
				delay += m_starButtonAppearDelay;
			}
		}
	}
	
	/// <summary>
	/// The planet's display name goes to Game, while the GameObject name is saved for the restore
	/// in Start.
	/// </summary>
	public void ActivateStar(Star newStar, bool moveToPlanet)
	{
		Game.Instance().SetCurPlanetName(newStar.m_starName);
		PlayerPrefs.SetString("CurrentStarName",newStar.name);
		
		m_activeStar = newStar;
		
		// With travel, the level screen waits until OnUpdate sees the ship arrive; without travel,
		// it is pushed immediately.
		if (moveToPlanet) {
			m_travelingSpaceship.MoveToPlanet(newStar.transform.position);
			SetState(State.TravelingToPlanet);
		} else {
			m_travelingSpaceship.StartInPlanet(newStar.transform.position);
			SetupStarsButtons();
			SetState(State.SittingAtPlanet);
		}
	}
	
	/// <summary>
	/// Collects each level's m_levelToLoad in array order and hands the list to Game before the
	/// level-select screen is shown.
	/// </summary>
	public void SetupStarsButtons()
	{
		List<string> levelNames = new List<string>();
		for (int ii=0; ii < m_activeStar.m_levelData.Length; ii++)
		{
			levelNames.Add(m_activeStar.m_levelData[ii].m_levelToLoad);
		}
		Game.Instance().SetStarsLevelNames(ref levelNames);
		
		if(null == m_levelSelectScreen)
		{
			Debug.LogError("No level selection screen was set for this galaxy!");
		}
		else
		{
			m_levelSelectScreen.SetStar(m_activeStar);
			Game.Instance().GetUIScreenManager().PushScreen(m_levelSelectScreen);
		}
		
		// Set whatever bonus level name there is
		Game.Instance().SetBonusLevelName(m_activeStar.m_bonusLevelName);
	}
	
	/// <summary>
	/// Only starts the ship's return from the active star to the galaxy's ship anchor.
	/// ActivateGalaxy, called without lerping, enters ReturningFromPlanet when it finds the ship
	/// returning.
	/// </summary>
	public void DeactivateStar()
	{
		m_travelingSpaceship.ReturnFromPlanet( m_activeGalaxy.m_shipAnchor.transform.position, m_activeStar.transform.position );
	}
	
	/// <summary>
	/// scrapCount is the flaming or the normal total, matching the star's requirement. The parent
	/// galaxy's requirement is passed on only when it uses the same kind of scrap. Example: a star
	/// needing flaming scrap in a galaxy that needs 20 flaming gets 20; in a galaxy that needs
	/// normal scrap it gets 0.
	/// </summary>
	public void SetupStarSelectButton(Galaxy parentGalaxy, Star star, float delay)
	{
		StarSelectButton button = star.m_starButton;

		int scrapCount = 0;
		int scrapToUnlock = star.m_numJunkToUnlock;
		int parentGalaxyScrapToUnlock = 0;
		if(star.m_requiresFlamingJunkToUnlock)
		{
			scrapCount = PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");
			if(parentGalaxy.m_requiresFlamingJunkToUnlock)
			{
				parentGalaxyScrapToUnlock = parentGalaxy.m_numJunkToUnlock;
			}
			else 
			{
				parentGalaxyScrapToUnlock = 0;
			}
		}
		else
		{
			scrapCount = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
			if(parentGalaxy.m_requiresFlamingJunkToUnlock)
			{
				parentGalaxyScrapToUnlock = 0;
			}
			else 
			{
				parentGalaxyScrapToUnlock = parentGalaxy.m_numJunkToUnlock;
			}
		}

		// For example, world 3 named Mars displays as "3. Mars".
		string displayName = star.m_worldNumber.ToString() + ". " + star.m_starName;
		
		button.SetStats(this, star, displayName, scrapToUnlock, scrapCount, parentGalaxyScrapToUnlock, m_starButtonScaleUpTime, m_starButtonFadeUpTime,
			m_starButtonMeterFillUpTime, m_starButtonMeterFadeUpTime, m_starButtonMeterFadeDownTime,
			m_starButtonMeterStartColor, m_starButtonMeterEndColor, m_starButtonMeterColorBehavior, delay);
		button.SetState(StarSelectButton.State.PrepWait);
	}
	
	/// <summary>
	/// A null neighbour hides its button. Otherwise the scrap pairing is the same as for stars,
	/// measured against the active galaxy's own requirement.
	/// </summary>
	void SetupGalaxySelectButton(Galaxy galaxy, GalaxySelectButton button)
	{
		if(null == galaxy)
		{
			button.SetState(GalaxySelectButton.State.Hidden);
			return;
		}

		int scrapCount = 0;
		int scrapToUnlock = galaxy.m_numJunkToUnlock;
		bool requiresFlamingScrapToUnlock = galaxy.m_requiresFlamingJunkToUnlock;
		int activeGalaxyScrapToUnlock = 0;
		if(requiresFlamingScrapToUnlock)
		{
			scrapCount = PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");
			if(m_activeGalaxy.m_requiresFlamingJunkToUnlock)
			{
				activeGalaxyScrapToUnlock = m_activeGalaxy.m_numJunkToUnlock;
			}
			else 
			{
				activeGalaxyScrapToUnlock = 0;
			}
		}
		else
		{
			scrapCount = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
			if(m_activeGalaxy.m_requiresFlamingJunkToUnlock)
			{
				activeGalaxyScrapToUnlock = 0;
			}
			else 
			{
				activeGalaxyScrapToUnlock = m_activeGalaxy.m_numJunkToUnlock;
			}
		}

		button.SetStats( Language.Get(galaxy.name), scrapToUnlock, scrapCount, activeGalaxyScrapToUnlock, m_buttonScaleUpTime, m_buttonFadeUpTime, 
						m_meterFillUpTime, m_meterFadeUpTime, m_meterFadeDownTime, m_meterStartColor, m_meterEndColor, m_colorBehavior );
		button.SetState(GalaxySelectButton.State.DialogAppear);
	}

	/// <summary>
	/// The locked and unlocked hits behave the same; AttemptToTravelToGalaxy repeats the unlock
	/// check.
	/// </summary>
	public void NorthButtonLockedHit()
	{
		AttemptToTravelToGalaxy( m_activeGalaxy.m_galaxyToNorth, CheatGalaxyNorthDelegate );
	}

	public void NorthButtonUnlockedHit()
	{
		AttemptToTravelToGalaxy( m_activeGalaxy.m_galaxyToNorth, CheatGalaxyNorthDelegate );
	}

	public void SouthButtonLockedHit()
	{
		AttemptToTravelToGalaxy( m_activeGalaxy.m_galaxyToSouth, CheatGalaxySouthDelegate );
	}

	public void SouthButtonUnlockedHit()
	{
		AttemptToTravelToGalaxy( m_activeGalaxy.m_galaxyToSouth, CheatGalaxySouthDelegate );
	}

	/// <summary>
	/// A null galaxy does nothing. A galaxy that is not playable shows the purchase dialog first,
	/// whatever the scrap. Otherwise travel needs scrapCount at least scrapToUnlock: needing 100
	/// and holding 100 travels, while holding 99 shows the warning dialog.
	/// </summary>
	void AttemptToTravelToGalaxy( Galaxy galaxy, GenericDialogResultDelegate cheatDelegate )
	{
		if( null != galaxy )
		{
			int scrapToUnlock = galaxy.m_numJunkToUnlock;
			int scrapCount = 0;
			if(galaxy.m_requiresFlamingJunkToUnlock)
			{
				scrapCount = PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");
			}
			else
			{
				scrapCount = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
			}

			if( false == galaxy.IsPlayable() )
			{
				// Developer builds use a three-button layout so the cheat button fits below store
				// and trailer.
				GenericDialogBox.ButtonLayout layout = GenericDialogBox.ButtonLayout.TwinLargeVertical;
				if(Game.DeveloperFeaturesEnabled())
				{
					layout = GenericDialogBox.ButtonLayout.TripleLargeVertical;
				}

				UIScreenManager screenMgr = Game.Instance().GetUIScreenManager();
				GenericDialogBox dlg = screenMgr.m_genericDialogScreen;
				dlg.SetLayoutType(layout);
				string tmpStr = Language.Get("GalaxyNotPurchased");
				dlg.SetTitleText(tmpStr);
				tmpStr = Language.Get("GalaxyNotPurchasedText");
				dlg.SetBodyText(tmpStr);
				dlg.SetTinting(GenericDialogBox.Tinting.Purchase);
				dlg.SetButton0Delegate(new GenericDialogResultDelegate(GoBuyFullGame));
				dlg.SetButton1Delegate(new GenericDialogResultDelegate(WatchTrailer));
				dlg.SetCancelButtonDelegate( new GenericDialogResultDelegate( GalaxyNotUnlockedDialogDelegate ) );
				if(Game.DeveloperFeaturesEnabled())
				{
					dlg.SetButton2Delegate(cheatDelegate);
				}

				int numButtons = dlg.GetNumButtonsForLayout();
				// Captions follow the button index: 0 is the store, 1 is the trailer and any
				// further button is the developer cheat.
				for(int ii=0; ii<numButtons; ii++)
				{
					CaptionButton button = dlg.GetButtonForIndex(ii);
					if(ii == 0)
					{
						button.m_caption.Text = Language.Get("GoToStore");
					}
					else if( ii == 1 )
					{
						button.m_caption.Text = Language.Get("WatchTrailer");
					}
					else
					{
						button.m_caption.Text = Language.Get("DevCheat");
					}
				}

				
				
				screenMgr.PushScreen(dlg);
			}
			else if( scrapCount >= scrapToUnlock )
			{
				ActivateGalaxy( galaxy );
			}
			else
			{
				
				// Normal builds show only OK; developer builds add the cheat as a second button.
				GenericDialogBox.ButtonLayout layout = GenericDialogBox.ButtonLayout.SingleSmall;
				if(Game.DeveloperFeaturesEnabled())
				{
					layout = GenericDialogBox.ButtonLayout.TwinLargeVertical;
				}
				
				UIScreenManager screenMgr = Game.Instance().GetUIScreenManager();
				GenericDialogBox dlg = screenMgr.m_genericDialogScreen;
				dlg.SetLayoutType(layout);
				string tmpStr = Language.Get("NeedMoreScrap");
				if(galaxy.m_requiresFlamingJunkToUnlock)
				{
					tmpStr = Language.Get("NeedMoreInfernoScrap");
				}
				dlg.SetTitleText(tmpStr);
				string tmpStr1 = string.Empty;
				if(galaxy.m_requiresFlamingJunkToUnlock)
				{
					tmpStr1 = string.Format(Language.Get("UnlockGalaxyWithInfernoScrap"),galaxy.m_numJunkToUnlock);
				}
				else
				{
					tmpStr1 = string.Format(Language.Get("UnlockGalaxyWithScrap"),galaxy.m_numJunkToUnlock);
				}
				string tmpStr2;
				// Exactly one piece uses its own singular phrase instead of the formatted count.
				if(scrapCount==1)
				{
					tmpStr2 = Language.Get("YouHave1Piece");
				}
				else
				{
					tmpStr2 = string.Format(Language.Get("YouHaveNPieces"),scrapCount);
				}
				dlg.SetBodyText(tmpStr1+" "+tmpStr2);
				dlg.SetTinting(GenericDialogBox.Tinting.Warning);
				dlg.SetButton0Delegate(new GenericDialogResultDelegate(GalaxyNotUnlockedDialogDelegate));
				if(Game.DeveloperFeaturesEnabled())
				{
					dlg.SetButton1Delegate(cheatDelegate);
				}
				
				
				int numButtons = dlg.GetNumButtonsForLayout();
				for(int ii=0; ii<numButtons; ii++)
				{
					CaptionButton button = dlg.GetButtonForIndex(ii);
					if(ii == 0)
					{
						button.m_caption.Text = Language.Get("OKText");
					}
					else
					{
						button.m_caption.Text = Language.Get("DevCheat");
					}
				}
				
				screenMgr.PushScreen(dlg);
			}
		}
	}
	
	/// <summary>
	/// Sets the pause screen's galaxy-selection mode before pushing it.
	/// </summary>
	public void OnPauseButtonHit()
	{
		UIScreenManager screenMgr = Game.Instance().GetUIScreenManager();
		screenMgr.m_pauseScreen.SetPauseScreenMode( PauseScreen.PauseScreenMode.GalaxySelection );
		screenMgr.PushScreen( screenMgr.m_pauseScreen );
	}
	
	/// <summary>
	/// Closing this dialog needs no action beyond the dialog itself.
	/// </summary>
	void GalaxyNotUnlockedDialogDelegate( int buttonIndex )
	{
	}

	/// <summary>
	/// These cheats travel directly, skipping both the purchase check and the scrap check.
	/// </summary>
	void CheatGalaxyNorthDelegate( int buttonIndex ) { ActivateGalaxy( m_activeGalaxy.m_galaxyToNorth ); }
	void CheatGalaxySouthDelegate( int buttonIndex ) { ActivateGalaxy( m_activeGalaxy.m_galaxyToSouth ); }
	
	/// <summary>
	/// Only the back button is handled, and it opens pause only in Appearing or Idle. It returns
	/// false for every event.
	/// </summary>
	public override bool HandleSystemEvent( SystemEvent evt )
	{
		Type evtType = evt.GetType();
		if( evtType == typeof( SystemEvent_BackButtonPressed ) )
		{
			bool shouldShowPauseMenu = false;
			switch( m_currState  )
			{
				case State.PrepToAppear:
				{
					shouldShowPauseMenu = false;
					break;
				}
				case State.Appearing:
				{
					shouldShowPauseMenu = true;
					break;
				}
				case State.Idle:
				{
					shouldShowPauseMenu = true;
					break;
				}
				case State.TravelingToGalaxy:
				{
					shouldShowPauseMenu = false;
					break;
				}
				
				case State.TravelingToPlanet:
				{
					shouldShowPauseMenu = false;
					break;
				}
				case State.SittingAtPlanet:
				{
					shouldShowPauseMenu = false;
					break;
				}
				
				case State.ReturningFromPlanet:
				{
					shouldShowPauseMenu = false;
					break;
				}
				default:
				{
					shouldShowPauseMenu = false;
					Debug.LogError("Unknown/unsupported state encountered!");
					break;
				}
			}
			
			if( shouldShowPauseMenu )
			{
				OnPauseButtonHit();
			}
		}
		return false;
	}
	
	void OnCrystalButtonHit()
	{
		SkyNet.ShowDashboard();
	}

	public void OnShopButtonHit()
	{
		ShowShopInterface();
	}

	public void OnSpacebucksButtonHit()
	{
		Debug.Log("buck OnSpacebucksButtonHit  ++++++++++++++++++++++++++++++");
	}


	/// <summary>
	/// A new StoreScreen is created from its Resources prefab on each press; when offline, the
	/// no-connection dialog is shown instead.
	/// </summary>
	void ShowShopInterface()
	{
		if(Game.Instance().IsInternetAvailable())
		{
			GameObject storeScreen = (GameObject)Instantiate(Resources.Load("Framework/StoreScreen"));
			Game.Instance().GetUIScreenManager().PushScreen( storeScreen.GetComponent<StoreScreen>() );
		}
		else
		{
			Game.Instance().BringUpNoConnectionDialog();
		}
	}
	
	/// <summary>
	/// Opens the mall only when online; otherwise the no-connection dialog is shown.
	/// </summary>
	void GoBuyFullGame( int buttonIndex )
	{
		if(Game.Instance().IsInternetAvailable())
		{
			SkyNet.ShowMall(); 
		}
		else
		{
			Game.Instance().BringUpNoConnectionDialog();
		}
	}
	
	/// <summary>
	/// Opens the mall without the connection check; the offer itself was only shown when online.
	/// </summary>
	void GoBuySpecialOffer(int buttonIndex)
	{
		SkyNet.ShowMall();
	}

	void StoreReminderNotNow( int buttonIndex )
	{
	}
	
	/// <summary>
	/// Opens the fixed trailer address with Application.OpenURL when online; otherwise the
	/// no-connection dialog is shown.
	/// </summary>
	void WatchTrailer(int buttonIndex)
	{
		string trailerString = "http://www.youtube.com/watch?v=MnsJIl4nOAA";
		if(Game.Instance().IsInternetAvailable())
		{
			Application.OpenURL(trailerString);
		}
		else
		{
			Game.Instance().BringUpNoConnectionDialog();
		}
	}
	
	/// <summary>
	/// Enters Idle first, then reuses the shared dialog with store and trailer buttons. Cancelling
	/// does nothing, and m_hasShownLiteVersion keeps the reminder from showing again in this
	/// instance.
	/// </summary>
	void ShowStoreReminder()
	{
		SetState( State.Idle );
		
		UIScreenManager screenMgr = Game.Instance().GetUIScreenManager();
		GenericDialogBox dlg = screenMgr.m_genericDialogScreen;
		dlg.SetTitleText( Language.Get( "GotoStoreReminderTitle" ) );
		dlg.SetBodyText( Language.Get( "GotoStoreReminderBody" ) );
		dlg.SetLayoutType( GenericDialogBox.ButtonLayout.TwinLargeVertical );
		dlg.SetCancelButtonDelegate(new GenericDialogResultDelegate(StoreReminderNotNow));
		dlg.SetTinting(GenericDialogBox.Tinting.Purchase);
		CaptionButton button0 = dlg.GetButtonForIndex(0);
		button0.m_caption.Text = Language.Get( "GoToStore" );
		CaptionButton button1 = dlg.GetButtonForIndex(1);
		button1.m_caption.Text = Language.Get( "WatchTrailer" );
		dlg.SetButton0Delegate(new GenericDialogResultDelegate(GoBuyFullGame));
		dlg.SetButton1Delegate(new GenericDialogResultDelegate(WatchTrailer));
		screenMgr.PushScreen( dlg );
	}
	
	/// <summary>
	/// Deleting the key stops the offer from being shown again until the key is written again.
	/// </summary>
	void SpecialOfferRefused( int buttonIndex )
	{
		//only prompt once.
		PlayerPrefs.DeleteKey(m_showSpecialOfferKey);
	}
	
	/// <summary>
	/// Any value other than "Planet3Unlocked" is logged and then treated as that offer; the dialog
	/// text is the same either way.
	/// </summary>
	void ShowSpecialOffer(string specialOffer)
	{
		//note: you could switch on the special offer here if you need to.
		if(specialOffer != "Planet3Unlocked")
		{
			Debug.LogError("GalaxySelection.ShowSpecialOffer - unknown special offer " + specialOffer);
			specialOffer = "Planet3Unlocked";
		}
		
		SetState( State.Idle );
		
		UIScreenManager screenMgr = Game.Instance().GetUIScreenManager();
		GenericDialogBox dlg = screenMgr.m_genericDialogScreen;
		dlg.SetTitleText( Language.Get( "SpecialOfferTitle" ) );
		dlg.SetBodyText( Language.Get( "SpecialOfferBody" ) );
		dlg.SetLayoutType( GenericDialogBox.ButtonLayout.TwinLargeVertical );
		dlg.SetCancelButtonDelegate(new GenericDialogResultDelegate(SpecialOfferRefused));
		dlg.SetTinting(GenericDialogBox.Tinting.Purchase);
		CaptionButton button0 = dlg.GetButtonForIndex(0);
		button0.m_caption.Text = Language.Get( "GoToStore" );
		CaptionButton button1 = dlg.GetButtonForIndex(1);
		button1.m_caption.Text = Language.Get( "WatchTrailer" );
		dlg.SetButton0Delegate(new GenericDialogResultDelegate(GoBuySpecialOffer));
		dlg.SetButton1Delegate(new GenericDialogResultDelegate(WatchTrailer));
		screenMgr.PushScreen( dlg );
	}
}

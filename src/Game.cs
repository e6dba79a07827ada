/*
 * Acts as the single persistent hub of the game: Instance() builds it once from a resource prefab,
 * creates and initialises every manager, and hands them out through getters. Level flow runs
 * through three points: LoadLevel tells the current scene it is exiting, flushes per-level results
 * and starts the scene load; OnLevelWasLoaded then calls SendOnLevelStart; the first scene instead
 * reaches SendOnLevelStart from the first Update. Between these points it also keeps per-level
 * state: time spent, deaths, current level id and the player object. A name-keyed copy of the
 * inspector level table answers per-level lookups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// To help make sure all requisite components are attached.
[RequireComponent(typeof(PlayerSpawnManager))]
[RequireComponent(typeof(UIScreenManager))]

/// <summary>
/// This is the main glue between the UI and the underlying game.
/// It registers levels as having been completed and which collectables were gotten.
/// </summary>
public class Game : MonoBehaviour
{

    /// <summary>
    /// Set on the first call to Instance() and reset by nothing here, so later calls return this
    /// cached component.
    /// </summary>
    private static Game m_instance = null;
    /// <summary>
    /// Set before the prefab is created, so a failed creation is not retried: later calls return
    /// whatever m_instance holds, possibly null.
    /// </summary>
    private static bool m_bHaveCreatedInstance = false;
    private bool m_alreadyShownSplashScreens = false;
    private bool m_alreadyShownFrontEndBuyPrompt = false;
    private bool m_bShouldSkipStory = false;

    [System.Serializable]
    public class LevelInfo
    {
        public string m_levelName;
        public int m_numCollectablesInLevel;
        public int m_valueOfCollectablesInLevel;
        public float m_parTimeInSeconds;
        public string m_fancyNameOfGame;
        public string m_numericalLevelName;
        public string m_youtubeURL;
        public string m_LocLookup;
    }

    [System.Serializable]
    public class LevelInfoForMap
    {
        public int m_numCollectablesInLevel;
        public int m_valueOfCollectablesInLevel;
        public float m_parTimeInSeconds;
        public string m_fancyNameOfGame;
        public string m_numericalLevelName;
        public string m_youtubeURL;
        public string m_LocLookup;
    }

    public LevelInfo[] m_levelInfos;
    private LoadingScreen m_loadingScreen;
    
    private static string m_deviceName;
    private static string m_deviceModel;
    
    /// <summary>
    /// Built once in Instance() from m_levelInfos; most level getters read only this map.
    /// </summary>
    private Dictionary<string, LevelInfoForMap> m_levelNameToLevelInfo;
    /// <summary>
    /// Seconds since the last SendOnLevelStart, advanced by Update.
    /// </summary>
    private float m_timeInLevel = 0.0f;
    
    private Time m_LastShadowFingerUseTime = null;
    
    private static GameVersion m_version = new GameVersion();
    private UIScreenManager m_UIScreenManager;
    private Interactables m_interactableManager;
    public GameInputManager m_inputManager;
    private PlayerSpawnManager m_playerSpawnManager;
    private CollectablesManager m_collectablesManager;
    private GlassManager m_glassManager;
    private CheckpointManager m_checkpointManager;
    private UnlockablesManager m_unlockablesManager;
    private PurchaseManager m_purchaseManager;
    private GameObject m_storeKitManager;
    private StoreKit m_storeKit;
    private GameObject m_saveToWeb;
    private SaveManager m_saveManager;
    private AchievementsManager m_achievementsManager;
    private InventoryManager m_inventoryManager;
    private bool m_bIsHUDVisible = true;
    private PlayerController m_playerController;
    private bool m_isLevelLoaded = false;
    /// <summary>
    /// Static and true at startup, so exactly one Update across the run sends the start event for
    /// the first scene.
    /// </summary>
    private static bool m_bIsFirstLevel = true;
    /// <summary>
    /// Stays -1 until a level starts; afterwards 0 for the first scene or the index passed to
    /// OnLevelWasLoaded.
    /// </summary>
    private int m_curLevelId = -1;
    /// <summary>
    /// Deaths in the current level only; LoadLevel adds them to the persistent total and resets to
    /// zero.
    /// </summary>
    private int m_numDeaths = 0;
    private int m_cachedControlScheme = -1;  
    private List<string> m_levelsInThisStar = new List<string>();
    private string m_bonusLevelName = null;
    private string m_curPlanetName = string.Empty;
    public static bool m_isXperiaPlay = false;

    /// <summary>
    /// Gets the instance of Game.
    /// </summary>
    /// <returns>
    /// A <see cref="Game"/>
    /// </returns>
    public static Game Instance()
    {
        // Both checks are needed: m_instance alone would allow a second creation attempt after a
        // failed one.
        if(m_instance == null && !m_bHaveCreatedInstance)
        {
            m_bHaveCreatedInstance = true;
            // The prefab must carry Game, PlayerSpawnManager, UIScreenManager and a LoadingScreen
            // child; DontDestroyOnLoad keeps all managers alive across LoadLevel.
            GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load("Framework/Game"));
            DontDestroyOnLoad(gameObject);
            m_instance = gameObject.GetComponent<Game>();
            
            if(!m_instance)
            {
                Debug.Log("Couldn't create Game!");
            }
            
            m_deviceName = SystemInfo.deviceName;
            m_deviceModel = SystemInfo.deviceModel;
            Debug.Log("Device " + m_deviceName + " Model " + m_deviceModel);
            
            m_instance.m_UIScreenManager = m_instance.GetComponent<UIScreenManager>();
            m_instance.m_interactableManager = new Interactables();
            m_instance.m_interactableManager.Init();
            m_instance.m_inputManager = new GameInputManager();
            m_instance.m_inputManager.Init();
            m_instance.m_collectablesManager = new CollectablesManager();
            m_instance.m_collectablesManager.Init();
            m_instance.m_glassManager = new GlassManager();
            m_instance.m_checkpointManager = new CheckpointManager();
            m_instance.m_storeKit = m_instance.gameObject.AddComponent<StoreKit>();
			m_instance.m_saveToWeb = (GameObject)Object.Instantiate(Resources.Load("Framework/SaveToWeb"));
            m_instance.m_purchaseManager = new PurchaseManager();
            // The purchase manager is configured from the static GameVersion build flags, so it
            // must be set up after m_version exists, which static initialisation guarantees.
            m_instance.m_purchaseManager.Init(m_instance.GetIsLiteVersion(), m_instance.GetIsAmazonVersion(), m_instance.GetIsDreamSkyVersion());
            m_instance.m_saveManager = new SaveManager();
            m_instance.m_playerSpawnManager = m_instance.GetComponent<PlayerSpawnManager>();
            m_instance.m_unlockablesManager = new UnlockablesManager();
            m_instance.m_unlockablesManager.Init();
            m_instance.m_achievementsManager = new AchievementsManager();
            m_instance.m_achievementsManager.Init();
            m_instance.m_inventoryManager = new InventoryManager();
            m_instance.m_inventoryManager.Init();

            m_instance.m_levelNameToLevelInfo = new Dictionary<string, LevelInfoForMap>();
            // SetNumCollectablesInLevel keeps this map in step with the array afterwards.
            foreach(LevelInfo levelInfo in m_instance.m_levelInfos)
            {
                LevelInfoForMap info = new LevelInfoForMap();
                info.m_numCollectablesInLevel = levelInfo.m_numCollectablesInLevel;
                info.m_valueOfCollectablesInLevel = levelInfo.m_valueOfCollectablesInLevel;
                info.m_parTimeInSeconds = levelInfo.m_parTimeInSeconds;
                info.m_fancyNameOfGame = levelInfo.m_fancyNameOfGame;
                info.m_numericalLevelName = levelInfo.m_numericalLevelName;
                info.m_youtubeURL = levelInfo.m_youtubeURL;
                info.m_LocLookup = levelInfo.m_LocLookup;
                
                // Dictionary.Add throws if two rows on the prefab share a level name, so names in
                // m_levelInfos must be unique.
                m_instance.m_levelNameToLevelInfo.Add(levelInfo.m_levelName, info);
            }
            
            m_instance.m_loadingScreen = gameObject.GetComponentInChildren<LoadingScreen>();
            // Hidden at startup; LoadLevel shows it and OnLevelWasLoaded hides it again once the
            // new scene has started.
            m_instance.m_loadingScreen.SetState(LoadingScreen.State.Hidden);
            
            // We get the current control scheme a LOT, and it's too heavy to do a read on the PlayerPrefs every time.
            m_instance.m_cachedControlScheme = m_instance.m_saveManager.GetCurrentControlScheme(); 
        }
        
        return m_instance;
    }
    
    private void Start()
    {
        // Re-applies the stored mute setting so the audio state matches the save at launch.
        m_saveManager.SetMuteState( m_saveManager.GetMuteState() );

        if (LevelAttributes.Instance().m_spawnPlayer)
        {
            // If a player is spawned here, the SendOnLevelStart from the first Update finds
            // m_playerController set and does not spawn a second one.
            m_playerController = m_playerSpawnManager.SpawnNewPlayer(LevelAttributes.Instance().m_defaultSpawnPoint);
        }
    }

    private void Update()
    {
        // The first scene gets its start event from here with id 0; scenes loaded through
        // LoadLevel get theirs from OnLevelWasLoaded.
        if( m_bIsFirstLevel )
        {
            m_bIsFirstLevel = false;
            SendOnLevelStart(0);
        }

        m_interactableManager.Update();
        m_inputManager.Update();
        m_collectablesManager.Update();
        
        // Because SendOnLevelStart zeroes this, GetTimeInLevel measures from the last level start,
        // including time spent in menus.
        m_timeInLevel += Time.deltaTime;
    }
    
    private void OnDisable()
    {
        m_interactableManager.Reset();
        m_inputManager.Reset();
    }
    
    /// <summary>
    /// Unity runs this message as a coroutine, so the hide and the start broadcast happen at the
    /// end of the frame in which the scene loaded.
    /// </summary>
    private IEnumerator OnLevelWasLoaded(int level)
    {
        yield return new WaitForEndOfFrame();
        
        m_loadingScreen.SetState(LoadingScreen.State.Hidden);
        
        SendOnLevelStart(level);
    }
    
    public void PlayerDied()
    {
        // Both managers are told about the death before the count goes up; the count only feeds
        // the total written in LoadLevel.
        m_collectablesManager.PlayerDied();
        m_glassManager.PlayerDied();
        ++m_numDeaths;
    }
    
    void SendOnLevelStart(int level)
    {
        m_isLevelLoaded = true;
        m_curLevelId = level;

        // Managers get their pre-start hooks before the broadcast, so scene objects reacting to
        // OnLevelStart see them already reset.
        m_interactableManager.OnLevelStartPre();
        m_inputManager.OnLevelStartPre();
        m_collectablesManager.OnLevelStartPre();
        m_unlockablesManager.OnLevelStartPre();
        
        // The existing player object, if any, is moved to the level's default spawn point before
        // the broadcast.
        m_playerSpawnManager.MoveToSpawnPoint(LevelAttributes.Instance().m_defaultSpawnPoint);
        
        BroadcastMessageToAll("OnLevelStart", level);

        // Reset after the broadcast, so time spent in OnLevelStart handlers is not counted.
        m_timeInLevel = 0.0f;

        // Keeps the player object in step with the level's m_spawnPlayer flag: one is created if
        // wanted and absent, and destroyed if present but not wanted.
        if (LevelAttributes.Instance().m_spawnPlayer && m_playerController == null)
        {
            m_playerController = m_playerSpawnManager.SpawnNewPlayer(LevelAttributes.Instance().m_defaultSpawnPoint);
        }
        else if (!LevelAttributes.Instance().m_spawnPlayer && m_playerController != null)
        {
            Destroy(m_playerController.gameObject);
            m_playerController = null;
        }

        // Deactivate players powerups
        if (m_playerController != null)
        {
            // The player controller is used here as a HermesController so every powerup is turned
            // off at each level start.
            HermesController hc = (m_playerController as HermesController);
            hc.DeActivateAllPowerups();
        }
    }
    
    /// <summary>
    /// Loads the level.
    /// </summary>
    /// <param name='levelName'>
    /// Which level to load.
    /// </param>
    public void LoadLevel(string levelName)
    {
        // Sent while the old scene's objects still exist, before anything is reset or the new
        // scene is requested.
        BroadcastMessageToAll("LevelExit", null);
        
        m_isLevelLoaded = false;
        
        if(null != m_UIScreenManager)
        {
            m_UIScreenManager.ClearAllScreens();
        }
        
        // Must run before m_collectablesManager.OnLevelStart below, since that call is what resets
        // the collectable results this reads.
        m_unlockablesManager.UpdateUnlockablesOnLevelExit(m_collectablesManager.GetValueOfRecievedCollectablesOverHighscore(), m_collectablesManager.HasInfernoScrap());

        m_glassManager.CheckpointReached();
        
        m_collectablesManager.OnLevelStart();
        
        // Example: a stored total of 10 and 3 deaths this level write 13, then the per-level count
        // restarts at 0.
        PlayerPrefs.SetInt("TotalPlayerDeaths", PlayerPrefs.GetInt("TotalPlayerDeaths") + m_numDeaths);
        m_numDeaths = 0;
        
        m_loadingScreen.SetState(LoadingScreen.State.Visible);
        Application.LoadLevel(levelName);

        // Performance settings
        if (PerformanceManager.ePerformanceLevel.kLow == PerformanceManager.Instance.PerformanceLevel)
        {
            AdjustSettingsForLowPerformance();
        }
        else if (PerformanceManager.ePerformanceLevel.kMedium == PerformanceManager.Instance.PerformanceLevel)
        {
            AdjustSettingsForMediumPerformance();
        }
    }

    private void AdjustSettingsForLowPerformance()
    {
    }

    private void AdjustSettingsForMediumPerformance()
    {
    }

    /// <summary>
    /// Finds the row by name and updates both the array and the map together; an unknown name grows
    /// the array by one and adds a map entry.
    /// </summary>
    public void SetNumCollectablesInLevel(string levelName, int numCollectables, int valueOfCollectables)
    {
        for(int i = 0; i < m_levelInfos.Length; i++)
        {
            if(m_levelInfos[i].m_levelName.CompareTo(levelName) == 0)
            {
                m_levelInfos[i].m_numCollectablesInLevel = numCollectables;
                m_levelInfos[i].m_valueOfCollectablesInLevel = valueOfCollectables;
                // The map is indexed directly because every array row was added to it in
                // Instance(), or by the append path below.
                m_levelNameToLevelInfo[levelName].m_numCollectablesInLevel = numCollectables;
                m_levelNameToLevelInfo[levelName].m_valueOfCollectablesInLevel = valueOfCollectables;
                return;
            }
        }
        
        // New rows carry only name and collectable counts; par time, names, video link and loc key
        // stay at their defaults, null strings and 0.
        LevelInfo[] oldLevelInfos = m_levelInfos;
        m_levelInfos = new LevelInfo[oldLevelInfos.Length + 1];
        oldLevelInfos.CopyTo(m_levelInfos, 0);
        LevelInfo newLevelInfo = new LevelInfo();
        newLevelInfo.m_levelName = levelName;
        newLevelInfo.m_numCollectablesInLevel = numCollectables;
        newLevelInfo.m_valueOfCollectablesInLevel = valueOfCollectables;
        m_levelInfos[m_levelInfos.Length - 1] = newLevelInfo;
        LevelInfoForMap newInfo = new LevelInfoForMap();
        newInfo.m_numCollectablesInLevel = numCollectables;
        newInfo.m_valueOfCollectablesInLevel = valueOfCollectables;
        m_levelNameToLevelInfo.Add(levelName, newInfo);
    }
    
    /// <summary>
    /// Determines whether this instance has level info for the specified levelName.
    /// </summary>
    /// <returns>
    /// <c>true</c> if this instance has level info for the specified levelName; otherwise, <c>false</c>.
    /// </returns>
    /// <param name='levelName'>
    /// Level name.
    /// </param>
    public bool HasLevelInfo(string levelName)
    {
        // The null check allows calls before Instance() has built the map; the array scan then
        // answers from the serialized rows.
        if(null != m_levelNameToLevelInfo && m_levelNameToLevelInfo.ContainsKey(levelName))
        {
            return true;
        }
        
        for(int i = 0; i < m_levelInfos.Length; i++)
        {
            if(m_levelInfos[i].m_levelName.CompareTo(levelName) == 0)
            {
                return true;
            }
        }
        
        return false;
    }

    public int GetNumCollectablesInLevel(string whichLevel)
    {	
        // Unlike GetValueOfCollectablesInLevel, this and GetParTimeInLevel use the indexer
        // directly, which throws KeyNotFoundException for an unknown level.
        return m_levelNameToLevelInfo[whichLevel].m_numCollectablesInLevel;
    }
    
    public int GetValueOfCollectablesInLevel(string whichLevel)
    {
        if(m_levelNameToLevelInfo.ContainsKey(whichLevel))
        {
            return m_levelNameToLevelInfo[whichLevel].m_valueOfCollectablesInLevel;
        }
        
        return 0;
    }

    public float GetParTimeInLevel(string whichLevel)
    {
        return m_levelNameToLevelInfo[whichLevel].m_parTimeInSeconds;
    }

    public string GetLevelFancyName(string whichLevel)
    {
        if(m_levelNameToLevelInfo.ContainsKey(whichLevel))
        {
            // Returns the translation of the loc key, not the m_fancyNameOfGame field; an unknown
            // level gives an empty string.
            return Language.Get(m_levelNameToLevelInfo[whichLevel].m_LocLookup);
        }
        return string.Empty;
    }

    public string GetNumericalLevelName(string whichLevel)
    {
        if(!m_levelNameToLevelInfo.ContainsKey(whichLevel))
        {
            Debug.LogError("Requested numerical level name for level '" + whichLevel + "', but none found!");
            return string.Empty;
        }

        return m_levelNameToLevelInfo[whichLevel].m_numericalLevelName;
    }

    public string GetYoutubeURLForLevelName(string whichLevel)
    {
        if(!m_levelNameToLevelInfo.ContainsKey(whichLevel))
        {
            Debug.LogError("Requested youtube video for level '" + whichLevel + "', but none found!");
            return string.Empty;
        }

        return m_levelNameToLevelInfo[whichLevel].m_youtubeURL;
    }

    public bool IsLevelLoaded()
    {
        return m_isLevelLoaded;
    }

    public int GetCurLevelId()
    {
        return m_curLevelId;
    }

    public UIScreenManager GetUIScreenManager()
    {
        return m_UIScreenManager;
    }

    public Interactables GetInteractableManager()
    {
        return m_interactableManager;
    }

    public GameInputManager GetGameInputManager()
    {
        return m_inputManager;
    }

    public PlayerSpawnManager GetPlayerSpawnManager()
    {
        return m_playerSpawnManager;
    }
    
    public int GetNumPlayerDeaths()
    {
        return m_numDeaths;
    }

    public UnlockablesManager GetUnlockablesManager()
    {
        return m_unlockablesManager;
    }

    public SaveManager GetSaveManager()
    {
        return m_saveManager;
    }

    public PurchaseManager GetPurchasesManager()
    {
        return m_purchaseManager;
    }

    public GameObject GetStoreKitManager()
    {
        return m_storeKitManager;
    }

    public StoreKit GetStoreKit()
    {
        return m_storeKit;
    }

    public SaveToWeb GetSaveToWeb()
    {
        // Looks the component up on the separately created SaveToWeb object each call.
        return m_saveToWeb.GetComponent<SaveToWeb>();
    }
    
    public bool IsInGameMode()
    {
        return m_UIScreenManager.IsInGameMode();
    }

    public AchievementsManager GetAchievementsManager()
    {
        return m_achievementsManager;
    }

    public InventoryManager GetInventoryManager()
    {
        return m_inventoryManager;
    }

    public CollectablesManager GetCollectablesManager()
    {
        return m_collectablesManager;
    }

    public GlassManager GetGlassManager()
    {
        return m_glassManager;
    }

    public CheckpointManager GetCheckpointManager()
    {
        return m_checkpointManager;
    }

    public PlayerController GetPlayerController()
    {
        return m_playerController;
    }

    public GameObject GetPlayerObject()
    {
        if (m_playerController)
        {
            return m_playerController.gameObject;
        }
        return null;
    }

    public float GetTimeInLevel()
    {
        return m_timeInLevel;
    }

    public void OnPlayerControllerLoaded(PlayerController pc)
    {
    }
    
    public void SetStarsLevelNames( ref List<string> levelNames)
    {
        // Stores the caller's list object itself, so later changes the caller makes to that list
        // are seen by GetLevelsInThisStar and IsBonusLevelUnlocked.
        m_levelsInThisStar = levelNames;
    }

    public List<string> GetLevelsInThisStar()
    {
        return m_levelsInThisStar;
    }
    
    public bool IsBonusLevelUnlocked()
    {
        return m_saveManager.IsBonusLevelUnlocked( m_levelsInThisStar );
    }
    
    public void SetBonusLevelName(string bonusLevel)
    {
        m_bonusLevelName = bonusLevel;
    }

    public bool HasBonusLevel()
    {
        // Null and empty both mean no bonus level, so SetBonusLevelName(null) or "" clears it.
        if (string.IsNullOrEmpty(m_bonusLevelName))
        { 
            return false;
        }
        else
        { 
            return true;
        }
    }

    public void LoadBonusLevel()
    {
        // Goes through LoadLevel, so exit broadcast, unlockable update and death flush happen as
        // for any level.
        LoadLevel(m_bonusLevelName);
    }

    public string GetBuildVersion()
    {
        return m_version.getVersion();
    }

    public bool GetIsLiteVersion()
    {
        return m_version.m_isLiteVersion;
    }
    public bool GetIsAmazonVersion()
    {
        return m_version.m_isAmazonBuild;
    }
    public bool GetIsDreamSkyVersion()
    {
        return m_version.m_isDreamSkyBuild;
    }

    public string GetBundleIdentifier()
    {
        return m_version.getBundleIdentifer();
    }

    public bool GetIsHDVersion()
    {
        string id = GetBundleIdentifier();
        // Compares only the last two characters of the bundle id, case-sensitively; for example an
        // id ending in "hd" is HD, one ending in "HD" is not.
        return id.Substring(id.Length - 2) == "hd";
    }

    public void SetCurPlanetName(string planetName)
    {
        m_curPlanetName = planetName;
    }

    public string GetPlanetName()
    {
        return m_curPlanetName;
    }

    /// <summary>
    /// Static, so it can be used without the Game instance; DontRequireReceiver makes objects
    /// without the named method a no-op instead of an error.
    /// </summary>
    public static void BroadcastMessageToAll(string funcName, object funcParam)
    {
        // Every GameObject in the scene is searched, so each one is sent the message once.
        GameObject[] gos = Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach(GameObject go in gos)
        {
            go.SendMessage(funcName, funcParam, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    public bool AlreadyShownSplashScreens()
    {
        return m_alreadyShownSplashScreens;
    }
    
    public void SetShownSplashScreens(bool bSeen)
    {
        m_alreadyShownSplashScreens = bSeen;
    }

    public bool AlreadyShownFrontEndBuyPrompt()
    {
        return m_alreadyShownFrontEndBuyPrompt;
    }
    
    public void SetShownFrontEndBuyPrompt(bool bSeen)
    {
        m_alreadyShownFrontEndBuyPrompt = bSeen;
    }

    // These shouldn't be getting/setting a lot...
    public void SetCurrentControlScheme(int schemeIn)
    {
        // Writes through to the save and updates the cache together, so GetCurrentControlScheme
        // never disagrees with the stored value.
        m_saveManager.SetCurrentControlScheme(schemeIn);
        m_cachedControlScheme = schemeIn;
    }

    // We get this a LOT - too heavy to do a read on the PlayerPrefs every time.
    public int GetCurrentControlScheme()
    {
        return m_cachedControlScheme;
    }

    public bool IsInTiltControlScheme()
    {
        // Goes through the static Instance() rather than this object; returns false when the UI
        // manager or its game screen is missing.
        UIScreenManager uiScreenManager = Instance().GetUIScreenManager();
        if (uiScreenManager && uiScreenManager.m_gameScreen)
        {
            return uiScreenManager.m_gameScreen.IsTiltControlScheme(m_cachedControlScheme);
        }
        return false;
    }

    public bool ShouldSkipStory()
    {
        return m_bShouldSkipStory;
    }

    public void SetShouldSkipStory(bool bShouldSkip)
    {
        m_bShouldSkipStory = bShouldSkip;
    }

    /// <summary>
    /// Checks whether dev features are enabled.
    /// </summary>
    /// <returns><c>true</c> if dev features are enabled; otherwise, <c>false</c>.</returns>
    public static bool DeveloperFeaturesEnabled()
    {
        return m_version.m_devBuild;
    }
    
    public void ToggleHUDVisible()
    {
        m_bIsHUDVisible = !m_bIsHUDVisible;
    }

    public bool IsHUDVisible()
    {
        return m_bIsHUDVisible;
    }

    public bool IsInternetAvailable()
    {
        // Any reachability other than NotReachable counts, so this reports a possible network
        // path, not that a request will succeed.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
    
    public void BringUpNoConnectionDialog()
    {
        // The shared generic dialog is fully reconfigured each time, since other callers may have
        // left different text, layout or delegates on it.
        GenericDialogBox gdb = m_UIScreenManager.m_genericDialogScreen;
        gdb.SetTitleText(Language.Get("NoConnectionTitle"));
        gdb.SetBodyText(Language.Get("NoConnectionBody"));
        gdb.SetLayoutType(GenericDialogBox.ButtonLayout.SingleSmall);
        gdb.SetTinting(GenericDialogBox.Tinting.Warning);
        gdb.SetButton0Delegate(new GenericDialogResultDelegate(NoNetworkDialogDelegate));
        gdb.GetButtonForIndex(0).m_caption.Text = Language.Get("OKText");
        m_UIScreenManager.PushScreen(gdb);
    }

    /// <summary>
    /// The OK button's delegate does nothing itself.
    /// </summary>
    private void NoNetworkDialogDelegate(int buttonIndex) { }
}

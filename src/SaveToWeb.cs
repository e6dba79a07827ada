/*
 * Saves and restores progress through a web server as a polled state machine: one request at a
 * time, advanced each frame in Update. RemoteSave and RemoteRestore both post a device
 * registration first. After that the flow either sends the packed save or requests the stored one,
 * depending on whether m_SaveGameData is empty. The save string joins the version, the owned
 * non-consumable chunks, the inventory string and player metrics with "|". A restore feeds chunk
 * flags through PurchaseManager.SetGameChunkPurchased, hands the inventory part to the inventory
 * manager, then reruns PurchaseManager.Init.
 */
using UnityEngine;

public class SaveToWeb : MonoBehaviour
{
    /// <summary>
    /// Written as the first field of each save; ProcessSaveGame accepts this value and "1".
    /// </summary>
    protected const string SaveGaveVersionNumber = "2";        
    private WWW m_WWW;
    /// <summary>
    /// Any state other than Idle makes RemoteSave and RemoteRestore refuse. Update returns to Idle
    /// once a store or fetch request finishes.
    /// </summary>
    private eSaveToWebState m_State = eSaveToWebState.Idle;
    /// <summary>
    /// When empty, the pending flow is a restore. Otherwise it holds the save to send, and during a
    /// restore it briefly holds the server reply.
    /// </summary>
    private string m_SaveGameData = string.Empty;
    private string m_AppId = string.Empty;
    private string m_Udid = string.Empty;

	private string LorleTecSaveGameUrl = "http://www.studio.example/saveGames.php";

    private enum eSaveToWebState
    {
        Idle,
        RegisteringDevice,
        StoringSaveGame,
        RequestingSaveGame
    }

    /// <summary>
    /// Kept across scene loads. A restore starts whenever the SavedInventory flag is unset; Update
    /// sets that flag after a restore succeeds.
    /// </summary>
    private void Awake()
    {
        gameObject.name = GetType().ToString();
        DontDestroyOnLoad(this);

        m_AppId = GetApplicationId();
        m_Udid = GetDeviceId();

		if (Game.DeveloperFeaturesEnabled())
        {
            Debug.Log("SaveToWeb - development build detected!");
			LorleTecSaveGameUrl = "http://dev-machine.studio.example/savegames.php";
        }

        // The game has never saved inventory information, which means this
        //  install is either brand new, or stopped saving long enough to be wiped
        //  by RAVM.
		if (PlayerPrefs.GetInt("SavedInventory", 0) == 0)
        {
            RemoteRestore();
        }
    }

    public void RemoteSave()
    {
        if (m_State != eSaveToWebState.Idle)
        {
            Debug.LogError("SaveToWeb class is busy!");
            return;
        }

        Debug.Log("SaveToWeb starting save.");

        // Save all the game chunk purchase states to the cloud.
        string gameChunkData = string.Empty;

        // Appends "name-flag-" per non-consumable, e.g.
        // "eNormalPack-1-eInfernoPack-0-eOuterRimPack-1-eNormalAndInferno-0-". ProcessSaveGame's
        // loop bound relies on that trailing dash.
        for (int i = 0; i < (int)PurchaseManager.GameChunk.eGameChunkCount; i++)
        {
            if (PurchaseManager.IsConsumable[i])
            {
                continue; // Don't save consumables
            }

            PurchaseManager.GameChunk chunk = (PurchaseManager.GameChunk)i;
            int chunkPurchased = Game.Instance().GetPurchasesManager().GetGameChunkPurchased(i) ? 1 : 0;
            gameChunkData = gameChunkData + chunk.ToString() + "-" + chunkPurchased + "-";
        }

        // Each inventory item's type, count and time stamp
        string itemData = Game.Instance().GetInventoryManager().ToString();

        string playerMetrics = CreatePlayerMetrics();

        // Produces e.g. "2|eNormalPack-1-...|inventory|metrics". The inventory and metrics parts
        // must not contain "|", or the restore split will not give 3 or 4 parts.
        m_SaveGameData = SaveGaveVersionNumber + "|" + gameChunkData + "|" + itemData + "|" + playerMetrics;
        LaunchRegisterDevice();
    }

    /// <summary>
    /// Adds one "Lvl=" entry per level with a completed star: number (with H appended for hell
    /// levels), best time, time star, best score and collectables star. KIA and Lang follow, e.g.
    /// "Lvl=3H,41.5,1,1200,0&amp;KIA=17&amp;Lang=" plus the stored language.
    /// </summary>
    public string CreatePlayerMetrics()
    {
        string playerMetrics = string.Empty;
        foreach (Game.LevelInfo level in Game.Instance().m_levelInfos)
        {
            if (PlayerPrefs.GetInt(level.m_levelName + "CompletedStar") == 1)
            {
                playerMetrics += "Lvl=";
                string name = level.m_numericalLevelName;

                if (level.m_levelName.ToLower().Contains("hell"))
                {
                    name += "H";
                }

                playerMetrics += name + ",";
                // Invariant culture keeps a "." decimal point, so a comma-decimal locale cannot
                // add an extra comma inside the time field.
                playerMetrics += PlayerPrefs.GetFloat(level.m_levelName + "BestTime").ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
                playerMetrics += PlayerPrefs.GetInt(level.m_levelName + "TimeStar") + ",";
                playerMetrics += PlayerPrefs.GetInt(level.m_levelName + "BestScore") + ",";
                playerMetrics += PlayerPrefs.GetInt(level.m_levelName + "CollectablesStar") + "&";
            }
        }

        // Kia
        playerMetrics += "KIA=";
        playerMetrics += PlayerPrefs.GetInt("TotalPlayerDeaths") + "&";

        // Lang
        playerMetrics += "Lang=";
        playerMetrics += PlayerPrefs.GetString("M2H_lastLanguage");

        return playerMetrics;
    }

    public void RemoteRestore()
    {
        if (m_State != eSaveToWebState.Idle)
        {
            Debug.LogError("SaveToWeb class is busy!");
            return;
        }
        Debug.Log("SaveToWeb starting restore.");
        // Clearing the buffer makes Update fetch rather than send after registration.
        m_SaveGameData = string.Empty;
        LaunchRegisterDevice();
    }

    private void Update()
    {
        switch (m_State)
        {
            case eSaveToWebState.Idle:
                // Inactive
                break;

            case eSaveToWebState.RegisteringDevice:
                // Only completion is checked here, not the reply's content.
                if (m_WWW.isDone)
                {
                    Debug.Log("SaveToWeb registered the device.");
                    // If there isn't a game to save, that means this is a restore
                    if (m_SaveGameData.Length == 0)
                    {
                        LaunchGetSaveGameFromLorleTec();
                    }
                    else
                    {
                        LaunchSendSaveGameToLorleTec();
                    }
                }
                break;

            case eSaveToWebState.StoringSaveGame:
                if (m_WWW.isDone)
                {
                    Debug.Log("SaveToWeb completed storing save game.");
                    m_State = eSaveToWebState.Idle;
                }
                break;

            case eSaveToWebState.RequestingSaveGame:
                if (m_WWW.isDone)
                {
                    m_SaveGameData = m_WWW.text;
                    Debug.Log("SaveToWeb Save data: " + m_SaveGameData);
                    // ProcessSaveGame reads m_SaveGameData, so the reply is stored there first and
                    // cleared afterward.
                    bool restored = ProcessSaveGame();
                    m_SaveGameData = string.Empty;
                    m_State = eSaveToWebState.Idle;
                    // A restore that brought nothing back is tried again at the next start.
                    if (restored)
                    {
                        PlayerPrefs.SetInt("SavedInventory", 1);
                    }
                    PlayerPrefs.Save();
                    // Reloads the chunk flags just written to PlayerPrefs and reapplies the build
                    // overrides.
                    Game.Instance().GetPurchasesManager().Init(Game.Instance().GetIsLiteVersion(), Game.Instance().GetIsAmazonVersion(), Game.Instance().GetIsDreamSkyVersion());
                    Debug.Log("SaveToWeb completed restoring save game from LorleTec.");
                }
                break;

            default:
                Debug.LogError("Invalid m_State in SaveToWeb.Udpate()");
                m_State = eSaveToWebState.Idle;
                break;
        }
    }

    private string GetApplicationId()
    {
        if (SystemInfo.deviceModel == "UnityEditor")
        {
            return "Inertia-Developer";
        }
        else
        {
            return Game.Instance().GetBundleIdentifier();
        }
    }

    // Returns the UDID with Android ID if on Android
    private string GetDeviceId()
    {
        if (SystemInfo.deviceModel == "UnityEditor")
        {
            return System.Environment.MachineName;
        }
        else
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }

    /// <summary>
    /// Expects the reply to contain "savegame=" followed by the packed save; text before the marker
    /// is ignored. It accepts three parts (no metrics) or four, with version "1" or "2". Bad chunk
    /// names or flags throw inside the try, are logged and give false, but chunks applied before
    /// the bad entry stay applied.
    /// </summary>
    private bool ProcessSaveGame()
    {
        string key = "savegame=";
        int start = m_SaveGameData.IndexOf(key);
        if (start == -1)
        {
            Debug.Log("SaveToWeb detected malformed save game data, no header.");
            return false;
        }
        string saveGameData = m_SaveGameData.Substring(start + key.Length);
        Debug.Log("SaveToWeb detects save game data as " + saveGameData);
        // Version Number | Game Chunks | Inventory | player metrics
        string[] vals = saveGameData.Split('|');
        Debug.Log("SaveToWeb shows " + vals.Length + "splits in the data");
        if (vals.Length == 3 || vals.Length == 4)
        {
            try
            {
                string recievedVersionNumber = vals[0];
                Debug.Log("SaveToWeb save game version is " + recievedVersionNumber);
                if (recievedVersionNumber == "1" || recievedVersionNumber == SaveGaveVersionNumber)
                {                    
                    string gameChunkData = vals[1];
                    string consumabledata = vals[2];

                    string[] chunks = gameChunkData.Split('-');

                    // Purchases
                    for (int i = 0; i < chunks.Length - 2; i += 2)
                    {
                        int chunk = (int)System.Enum.Parse(typeof(PurchaseManager.GameChunk), chunks[i]);
                        // Any value above 0 counts as owned.
                        int purchased = System.Convert.ToInt16(chunks[i + 1]);
                        bool isTruePurchased = (purchased > 0) ? true : false;

                        Game.Instance().GetPurchasesManager().SetGameChunkPurchased(chunk, isTruePurchased);
                        Debug.Log("Set game purchased with chunk " + (PurchaseManager.GameChunk)chunk + " with quantity " + purchased);
                    }

                    Game.Instance().GetInventoryManager().Deserialize(consumabledata);
                    Debug.Log("Consumable serialized " + consumabledata);
                    return true;
                }
                else
                {
                    Debug.LogError("SaveToWeb.GetSaveGameFromLorleTec returned an unexpected version number: " + recievedVersionNumber);
                }

            }
            catch
            {
                Debug.LogError("SaveToWeb.restoreCompletedTransactions detected error in savegame data");
            }
        }
        return false;
    }

    /// <summary>
    /// Each request is one POST with the payload in field "d". Assigning m_WWW replaces the request
    /// that Update polls.
    /// </summary>
    private void SendToLorleTec(string postData)
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("d", postData);
        m_WWW = new WWW(LorleTecSaveGameUrl, wwwForm);
    }

    /// <summary>
    /// The payload is "device,app,code". The code picks the server action: 0 registers, 1 fetches,
    /// and 2 stores, with the save appended.
    /// </summary>
    private void LaunchRegisterDevice()
    {
        m_State = eSaveToWebState.RegisteringDevice;
        SendToLorleTec(m_Udid + "," + m_AppId + ",0");
    }

    private void LaunchGetSaveGameFromLorleTec()
    {
        m_State = eSaveToWebState.RequestingSaveGame;
        SendToLorleTec(m_Udid + "," + m_AppId + ",1");
    }

    private void LaunchSendSaveGameToLorleTec()
    {
        m_State = eSaveToWebState.StoringSaveGame;
        SendToLorleTec(m_Udid + "," + m_AppId + ",2," + m_SaveGameData);
    }
}

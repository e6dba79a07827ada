/*
 * Wraps PlayerPrefs keys for settings and progress: the control scheme, the collectable total,
 * level stars and the audio mute flag, which also sets AudioListener.volume. ClearSaveData wipes
 * all preferences, rebuilds purchases and inventory from the live managers, and puts the mute and
 * control scheme values back.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaveManager 
{ 
    public void SetCurrentControlScheme(int schemeIn)
    {
        PlayerPrefs.SetInt("ControlScheme", schemeIn);
        PlayerPrefs.Save();
    }

    public int GetCurrentControlScheme()
    {
        // -1 means no scheme has been stored.
        return PlayerPrefs.GetInt("ControlScheme", -1);
    }

    public int GetTotalCollectableValue()
    {
        return PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
    }

    /// <summary>
    /// Needs a completed star of exactly 1 for every listed level; an empty list returns true.
    /// </summary>
    public bool IsBonusLevelUnlocked(List<string> listIn)
    {
        foreach (string levelName in listIn)
        {
            if (PlayerPrefs.GetInt(levelName + "CompletedStar") != 1)
                return false;
        }

        // If we've go this far, the game must have completed everything in the list.
        return true;
    }

    #region AudioMute
    public void SetMuteState(bool bMuted)
    {
        int muted = bMuted ? 1 : 0;
        PlayerPrefs.SetInt("AudioMuted", muted);
        PlayerPrefs.Save();
        if (bMuted)
        {
            AudioListener.volume = 0.0f;
        }
        else
        {
            AudioListener.volume = 1.0f; 
        }
    }
    public bool GetMuteState()
    {
        int muted = PlayerPrefs.GetInt("AudioMuted", 0);

        return (muted == 0) ? false : true;
    }
    #endregion




    public void ClearSaveData()
    {
        PurchaseManager purchaseManager = Game.Instance().GetPurchasesManager();
        // Read before DeleteAll. A missing mute key reads as 0 (unmuted), and a missing scheme
        // keeps its -1 default.
        int audioMuted = PlayerPrefs.GetInt("AudioMuted");
        int controlSchemeCache = PlayerPrefs.GetInt("ControlScheme", -1);
        
        PlayerPrefs.DeleteAll();

        // Purchase flags come back from PurchaseManager's in-memory array, including build
        // overrides; shadow finger keys are not rewritten.
        purchaseManager.WriteChunksBought();
        Game.Instance().GetInventoryManager().SaveToPlayerPrefs();
        
        PlayerPrefs.SetInt("AudioMuted", audioMuted);
        PlayerPrefs.SetInt("ControlScheme", controlSchemeCache);
        PlayerPrefs.Save();
    }
}

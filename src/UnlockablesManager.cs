using UnityEngine;

/// <summary>
/// Adds the scrap secured in a level to the totals that unlock galaxies and stars on the map.
/// </summary>
public class UnlockablesManager
{
	public void Init()
	{
	}

	public void OnLevelStartPre()
	{
	}

	/// <summary>
	/// Example: a total of 40 and a level worth 5 stores 45. Inferno scrap goes to its own total.
	/// </summary>
	public void UpdateUnlockablesOnLevelExit(int value, bool inferno)
	{
		string key = inferno ? "TotalValueOfFlamingCollectablesSecured" : "TotalValueOfCollectablesSecured";
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + value);
	}
}

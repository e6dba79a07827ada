/*
 * Keeps this component registered with the game's input manager while enabled, so each frame that
 * manager broadcasts m_function with the m_context input state to m_gameObject; during level
 * loads, registration waits for OnLevelStart.
 */
using UnityEngine;


public class GameInputListener : MonoBehaviour
{
	private bool mQuit = false;
	
	public GameObject m_gameObject = null;
	public GameInputManager.eInputContext m_context;
	public string m_function = null;
	
	private void Register()
	{		
		Game.Instance().GetGameInputManager().Register(this);
	}
	
	private void UnRegister()
	{		
		if(mQuit)
			return;
		
		if(Application.isPlaying)
			Game.Instance().GetGameInputManager().UnRegister(this);
	}
	
	private void OnEnable()
	{
		if(Application.isLoadingLevel == false)
			Register();
	}
	
	private void OnLevelStart()
	{
		Register();
	}
	
	private void OnDisable()
	{
		UnRegister();
	}
	
	private void OnApplicationQuit()
	{
		mQuit = true;
	}
	
	private void Reset()
	{
		mQuit = false;
	}
}

using UnityEngine;

/// <summary>
/// Base of every screen on the UIScreenManager's stack. The manager tells a screen when it is
/// pushed, popped, covered or uncovered, gives the top screen OnUpdate with the unscaled UI time
/// step, and passes it system events such as the back button.
/// </summary>
public class UIScreen : MonoBehaviour
{
	public enum eStatus
	{
		IAmBackOnTop,
		IGotPushedOn,
		IGotPoppedOff,
		SomeoneOnTopOfMe,
		PopupOnTop,
		PopupRemoved
	};

	public virtual void OnScreenStatusChange( eStatus activeStatus )
	{
	}

	public virtual void OnUpdate( float uiDT )
	{
	}

	/// <summary>
	/// Returns true when the screen used the event.
	/// </summary>
	public virtual bool HandleSystemEvent( SystemEvent evt )
	{
		return false;
	}

	public virtual bool PausesGame()
	{
		return false;
	}

	public virtual bool IsPopUp()
	{
		return false;
	}

	/// <summary>
	/// True for the statuses that leave this screen on top: pushed on, back on top, or a popup
	/// over it removed.
	/// </summary>
	protected static bool IsOnTop( eStatus activeStatus )
	{
		return activeStatus == eStatus.IGotPushedOn || activeStatus == eStatus.IAmBackOnTop || activeStatus == eStatus.PopupRemoved;
	}
}

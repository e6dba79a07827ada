using UnityEngine;

public class TJVirtualGoodsStoreManager : MonoBehaviour
{
	/// <summary>
	/// The events are static, so subscribers stay attached across scenes until they remove
	/// themselves.
	/// </summary>
	public delegate void VirtualGoodsPurchaseDelegate(string productId);
	public static event VirtualGoodsPurchaseDelegate purchaseSucceededEvent;
	public static event VirtualGoodsPurchaseDelegate purchaseFailedEvent;

	public delegate void VirtualGoodsEmptyDelegate();
	public static event VirtualGoodsEmptyDelegate restoreCompletedEvent;
	void Awake()
	{
		// set the gameobject name to the class since all messages from the native side will be sent to the object with this name
		gameObject.name = GetType().ToString();
		
		// this object needs to persist between scenes so we can receive the "succeeded" messages any time
		DontDestroyOnLoad( this );
	}
	
	
	/// <summary>
	/// Called by name from native messages, so these method names must not change. The null checks
	/// cover the case with no subscribers.
	/// </summary>
	public void purchaseSucceeded( string productId )
	{
		if( purchaseSucceededEvent != null )
			purchaseSucceededEvent( productId );
	}
	
	
	public void purchaseFailed( string productId )
	{
		if( purchaseFailedEvent != null )
			purchaseFailedEvent( productId );
	}
	
	
	public void restoreCompleted()
	{
		if( restoreCompletedEvent != null )
			restoreCompletedEvent();
	}
}

/*
 * Local virtual-currency store: a purchase spends the gold balance kept in PlayerPrefs, and a
 * balance that is too low pushes a warning dialog instead. The last attempt's product id and
 * starting balance are kept in static fields for NotifySpentPoints.
 */
using UnityEngine;
using System;

public class TJVirtualGoodsBinding
{
	private static string productIdentifierPurchasing = String.Empty;
	private static int pointsBeforePurchase;
	
	public static bool canMakePayments()
	{
		return true;
	}
	
	/// <summary>
	/// A balance equal to the cost succeeds; for example, 100 gold and cost 30 leave 70 and return
	/// true, while cost 120 leaves 100 and returns false.
	/// </summary>
	public static bool PurchaseProduct(string productIdentifier, int cost)
	{
		int pointsForUser = PlayerPrefs.GetInt("gold", 0);
		productIdentifierPurchasing = String.Empty;
		bool result = false;

		pointsBeforePurchase = pointsForUser;
		if (pointsForUser >= cost)
		{
			PlayerPrefs.SetInt("gold", pointsForUser - cost);
			productIdentifierPurchasing = productIdentifier;
			result = true;
		}
		else
		{
			result = false;
			Debug.Log("purchaseFailedEvent: " + productIdentifier);
		}
		
		if (result == false)
		{
			UIScreenManager uiScreenManager = Game.Instance().GetUIScreenManager();
			
			GenericDialogBox gdb = uiScreenManager.m_genericDialogScreen;
			gdb.SetTitleText(Language.Get(""));
			gdb.SetBodyText("太空币不足");
			gdb.SetLayoutType(GenericDialogBox.ButtonLayout.SingleSmall);
			gdb.SetTinting(GenericDialogBox.Tinting.Warning);
			gdb.SetButton0Delegate(new GenericDialogResultDelegate(NotEnoughSpaceBucksDialogDelegate));
			
					int numButtons = gdb.GetNumButtonsForLayout();
					for (int bi = 0; bi < numButtons; ++bi)
					{
						CaptionButton button = gdb.GetButtonForIndex(bi);
						if (bi == 0)
						{
							button.m_caption.Text = Language.Get("OKText");
						}
					}
			
			uiScreenManager.PushScreen(gdb);
		}
		
		return result;
	}

	private static void NotEnoughSpaceBucksDialogDelegate(int buttonIndex)
	{
	}

	/// <summary>
	/// Compares the current balance with the one saved before the last purchase and logs a failure
	/// unless the balance dropped.
	/// </summary>
	public static void NotifySpentPoints()
	{
		int pointsForUser = PlayerPrefs.GetInt("gold", 0);
		bool result = pointsForUser < pointsBeforePurchase;

		if (result == false)
		{
			Debug.Log("purchaseFailedEvent: " + productIdentifierPurchasing);
		}
	}
}

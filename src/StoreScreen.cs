/*
 * A store screen that shows the purchase status of each level pack, the player's gold and the
 * consumable counts, and starts purchases. Start and Update fill the status texts through
 * SetupButtons. Update also polls the purchase manager and the "gold" PlayerPrefs key, so labels
 * refresh when a purchase finishes or the balance changes. Purchase handlers first store the chunk
 * being bought in m_tryingToPurchase and then configure and push the shared generic dialog. The
 * dialog's delegates read that field back, call PurchaseGoods and set m_waitingOnPurchasing. A
 * small state machine swaps between the level-pack and consumable button sets.
 */
using UnityEngine;

[AddComponentMenu("UI/Screens/Store Screen")]
public class StoreScreen : UIScreen
{
	// View State Machine
	enum State
	{
		/// <summary>
		/// The FadingOut states only hide their own button set on entry, and OnUpdate leaves them
		/// where they are. The ButtonsAppear states last a single UI tick before OnUpdate moves
		/// them to Idle.
		/// </summary>
		LevelPacksFadingOut,
		LevelPacksButtonsAppear,
		LevelPacksIdle,
		ConsumablesFadingOut,
		ConsumablesButtonsAppear,
		ConsumablesIdle
	}

	/// <summary>
	/// Holds the default value, LevelPacksFadingOut, until OnScreenStatusChange or OnBoostsHit
	/// calls SetState.
	/// </summary>
	State m_currState;

	public CaptionButton m_purchaseLevelPack;
	public SpriteText m_levelPackPurchaseStatusText;
	
	public CaptionButton m_purchaseInfernoPack;
	public SpriteText m_infernoPurchaseStatusText;
	
	public CaptionButton m_purchaseOuterRimPack;
	public SpriteText m_outerRimPurchaseStatusText;
	
	public UIButton m_purchaseTheTenPack;


	public SpriteText m_tabState;

	public CaptionButton m_backButton;

	public UIButton[] m_boostButtons;

	public SpriteText m_invincibleQuantity;
	public SpriteText m_magnetQuantity;
	public SpriteText m_forceFieldQuantity;
	public SpriteText m_scrapMultiplierQuantity;

	/// <summary>
	/// The gold value last written to m_spacebucksText. Update compares it with PlayerPrefs each
	/// frame and rewrites the label only when the stored value differs.
	/// </summary>
	private int oldGold;

	/// <summary>
	/// Every purchase path assigns this before it pushes a dialog, because
	/// PurchaseGoodsWithVirtualCurrencty and PurchaseTheConsumable read it after the player picks a
	/// dialog button.
	/// </summary>
	public PurchaseManager.GameChunk m_tryingToPurchase;





	public SpriteText m_spacebucksText;

	public SpriteText m_fullGameSpacebucksCost;

	public SimpleSprite m_normalPackSpacebucksIcon;



	/// <summary>
	/// Set after PurchaseGoods is called. Update clears it and calls SetupButtons on the first
	/// frame where the purchase manager reports IsPurchasing as false.
	/// </summary>
	bool m_waitingOnPurchasing = false;

	void Start()
	{
		SetupButtons();

		// A missing "gold" key reads as 0, so a new player sees 0.
		oldGold = PlayerPrefs.GetInt( "gold", 0 );
		
		m_spacebucksText.Text = ( "" + oldGold );
	}
	
	/// <summary>
	/// Each pack label is set to Purchased, Buy or Unavailable from the purchase manager, and the
	/// full-game virtual currency cost is written as plain text. The method only reads manager
	/// state, so the handlers and Update can call it repeatedly.
	/// </summary>
	public void SetupButtons()
	{
		if ( Game.Instance().GetPurchasesManager().HasNormalPack() )
		{
			m_levelPackPurchaseStatusText.Text = Language.Get("PurchasedStatus");
		}
		else
		{
			m_levelPackPurchaseStatusText.Text = Language.Get("BuyStatus");
		}
		
		// The Inferno pack tests availability before ownership, so an unavailable pack shows
		// Unavailable even when owned.
		if ( Game.Instance().GetPurchasesManager().GetIsChunkAvailableForPurchase( PurchaseManager.GameChunk.eInfernoPack))
		{
			if ( Game.Instance().GetPurchasesManager().HasInfernoPack() )
			{
				m_infernoPurchaseStatusText.Text = Language.Get("PurchasedStatus");
			}
			else
			{
				m_infernoPurchaseStatusText.Text = Language.Get("BuyStatus");
			}
		}
		else
		{
			m_infernoPurchaseStatusText.Text = Language.Get("UnavailableStatus");
		}


		
		
		// The Outer Rim pack tests ownership before availability, so an owned pack shows Purchased
		// even when it is not offered for sale.
		if ( Game.Instance().GetPurchasesManager().GetGameChunkPurchased( (int)PurchaseManager.GameChunk.eOuterRimPack ) )
		{
			m_outerRimPurchaseStatusText.Text = Language.Get("PurchasedStatus");
		}
		else if ( Game.Instance().GetPurchasesManager().GetIsChunkAvailableForPurchase( PurchaseManager.GameChunk.eOuterRimPack) )
		{
			m_outerRimPurchaseStatusText.Text = Language.Get("BuyStatus");
		}
		else
		{
			m_outerRimPurchaseStatusText.Text = Language.Get("UnavailableStatus");
		}
		
		// The cost is the virtual currency price of eNormalPack, shown as a bare number such as
		// "1500" for a value of 1500.
		int costOfFullGame = Game.Instance().GetPurchasesManager().GetVCurrencyCost( PurchaseManager.GameChunk.eNormalPack );
		
		m_fullGameSpacebucksCost.Text = costOfFullGame.ToString();
	}

	void HideAll()
	{
		HideLevelPacks();
		HideConsumables();
		
		m_backButton.Hide( true );
	}
	
	void HideLevelPacks()
	{
		// Hide runs before the GameObject is deactivated. ShowLevelPacks reverses this order,
		// reactivating the object before un-hiding it.
		m_purchaseLevelPack.Hide( true );
		m_purchaseLevelPack.m_button.gameObject.SetActiveRecursively( false );
		
		m_purchaseInfernoPack.Hide( true );
		m_purchaseInfernoPack.m_button.gameObject.SetActiveRecursively( false );

		m_purchaseOuterRimPack.Hide( true );
		m_purchaseOuterRimPack.m_button.gameObject.SetActiveRecursively( false );
		
		// The ten-pack entry is a plain UIButton rather than a CaptionButton, so its own
		// GameObject is toggled instead of an m_button child.
		m_purchaseTheTenPack.Hide( true );
		m_purchaseTheTenPack.gameObject.SetActiveRecursively( false );
	}
	
	void HideConsumables()
	{
		// An empty m_boostButtons array does nothing, while a null array makes the foreach throw.
		foreach ( UIButton button in m_boostButtons )
		{
			button.Hide( true );
			button.gameObject.SetActiveRecursively( false );
		}
	}
	
	void ShowAll()
	{
		ShowLevelPacks();
		ShowConsumables();
		
		m_backButton.Hide( false );
	}
	
	void ShowLevelPacks()
	{
		m_purchaseLevelPack.m_button.gameObject.SetActiveRecursively( true );
		m_purchaseLevelPack.Hide( false );
		
		m_purchaseInfernoPack.m_button.gameObject.SetActiveRecursively( true );
		m_purchaseInfernoPack.Hide( false );
		
		m_purchaseOuterRimPack.m_button.gameObject.SetActiveRecursively( true );
		m_purchaseOuterRimPack.Hide( false );
		
		m_purchaseTheTenPack.gameObject.SetActiveRecursively( true );
		m_purchaseTheTenPack.Hide( false );
	}
	
	void ShowConsumables()
	{
		foreach ( UIButton button in m_boostButtons )
		{
			button.gameObject.SetActiveRecursively( true );
			button.Hide( false );
		}
	}
	
	/// <summary>
	/// Stores the state and runs its entry actions. Each ButtonsAppear state hides the other set
	/// and shows its own, each FadingOut state hides only its own set, and the Idle states do
	/// nothing.
	/// </summary>
	void SetState( State destState )
	{
		m_currState = destState;

		switch( destState )
		{
		case State.LevelPacksFadingOut:
		{
			HideLevelPacks();
		}
		break;
		
		case State.LevelPacksButtonsAppear:
		{
			HideConsumables();
			ShowLevelPacks();
			
		}
		break;
		
		case State.LevelPacksIdle:
		{
		}
		break;
		
		case State.ConsumablesFadingOut:
		{
			HideConsumables();
		}
		break;
		
		case State.ConsumablesButtonsAppear:
		{
			HideLevelPacks();
			ShowConsumables();
		}
		break;
		
		case State.ConsumablesIdle:
		{
		}
		break;
		}
	}

	/// <summary>
	/// Runs every Unity frame, separate from the UIScreen OnUpdate tick. It performs three
	/// independent refreshes: after a pending purchase ends, after the manager flags a change, and
	/// after gold changes.
	/// </summary>
	void Update() 
	{
		if ( m_waitingOnPurchasing )
		{
			if ( false == Game.Instance().GetPurchasesManager().IsPurchasing() )
			{
				m_waitingOnPurchasing = false;
				SetupButtons();
			}
		}

		if ( Game.Instance().GetPurchasesManager().InternalStateUpdated )
		{
			// The flag is cleared before SetupButtons, so each change raised by the manager
			// triggers one refresh.
			Game.Instance().GetPurchasesManager().InternalStateUpdated = false;
			
			SetupButtons();
		}

		if ( oldGold != PlayerPrefs.GetInt( "gold", 0 ) )
		{
			oldGold = PlayerPrefs.GetInt( "gold", 0 );
			m_spacebucksText.Text = ( "" + oldGold );
		}
	}
	
	/// <summary>
	/// The two ButtonsAppear states advance to Idle on the first tick after entry. Consumable
	/// counts are re-read from the inventory on every tick, so a count of 3 shows as "x3".
	/// </summary>
	public override void OnUpdate( float uiDT )
	{
		base.OnUpdate( uiDT );
	

		switch( m_currState )
		{
		case State.LevelPacksFadingOut:
		{
		}
		break;
		
		case State.LevelPacksButtonsAppear:
		{
			SetState( State.LevelPacksIdle );
		}
		break;
		
		case State.LevelPacksIdle:
		{
		}
		break;
		
		case State.ConsumablesFadingOut:
		{
		}
		break;
		
		case State.ConsumablesButtonsAppear:
		{
			SetState( State.ConsumablesIdle );
		}
		break;
		
		case State.ConsumablesIdle:
		{
		}
		break;
		}
		
		// Advances the per-tick animation of the level pack and Inferno caption buttons.
		m_purchaseLevelPack.OnUpdate( uiDT );
		m_purchaseInfernoPack.OnUpdate( uiDT );
		
		m_invincibleQuantity.Text = "x" + Game.Instance().GetInventoryManager().GetItemCount( InventoryItem.EItemType.Invincibility );
		m_magnetQuantity.Text = "x" + Game.Instance().GetInventoryManager().GetItemCount( InventoryItem.EItemType.Magnet );
		m_forceFieldQuantity.Text = "x" + Game.Instance().GetInventoryManager().GetItemCount( InventoryItem.EItemType.ForceFieldBreaker );
		m_scrapMultiplierQuantity.Text = "x" + Game.Instance().GetInventoryManager().GetItemCount( InventoryItem.EItemType.ScrapMultiplier );

		// A press of joystick button 3 acts the same as the back button.
		if ( Input.GetKeyDown("joystick button 3") == true )
		{
			OnReturnFromStoreHit();
		}
	}

	/// <summary>
	/// When the screen reaches the top of the stack, whether newly pushed or uncovered, it requests
	/// a purchase restore and returns to the level-pack view, even if consumables were showing.
	/// When it is covered or popped, the level packs are hidden.
	/// </summary>
	public override void OnScreenStatusChange(eStatus activeStatus)
	{
		switch ( activeStatus )
		{
			case eStatus.IAmBackOnTop:
			{
				Game.Instance().GetStoreKit().RestorePurchases();
				
				SetState( State.LevelPacksButtonsAppear );
			}
			break;
			case eStatus.IGotPushedOn:
			{
				Game.Instance().GetStoreKit().RestorePurchases();
				
				SetState( State.LevelPacksButtonsAppear );
			}
			break;
			case eStatus.SomeoneOnTopOfMe:
			{
				SetState( State.LevelPacksFadingOut );
			}
			break;
			case eStatus.IGotPoppedOff:
			{
				SetState( State.LevelPacksFadingOut );
			}
			break;
		}
	}
	
	/// <summary>
	/// Pops this screen from the manager first, then destroys its GameObject. Unity defers the
	/// actual destruction until the end of the frame.
	/// </summary>
	public void OnReturnFromStoreHit()
	{
		Game.Instance().GetUIScreenManager().PopScreen();
		Destroy(gameObject);
	}
	
/// <summary>
/// Requires an internet connection; otherwise it shows the no-connection dialog and returns. It
/// reconfigures the shared dialog with two buttons. Button 0 calls PurchaseGoodsWithCash and button
/// 1 spends virtual currency on m_tryingToPurchase. Cancel calls PurchaseAbort. Each field is set
/// again here because the dialog instance is shared with the other prompts.
/// </summary>
public void DisplayVirtualCurrencyPurchaseQuestion()
	{
		
		if ( false == Game.Instance().IsInternetAvailable() )
		{
			Game.Instance().BringUpNoConnectionDialog();
			return;
		}
		
		UIScreenManager uiScreenManager = Game.Instance().GetUIScreenManager();
		
		GenericDialogBox dialogBox = uiScreenManager.m_genericDialogScreen;
		
		dialogBox.SetTitleText( Language.Get("UseSpaceBucksTitle") );
		dialogBox.SetLayoutType( GenericDialogBox.ButtonLayout.TwinLargeVertical );
		
		
		
		CaptionButton firstButton = dialogBox.GetButtonForIndex(0);
		dialogBox.SetBodyText(Language.Get("UseSpaceBucksAndroidBody"));
		
		firstButton.m_caption.Text = Language.Get( "MarketPlaceButton" );

		
		dialogBox.SetButton0Delegate( PurchaseGoodsWithCash );
		
		
		CaptionButton secondButton = dialogBox.GetButtonForIndex(1);
		
		secondButton.m_caption.Text = Language.Get( "SpaceBucks" );
		
		dialogBox.SetButton1Delegate( PurchaseGoodsWithVirtualCurrencty );

		
	

		
	
		
		dialogBox.SetCancelButtonDelegate( PurchaseAbort );
		
		
		dialogBox.SetTinting(GenericDialogBox.Tinting.Purchase);
		
		uiScreenManager.PushScreen(dialogBox);
	}
	
	/// <summary>
	/// Unlike the other packs, the normal pack skips the dialog and passes the product id to
	/// SkyNet.PurchaseProduct. m_waitingOnPurchasing is not set here, so later label refreshes come
	/// from Update's InternalStateUpdated check.
	/// </summary>
	public void OnLevelPurchaseHit()
	{
		if ( false == Game.Instance().IsInternetAvailable() )
		{
			Game.Instance().BringUpNoConnectionDialog();
			return;
		}
		
		if ( false == Game.Instance().GetPurchasesManager().HasNormalPack() )
		{
			m_tryingToPurchase = PurchaseManager.GameChunk.eNormalPack;
			
			SkyNet.PurchaseProduct("normal_pack");
		} 
		
		// Runs right after the request, so the labels show the state at click time, not the
		// purchase result.
		SetupButtons();
	}
	
	/// <summary>
	/// A single-button warning dialog. No button delegates are set here, so only the shared
	/// dialog's own handling applies.
	/// </summary>
	public void ShowPurchaseNotAvailableInLiteVersionDialog()
	{
		UIScreenManager uiScreenManager = Game.Instance().GetUIScreenManager();
		
		GenericDialogBox dialogBox = uiScreenManager.m_genericDialogScreen;
		
		dialogBox.SetTitleText( Language.Get("NotAvailableInLiteVersionName") );
		dialogBox.SetBodyText( Language.Get("NotAvailableInLiteVersionBody") );
		dialogBox.SetLayoutType( GenericDialogBox.ButtonLayout.SingleSmall );
		
		dialogBox.SetTinting(GenericDialogBox.Tinting.Warning);
		
		uiScreenManager.PushScreen(dialogBox);
	}
	
	/// <summary>
	/// There are three outcomes. An unavailable pack shows the lite-version warning, a pack that is
	/// not owned opens the purchase question, and an owned pack only refreshes the labels.
	/// </summary>
	public void OnInfernoPurchaseHit()
	{
		if ( !Game.Instance().GetPurchasesManager().GetIsChunkAvailableForPurchase( PurchaseManager.GameChunk.eInfernoPack) )
		{
			ShowPurchaseNotAvailableInLiteVersionDialog();
		}
		else if ( !Game.Instance().GetPurchasesManager().HasInfernoPack() )
		{
			m_tryingToPurchase = PurchaseManager.GameChunk.eInfernoPack;
			
			DisplayVirtualCurrencyPurchaseQuestion();
		} 
		
		SetupButtons();
	}

	public void OnOuterRimPurchaseHit()
	{
		// Builds inline the same warning that ShowPurchaseNotAvailableInLiteVersionDialog shows.
		if ( !Game.Instance().GetPurchasesManager().GetIsChunkAvailableForPurchase( PurchaseManager.GameChunk.eOuterRimPack) )
		{
			UIScreenManager uiScreenManager = Game.Instance().GetUIScreenManager();
			
			GenericDialogBox dialogBox = uiScreenManager.m_genericDialogScreen;
			
			dialogBox.SetTitleText( Language.Get("NotAvailableInLiteVersionName") );
			dialogBox.SetBodyText( Language.Get("NotAvailableInLiteVersionBody") );
			dialogBox.SetLayoutType( GenericDialogBox.ButtonLayout.SingleSmall );
			
			dialogBox.SetTinting(GenericDialogBox.Tinting.Warning);
			
			uiScreenManager.PushScreen(dialogBox);
		}
		else if ( !Game.Instance().GetPurchasesManager().GetGameChunkPurchased( (int)PurchaseManager.GameChunk.eOuterRimPack ) )
		{
			m_tryingToPurchase = PurchaseManager.GameChunk.eOuterRimPack;
			
			DisplayVirtualCurrencyPurchaseQuestion();
		} 
		
		SetupButtons();
	}
	
	/// <summary>
	/// Records the consumable and opens the two-choice question with no availability or ownership
	/// check.
	/// </summary>
	void PurchaseConsumable( PurchaseManager.GameChunk whichConsumable )
	{
		m_tryingToPurchase = whichConsumable;
		
		DisplayVirtualCurrencyPurchaseQuestion();
	}
	
	/// <summary>
	/// The consumable handlers differ only in the chunk they pass. The ten-pack button passes
	/// eConsummablesPack.
	/// </summary>
	public void OnInvincibilityPurchaseHit()
	{
		PurchaseConsumable( PurchaseManager.GameChunk.eInvincibility );
	}
	
	public void OnForceFieldBreakerPurchaseHit()
	{
		PurchaseConsumable( PurchaseManager.GameChunk.eForceFieldBreaker );
	}

	public void OnMagnetPurchaseHit()
	{
		PurchaseConsumable( PurchaseManager.GameChunk.eMagnetPack );
	}

	public void OnScrapMultiplierPurchaseHit()
	{
		PurchaseConsumable( PurchaseManager.GameChunk.eScrapMultiplier );
	}

	public void OnTenPackPurchaseHit()
	{
		PurchaseConsumable( PurchaseManager.GameChunk.eConsummablesPack );
	}
	
	public void OnEarnSpaceBucksHit()
	{
	}
	
	/// <summary>
	/// When the virtual currency pack is available, opens a four-slot dialog. Buttons 0 to 2 are
	/// wired to PurchaseSpaceBucks, PurchaseSpaceBucks2 and PurchaseSpaceBucks3, and cancel is
	/// wired to PurchaseAbort.
	/// </summary>
	public void OnBuySpaceBucksHit()
	{
		if ( !Game.Instance().GetPurchasesManager().GetIsChunkAvailableForPurchase( PurchaseManager.GameChunk.eSpaceBucksPack) )
		{
			ShowPurchaseNotAvailableInLiteVersionDialog();
		}
		else
		{
			UIScreenManager uiScreenManager = Game.Instance().GetUIScreenManager();
			
			GenericDialogBox dialogBox = uiScreenManager.m_genericDialogScreen;
			
			dialogBox.SetTitleText( Language.Get("BuySpaceBucksTitle") );
			dialogBox.SetBodyText( Language.Get("BuySpaceBucksBody") );
			dialogBox.SetLayoutType( GenericDialogBox.ButtonLayout.QuadSmall );
			
			CaptionButton firstButton = dialogBox.GetButtonForIndex(0);
			// The captions are literal strings assigned directly, not looked up through Language.
			firstButton.m_caption.Text = "2000";
			dialogBox.SetButton0Delegate( PurchaseSpaceBucks );
			
			
			CaptionButton secondButton = dialogBox.GetButtonForIndex(1);
			
			secondButton.m_caption.Text = "5000";
			
			dialogBox.SetButton1Delegate( PurchaseSpaceBucks2 );
						
			
			CaptionButton thirdButton = dialogBox.GetButtonForIndex(2);
			
			thirdButton.m_caption.Text = "20000";
			
			dialogBox.SetButton2Delegate( PurchaseSpaceBucks3 );

			
			dialogBox.SetCancelButtonDelegate( PurchaseAbort );
			
			
			dialogBox.SetTinting(GenericDialogBox.Tinting.Purchase);
			
			uiScreenManager.PushScreen(dialogBox);
		}
	}
	
	/// <summary>
	/// The int argument required by the dialog delegate signature is ignored. The call passes false
	/// to PurchaseGoods, whereas the virtual currency path passes true.
	/// </summary>
	public void PurchaseSpaceBucks(int nothing)
	{	
		m_tryingToPurchase = PurchaseManager.GameChunk.eSpaceBucksPack;
		
		Game.Instance().GetPurchasesManager().PurchaseGoods( m_tryingToPurchase, false );
		
		// Lets Update call SetupButtons once the purchase manager stops reporting IsPurchasing.
		m_waitingOnPurchasing = true;
	}
	
	public void PurchaseSpaceBucks2(int nothing)
	{	
		m_tryingToPurchase = PurchaseManager.GameChunk.eSpaceBucksPack2;
		
		Game.Instance().GetPurchasesManager().PurchaseGoods( m_tryingToPurchase, false );
		
		m_waitingOnPurchasing = true;
	}

	public void PurchaseSpaceBucks3(int nothing)
	{	
		m_tryingToPurchase = PurchaseManager.GameChunk.eSpaceBucksPack3;
		
		Game.Instance().GetPurchasesManager().PurchaseGoods( m_tryingToPurchase, false );
		
		m_waitingOnPurchasing = true;
	}

	public void PurchaseSpaceBucks4(int nothing)
	{	
		m_tryingToPurchase = PurchaseManager.GameChunk.eSpaceBucksPack4;
		
		Game.Instance().GetPurchasesManager().PurchaseGoods( m_tryingToPurchase, false );
		
		m_waitingOnPurchasing = true;
	}
	
	/// <summary>
	/// Cancel delegate; it performs no action itself.
	/// </summary>
	public void PurchaseAbort(int nothing)
	{
		
	}
	
	/// <summary>
	/// Routes back to the handler for the consumable in m_tryingToPurchase, which opens the
	/// purchase question again. Any other chunk falls through with no effect.
	/// </summary>
	void PurchaseTheConsumable(int buttonIndex)
	{
		switch ( m_tryingToPurchase )
		{
			case PurchaseManager.GameChunk.eForceFieldBreaker:
			 OnForceFieldBreakerPurchaseHit();	
			break;
			case PurchaseManager.GameChunk.eInvincibility:
			 OnInvincibilityPurchaseHit();	
			break;
			case PurchaseManager.GameChunk.eMagnetPack:
			 OnMagnetPurchaseHit();	
			break;
			case PurchaseManager.GameChunk.eScrapMultiplier:
			 OnScrapMultiplierPurchaseHit();	
			break;
			case PurchaseManager.GameChunk.eConsummablesPack:
			 OnTenPackPurchaseHit();	
			break;
		}
	}
	
	/// <summary>
	/// Spends virtual currency on the chunk stored by the handler that opened the dialog, then
	/// waits for the purchase to end.
	/// </summary>
	void PurchaseGoodsWithVirtualCurrencty(int nothing)
	{
		Game.Instance().GetPurchasesManager().PurchaseGoods( m_tryingToPurchase, true );

		m_waitingOnPurchasing = true;
	}
	
	/// <summary>
	/// Only opens the mall through SkyNet.ShowMall. It does not buy m_tryingToPurchase or set
	/// m_waitingOnPurchasing.
	/// </summary>
	void PurchaseGoodsWithCash(int nothing)
	{
		SkyNet.ShowMall();
	}


	/// <summary>
	/// Toggles the views. From either consumable state it goes to the level packs; from any other
	/// state, including the FadingOut ones, it goes to consumables. For example, LevelPacksIdle
	/// moves to ConsumablesButtonsAppear, and the next OnUpdate moves it to ConsumablesIdle.
	/// </summary>
	public void OnBoostsHit()
	{
		if ( ( m_currState == State.ConsumablesButtonsAppear )
			||( m_currState == State.ConsumablesIdle ) )
		{
			SetState( State.LevelPacksButtonsAppear );
		}
		else
		{
			SetState( State.ConsumablesButtonsAppear );
		}
	}
}

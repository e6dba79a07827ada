using UnityEngine;

public delegate void GenericDialogResultDelegate( int buttonIndex );

/// <summary>
/// The shared popup dialog: a title, a body, one to four caption buttons and a cancel button.
/// Callers set the texts, layout, tinting and the delegates they need, then push it. A press
/// closes the dialog, forgets every delegate, then calls the pressed button's delegate, which may
/// set up and push this same dialog again.
/// </summary>
[AddComponentMenu("UI/Screens/Generic Dialog Box")]
public class GenericDialogBox : UIScreen
{
	public enum ButtonLayout
	{
		SingleSmall,
		TwinLargeVertical,
		TripleLargeVertical,
		QuadSmall
	};

	public enum Tinting
	{
		Purchase,
		Warning
	};

	public SpriteText		m_titleText;
	public SpriteText		m_bodyText;
	public SimpleSprite		m_background;
	public CaptionButton[]	m_buttons = { new CaptionButton(), new CaptionButton(), new CaptionButton(), new CaptionButton() };
	public UIButton			m_cancelButton;

	public Color			m_purchaseTint = Color.cyan;
	public Color			m_warningTint = Color.yellow;

	public float			m_buttonAppearDelay = 0.1f;
	public float			m_buttonMaxScale = 1.2f;
	public float			m_buttonRiseTimeMax = 0.1f;
	public float			m_buttonFallTimeMax = 0.1f;

	ButtonLayout			m_layout = ButtonLayout.SingleSmall;
	bool					m_bShown;

	GenericDialogResultDelegate m_button0Delegate;
	GenericDialogResultDelegate m_button1Delegate;
	GenericDialogResultDelegate m_button2Delegate;
	GenericDialogResultDelegate m_cancelDelegate;

	/// <summary>
	/// A dialog pushed before its Start keeps showing.
	/// </summary>
	void Start()
	{
		if ( !m_bShown )
		{
			Show( false );
		}
	}

	public override bool IsPopUp()
	{
		return true;
	}

	public void SetLayoutType( ButtonLayout layout )
	{
		m_layout = layout;
	}

	public int GetNumButtonsForLayout()
	{
		switch ( m_layout )
		{
			case ButtonLayout.TwinLargeVertical:	return 2;
			case ButtonLayout.TripleLargeVertical:	return 3;
			case ButtonLayout.QuadSmall:			return 4;
			default:								return 1;
		}
	}

	public CaptionButton GetButtonForIndex( int index )
	{
		return m_buttons[index];
	}

	public void SetTitleText( string text )
	{
		m_titleText.Text = text;
	}

	public void SetBodyText( string text )
	{
		m_bodyText.Text = text;
	}

	public void SetTinting( Tinting tinting )
	{
		UIUtils.SetColor( m_background, ( tinting == Tinting.Purchase ) ? m_purchaseTint : m_warningTint );
	}

	public void SetButton0Delegate( GenericDialogResultDelegate resultDelegate )
	{
		m_button0Delegate = resultDelegate;
	}

	public void SetButton1Delegate( GenericDialogResultDelegate resultDelegate )
	{
		m_button1Delegate = resultDelegate;
	}

	public void SetButton2Delegate( GenericDialogResultDelegate resultDelegate )
	{
		m_button2Delegate = resultDelegate;
	}

	public void SetCancelButtonDelegate( GenericDialogResultDelegate resultDelegate )
	{
		m_cancelDelegate = resultDelegate;
	}

	void ClearDelegates()
	{
		m_button0Delegate = null;
		m_button1Delegate = null;
		m_button2Delegate = null;
		m_cancelDelegate = null;
	}

	/// <summary>
	/// Shown, the layout's buttons pop in one after another; the others stay hidden.
	/// </summary>
	void Show( bool bShow )
	{
		m_bShown = bShow;
		m_background.Hide( !bShow );
		m_titleText.Hide( !bShow );
		m_bodyText.Hide( !bShow );
		m_cancelButton.Hide( !bShow );
		int numButtons = GetNumButtonsForLayout();
		for ( int ii = 0; ii < m_buttons.Length; ++ii )
		{
			if ( bShow && ii < numButtons )
			{
				m_buttons[ii].SetStats( ii * m_buttonAppearDelay, m_buttonMaxScale, m_buttonRiseTimeMax, m_buttonFallTimeMax, false );
				m_buttons[ii].Hide( false );
				m_buttons[ii].SetState( CaptionButton.State.PrepDelay );
			}
			else
			{
				m_buttons[ii].SetState( CaptionButton.State.Hidden );
			}
		}
	}

	/// <summary>
	/// A popped dialog also forgets its delegates, so one closed by ClearAllScreens leaves none
	/// behind for the next caller.
	/// </summary>
	public override void OnScreenStatusChange( eStatus activeStatus )
	{
		Show( IsOnTop( activeStatus ) );
		if ( activeStatus == eStatus.IGotPoppedOff )
		{
			ClearDelegates();
		}
	}

	public override void OnUpdate( float uiDT )
	{
		foreach ( CaptionButton button in m_buttons )
		{
			button.OnUpdate( uiDT );
		}
	}

	public override bool HandleSystemEvent( SystemEvent evt )
	{
		if ( evt is SystemEvent_BackButtonPressed )
		{
			OnCancelPressed();
			return true;
		}
		return false;
	}

	/// <summary>
	/// The delegate is taken before the dialog closes: closing forgets them all.
	/// </summary>
	void Close( int buttonIndex, GenericDialogResultDelegate resultDelegate )
	{
		if ( m_bShown )
		{
			Game.Instance().GetUIScreenManager().PopScreen();
		}
		ClearDelegates();
		if ( null != resultDelegate )
		{
			resultDelegate( buttonIndex );
		}
	}

	public void OnButton0Pressed()
	{
		Close( 0, m_button0Delegate );
	}

	public void OnButton1Pressed()
	{
		Close( 1, m_button1Delegate );
	}

	public void OnButton2Pressed()
	{
		Close( 2, m_button2Delegate );
	}

	/// <summary>
	/// No caller sets a delegate for the fourth button, so it only closes the dialog.
	/// </summary>
	public void OnButton3Pressed()
	{
		Close( 3, null );
	}

	/// <summary>
	/// The cancel delegate gets -1 as its button index.
	/// </summary>
	public void OnCancelPressed()
	{
		Close( -1, m_cancelDelegate );
	}
}

using UnityEngine;

[AddComponentMenu("UI/Screens/Language Select Screen")]
public class LanguageSelectScreen : UIScreen
{
	/// <summary>
	/// The states run in order Hidden, FadeIn, ScaleUp, TextAppear, Idle; each timed state moves to
	/// the next when its timer reaches zero.
	/// </summary>
	private enum State
	{
		Hidden,
		FadeIn,
		ScaleUp,
		TextAppear,
		Idle
	}

	public SimpleSprite m_fadeSprite;
	public SimpleSprite m_dialogBox;
	private Vector2 m_dialogOrigSize;
	private bool m_bHaveDialogOrigSize;
	public SpriteText m_title;
	public GameObject m_Buttons;
	public GameObject m_flagButtons;
	public float m_fadeTimeMax = 0.25f;
	public float m_fadeMaxAlpha = 0.6f;
	public float m_scaleOutTimeMax = 0.25f;
	public float m_textFadeTimeMax = 0.25f;
	public float m_buttonAppearDelay = 0.1f;
	public float m_buttonMaxScale = 1.5f;
	public float m_buttonRiseTimeMax = 0.25f;
	public float m_buttonFallTimeMax = 0.15f;
	private float m_timer;
	private LanguageSelectScreen.State m_currState;

	private void Start()
	{
		this.SetState(LanguageSelectScreen.State.Hidden);
	}

	public override void OnScreenStatusChange(UIScreen.eStatus activeStatus)
	{
		switch (activeStatus)
		{
		case UIScreen.eStatus.IAmBackOnTop:
			break;
		case UIScreen.eStatus.IGotPushedOn:
			this.SetState(LanguageSelectScreen.State.FadeIn);
			break;
		case UIScreen.eStatus.IGotPoppedOff:
			this.SetState(LanguageSelectScreen.State.Hidden);
			break;
		case UIScreen.eStatus.SomeoneOnTopOfMe:
			break;
		default:
			return;
		}
	}

	public override bool PausesGame()
	{
		return true;
	}

	public override bool IsPopUp()
	{
		return true;
	}

	private void SetState(LanguageSelectScreen.State destState)
	{
		this.m_currState = destState;
		switch (this.m_currState)
		{
		case LanguageSelectScreen.State.Hidden:
			this.HideAll();
			break;
		case LanguageSelectScreen.State.FadeIn:
			this.m_timer = this.m_fadeTimeMax;
			this.m_fadeSprite.Hide(false);
			UIUtils.SetColor(this.m_fadeSprite, new Color(0f, 0f, 0f, 0f));
			break;
		case LanguageSelectScreen.State.ScaleUp:
			// The original width is captured only once, so reopening the screen does not read back
			// the zero or partial width left by an earlier ScaleUp.
			if (!this.m_bHaveDialogOrigSize)
			{
				this.m_dialogOrigSize.x = this.m_dialogBox.width;
				this.m_dialogOrigSize.y = this.m_dialogBox.height;
				this.m_bHaveDialogOrigSize = true;
			}
			this.m_dialogBox.Hide(false);
			// The box starts at zero width with full height, so it widens horizontally only.
			UIUtils.SetSize(this.m_dialogBox, 0f, this.m_dialogOrigSize.y);
			this.m_timer = this.m_scaleOutTimeMax;
			break;
		case LanguageSelectScreen.State.TextAppear:
			this.m_title.Hide(false);
			// Buttons become active together with the title but only the title fades in; the
			// buttons appear at full opacity.
			this.m_Buttons.SetActiveRecursively(true);
			UIUtils.SetAlpha(this.m_title, 0f);
			this.m_timer = this.m_textFadeTimeMax;
			break;
		case LanguageSelectScreen.State.Idle:
			break;
		default:
			UnityEngine.Debug.LogError("Invalid/unsupported state encountered!");
			break;
		}
	}

	public override void OnUpdate(float uiDT)
	{
		switch (this.m_currState)
		{
		case LanguageSelectScreen.State.Hidden:
			break;
		case LanguageSelectScreen.State.FadeIn:
			// The timer is clamped at zero so the last frame lands exactly on the final value
			// before the state advances.
			this.m_timer = Mathf.Max(this.m_timer - uiDT, 0f);
			{
				// Progress runs from 0 to 1 as the timer counts down; with a 0.25 s fade, 0.1 s
				// elapsed gives 0.4, times 0.6 max alpha gives 0.24.
				float num = 1f - this.m_timer / this.m_fadeTimeMax;
				float sAlpha = num * this.m_fadeMaxAlpha;
				UIUtils.SetAlpha(this.m_fadeSprite, sAlpha);
				if (this.m_timer <= 0f)
				{
					this.SetState(LanguageSelectScreen.State.ScaleUp);
				}
				break;
			}
		case LanguageSelectScreen.State.ScaleUp:
			this.m_timer = Mathf.Max(this.m_timer - uiDT, 0f);
			{
				float num2 = 1f - this.m_timer / this.m_scaleOutTimeMax;
				float width = num2 * this.m_dialogOrigSize.x;
				UIUtils.SetSize(this.m_dialogBox, width, this.m_dialogOrigSize.y);
				if (this.m_timer <= 0f)
				{
					this.SetState(LanguageSelectScreen.State.TextAppear);
				}
				break;
			}
		case LanguageSelectScreen.State.TextAppear:
			this.m_timer = Mathf.Max(this.m_timer - uiDT, 0f);
			{
				float sAlpha2 = 1f - this.m_timer / this.m_textFadeTimeMax;
				UIUtils.SetAlpha(this.m_title, sAlpha2);
				if (this.m_timer <= 0f)
				{
					this.SetState(LanguageSelectScreen.State.Idle);
				}
				break;
			}
		case LanguageSelectScreen.State.Idle:
			break;
		default:
			UnityEngine.Debug.LogError("Invalid/unsupported state encountered!");
			break;
		}
	}

	private void HideAll()
	{
		this.m_fadeSprite.Hide(true);
		this.m_dialogBox.Hide(true);
		this.m_title.Hide(true);
		this.m_Buttons.SetActiveRecursively(false);
	}

	/// <summary>
	/// The screen is popped first, then unlockables are reset and the title screen is loaded.
	/// </summary>
	public void OKButtonPressed()
	{
		Game.Instance().GetUIScreenManager().PopScreen();
		Game.Instance().GetUnlockablesManager().Init();
		Game.Instance().LoadLevel("TitleScreen");
	}

	/// <summary>
	/// Each language button switches the language before closing, so the title screen loads in the
	/// chosen language.
	/// </summary>
	public void DEButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.DE);
		this.OKButtonPressed();
	}

	public void ENButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.EN);
		this.OKButtonPressed();
	}

	public void ESButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.ES);
		this.OKButtonPressed();
	}

	public void FRButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.FR);
		this.OKButtonPressed();
	}

	public void HKButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.ZHT);
		this.OKButtonPressed();
	}

	public void ITButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.IT);
		this.OKButtonPressed();
	}

	public void JAButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.JA);
		this.OKButtonPressed();
	}

	public void KOButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.KO);
		this.OKButtonPressed();
	}

	public void ZHCNButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.ZHS);
		this.OKButtonPressed();
	}

	public void ZHTWButtonPressed()
	{
		// This button and the HK button both select the same code.
		Language.SwitchLanguage(LanguageCode.ZHT);
		this.OKButtonPressed();
	}
}

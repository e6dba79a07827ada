/*
 * Shows a pausing pop-up language picker with an animated entrance, driven by a small state
 * machine. SetState prepares the visuals for each state, and OnUpdate advances the timer and moves
 * through FadeIn, ScaleUp, TextAppear and then Idle. Each step starts when the previous timer
 * reaches zero. Being pushed on starts the sequence, and being popped off hides everything. Each
 * language button switches language and then runs the same exit path as OK.
 */
using UnityEngine;

[AddComponentMenu("UI/Screens/Language Select Screen")]
public class LanguageSelectScreen : UIScreen
{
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
	/// <summary>
	/// The dialog's authored size is captured once, on the first ScaleUp, because the animation
	/// overwrites the width; the flag stops a later show from capturing a shrunken width.
	/// </summary>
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
	/// <summary>
	/// Seconds left in the current animated state, counted down to zero.
	/// </summary>
	private float m_timer;
	private State m_currState;

	private void Start()
	{
		SetState(State.Hidden);
	}

	public override void OnScreenStatusChange(eStatus activeStatus)
	{
		switch (activeStatus)
		{
		case eStatus.IAmBackOnTop:
			break;
		case eStatus.IGotPushedOn:
			SetState(State.FadeIn);
			break;
		case eStatus.IGotPoppedOff:
			SetState(State.Hidden);
			break;
		case eStatus.SomeoneOnTopOfMe:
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

	private void SetState(State destState)
	{
		m_currState = destState;
		switch (m_currState)
		{
		case State.Hidden:
			HideAll();
			break;
		case State.FadeIn:
			m_timer = m_fadeTimeMax;
			m_fadeSprite.Hide(false);
			// Starts fully transparent so the fade in OnUpdate ramps up from zero.
			UIUtils.SetColor(m_fadeSprite, new Color(0f, 0f, 0f, 0f));
			break;
		case State.ScaleUp:
			if (!m_bHaveDialogOrigSize)
			{
				m_dialogOrigSize.x = m_dialogBox.width;
				m_dialogOrigSize.y = m_dialogBox.height;
				m_bHaveDialogOrigSize = true;
			}
			m_dialogBox.Hide(false);
			// Zero width with the original height makes the box grow only horizontally.
			UIUtils.SetSize(m_dialogBox, 0f, m_dialogOrigSize.y);
			m_timer = m_scaleOutTimeMax;
			break;
		case State.TextAppear:
			m_title.Hide(false);
			m_Buttons.SetActiveRecursively(true);
			UIUtils.SetAlpha(m_title, 0f);
			m_timer = m_textFadeTimeMax;
			break;
		case State.Idle:
			break;
		default:
			Debug.LogError("Invalid/unsupported state encountered!");
			break;
		}
	}

	public override void OnUpdate(float uiDT)
	{
		switch (m_currState)
		{
		case State.Hidden:
			break;
		case State.FadeIn:
			// Clamping at zero keeps progress at most 1, so the final frame draws the full value
			// before the state moves on.
			m_timer = Mathf.Max(m_timer - uiDT, 0f);
			{
				// For example, with a fade time of 0.25, after 0.1s the timer is 0.15, progress is
				// 0.4 and alpha is 0.4 × 0.6 = 0.24.
				float progress = 1f - m_timer / m_fadeTimeMax;
				UIUtils.SetAlpha(m_fadeSprite, progress * m_fadeMaxAlpha);
				if (m_timer <= 0f)
				{
					SetState(State.ScaleUp);
				}
				break;
			}
		case State.ScaleUp:
			m_timer = Mathf.Max(m_timer - uiDT, 0f);
			{
				float progress = 1f - m_timer / m_scaleOutTimeMax;
				float width = progress * m_dialogOrigSize.x;
				UIUtils.SetSize(m_dialogBox, width, m_dialogOrigSize.y);
				if (m_timer <= 0f)
				{
					SetState(State.TextAppear);
				}
				break;
			}
		case State.TextAppear:
			m_timer = Mathf.Max(m_timer - uiDT, 0f);
			{
				// The title fades in while the buttons, activated on entry, are already shown.
				UIUtils.SetAlpha(m_title, 1f - m_timer / m_textFadeTimeMax);
				if (m_timer <= 0f)
				{
					SetState(State.Idle);
				}
				break;
			}
		case State.Idle:
			break;
		default:
			Debug.LogError("Invalid/unsupported state encountered!");
			break;
		}
	}

	private void HideAll()
	{
		m_fadeSprite.Hide(true);
		m_dialogBox.Hide(true);
		m_title.Hide(true);
		m_Buttons.SetActiveRecursively(false);
	}

	/// <summary>
	/// Pops this screen first, then initialises unlockables and loads the title level; the language
	/// handlers call this after switching language.
	/// </summary>
	public void OKButtonPressed()
	{
		Game.Instance().GetUIScreenManager().PopScreen();
		Game.Instance().GetUnlockablesManager().Init();
		Game.Instance().LoadLevel("TitleScreen");
	}

	public void DEButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.DE);
		OKButtonPressed();
	}

	public void ENButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.EN);
		OKButtonPressed();
	}

	public void ESButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.ES);
		OKButtonPressed();
	}

	public void FRButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.FR);
		OKButtonPressed();
	}

	/// <summary>
	/// Both this handler and ZHTWButtonPressed select ZHT.
	/// </summary>
	public void HKButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.ZHT);
		OKButtonPressed();
	}

	public void ITButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.IT);
		OKButtonPressed();
	}

	public void JAButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.JA);
		OKButtonPressed();
	}

	public void KOButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.KO);
		OKButtonPressed();
	}

	public void ZHCNButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.ZHS);
		OKButtonPressed();
	}

	public void ZHTWButtonPressed()
	{
		Language.SwitchLanguage(LanguageCode.ZHT);
		OKButtonPressed();
	}
}

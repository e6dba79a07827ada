/*
 * Exercises four UI widgets by driving them with explicit time steps and checking the state, size
 * and colour they reach. The meter and ticker-tape tests call OnUpdate directly with chosen
 * deltas. The dialog and gamepad tests go through the shared game instance, the script runner and
 * the frame host. Each test that builds objects hangs them under one root and destroys that root
 * at the end.
 */
using UnityEngine;
using Xunit;

[Collection("Game")]
public class WidgetTests
{
	public WidgetTests(GameFixture fixture) { }

	[Fact]
	public void MeterFadesInFillsFromStartToTargetColoursAndFadesOut()
	{
		GameObject root = Scenes.Obj("MeterRoot", null);
		UIMeter meter = Scenes.Meter("Meter", root.transform);
		// The asserted widths of 50 and 80 are the halfway point and the end of a linear fill from
		// 20 to 80, and the halfway colour is the even red–green mix.
		meter.SetStats(Color.red, Color.green, UIMeter.ColorBehavior.LerpColorToFull, 0.2f, 0.8f, 1f, 0.5f, 0.5f);
		meter.SetState(UIMeter.State.Hidden);
		meter.SetState(UIMeter.State.FadingIn);
		meter.OnUpdate(0.25f);
		// Half of the 0.5 s fade-in gives half alpha.
		Assert.Equal(0.5f, meter.m_bracketSprite.color.a);
		meter.OnUpdate(0.25f);
		Assert.Equal(UIMeter.State.FillingUp, meter.GetState());
		// This is half of the one-second fill, so both width and colour sit midway.
		meter.OnUpdate(0.5f);
		Assert.Equal(50f, meter.m_meterSprite.width, 3);
		Assert.Equal(Color.Lerp(Color.red, Color.green, 0.5f), meter.m_meterSprite.color);
		meter.OnUpdate(0.5f);
		Assert.Equal(80f, meter.m_meterSprite.width, 3);
		Assert.Equal(UIMeter.State.Idle, meter.GetState());
		meter.SetState(UIMeter.State.FadingOut);
		meter.OnUpdate(0.25f);
		Assert.Equal(0.5f, meter.m_meterSprite.color.a);
		meter.OnUpdate(0.25f);
		// Hidden is asserted after the full 0.5 s fade-out, one half step after alpha read 0.5.
		Assert.True(meter.m_meterSprite.IsHidden() && meter.m_bracketSprite.IsHidden());

		// LightUpAtFull: the start colour below full, the end colour at full.
		meter.SetStats(Color.red, Color.green, UIMeter.ColorBehavior.LightUpAtFull, 0.5f, 1f, 1f, 0f, 0f);
		meter.SetState(UIMeter.State.FadingIn);
		meter.OnUpdate(0.5f);
		Assert.Equal(Color.red, meter.m_meterSprite.color);
		meter.OnUpdate(0.5f);
		Assert.Equal(Color.green, meter.m_meterSprite.color);

		// No fill or fade time, on a meter that never filled over time: straight to the target.
		UIMeter instant = Scenes.Meter("Instant", root.transform);
		instant.SetStats(Color.red, Color.green, UIMeter.ColorBehavior.LerpColorToFull, 0.2f, 0.8f, 0f, 0f, 0f);
		instant.SetState(UIMeter.State.Hidden);
		instant.SetState(UIMeter.State.FadingIn);
		instant.OnUpdate(0.1f);
		Assert.Equal(80f, instant.m_meterSprite.width, 3);
		Assert.Equal(UIMeter.State.Idle, instant.GetState());
		Object.Destroy(root);
	}

	[Fact]
	public void TickerTapeRollsOutBringsButtonsInAPrepStepApartRollsInAndReverses()
	{
		GameObject root = Scenes.Obj("StripRoot", null);
		TickerTapeButtonStrip strip = new TickerTapeButtonStrip();
		strip.m_tapeSprite = Scenes.Sprite("Tape", root.transform);
		strip.m_captionButtons = new CaptionButton[] { Scenes.Caption("B0", root.transform, null, null), Scenes.Caption("B1", root.transform, null, null) };
		CaptionToggleButton toggle = new CaptionToggleButton();
		toggle.m_button = Scenes.Button("Toggle", root.transform, null, null);
		toggle.m_caption = Scenes.Text("ToggleCaption", root.transform);
		strip.m_captionToggles = new CaptionToggleButton[] { toggle };
		// A strip built with new rather than as a scene component, so only the fields set above
		// are wired.
		strip.SetStats(1f, 1f, 0.5f, 1.5f, 0.1f, 0.1f, null, null);

		strip.OnActivate();
		strip.OnUpdate(0.5f);
		// Half of the one-second roll-out gives a tape height of 10 of its final 20.
		Assert.Equal(10f, strip.m_tapeSprite.height, 3);
		strip.OnUpdate(0.5f);
		Assert.Equal(TickerTapeButtonStrip.State.ButtonsAppearing, strip.GetState());
		Assert.False(toggle.m_button.IsHidden());
		string states = "";
		for (int i = 0; i < 6; i++)
		{
			strip.OnUpdate(0.25f);
			// Each row packs the two caption buttons' and the toggle's state numbers, so a single
			// string check covers the whole staggered sequence.
			states += (int)strip.m_captionButtons[0].GetState() + "" + (int)strip.m_captionButtons[1].GetState() + (int)toggle.GetState() + " ";
		}
		// PrepDelay 1, Rising 2, Falling 3, Idle 4: delays of 0, 0.5 and 1 s end at the 1st, 2nd and 4th update.
		Assert.Equal("211 321 431 442 443 444 ", states);
		Assert.Equal(TickerTapeButtonStrip.State.Idle, strip.GetState());

		// Activating an idle strip starts rolling it back in and hides the toggle at once.
		strip.OnActivate();
		Assert.True(toggle.m_button.IsHidden());
		strip.OnUpdate(0f);
		strip.OnUpdate(0.5f);
		// A zero step followed by 0.5 s leaves the tape halfway down, at 10.
		Assert.Equal(10f, strip.m_tapeSprite.height, 3);
		// Activating mid-roll-in reverses the direction, so 0.5 s brings the tape back to its full
		// 20 and the buttons start appearing again.
		strip.OnActivate();
		strip.OnUpdate(0.5f);
		Assert.Equal(TickerTapeButtonStrip.State.ButtonsAppearing, strip.GetState());
		Assert.Equal(20f, strip.m_tapeSprite.height, 3);
		Object.Destroy(root);
	}

	[Fact]
	public void AClosedDialogForgetsEveryDelegate()
	{
		UIScreenManager ui = Game.Instance().GetUIScreenManager();
		int calls = 0;
		ui.m_genericDialogScreen.SetCancelButtonDelegate(delegate(int button) { calls++; });
		ui.PushScreen(ui.m_genericDialogScreen);
		Program.Run("tap DialogCancelButton");
		ui.PushScreen(ui.m_genericDialogScreen);
		Program.Run("tap DialogCancelButton");
		// The delegate is set only before the first push, so a count of one means the first close
		// cleared it.
		Assert.Equal(1, calls);
	}

	/// <summary>
	/// Joins each helper's button control state so focus across all three buttons can be checked in
	/// one string.
	/// </summary>
	static string States(UIButtonGamepadHelper[] helpers)
	{
		return string.Join(" ", System.Array.ConvertAll(helpers, delegate(UIButtonGamepadHelper h) { return h.GetComponent<UIButton>().controlState.ToString(); }));
	}

	[Fact]
	public void GamepadAxesMoveTheFocusPastUnreachableButtonsAndTheButtonTapsTheFocused()
	{
		GameObject root = Scenes.Obj("PadRoot", null);
		UIButtonGamepadGroup group = root.AddComponent<UIButtonGamepadGroup>();
		UIButtonGamepadHelper[] helpers = new UIButtonGamepadHelper[3];
		for (int i = 0; i < 3; i++)
		{
			UIButton button = Scenes.Button("Pad" + i, root.transform, null, "Tapped");
			button.scriptWithMethodToInvoke = button.gameObject.AddComponent<Recorder>();
			helpers[i] = button.gameObject.AddComponent<UIButtonGamepadHelper>();
			helpers[i].buttonGroup = group;
			if (i > 0)
			{
				helpers[i].leftButton = helpers[i - 1];
				helpers[i - 1].rightButton = helpers[i];
			}
		}
		// The middle button is hidden, so the focus has to pass over it.
		helpers[1].GetComponent<UIButton>().Hide(true);
		group.firstWithFocus = new UIButtonGamepadHelper[] { helpers[0] };
		Host.RunFrame(Host.FrameTime);
		Assert.Equal("OVER NORMAL NORMAL", States(helpers));

		Input.SetAxis("Horizontal", 1f);
		Host.RunFrame(Host.FrameTime);
		// The axis is reset so later frames do not keep moving the focus.
		Input.SetAxis("Horizontal", 0f);
		Assert.Equal("NORMAL NORMAL OVER", States(helpers));
		Input.PressButton("Button 0");
		Host.RunFrame(Host.FrameTime);
		// Only the focused button receives the tap.
		Assert.Empty(helpers[0].GetComponent<Recorder>().m_log);
		Assert.Equal(new string[] { "tap" }, helpers[2].GetComponent<Recorder>().m_log);
		Object.Destroy(root);
		// The extra frame gives the destroy of the root a frame in which to take effect.
		Host.RunFrame(Host.FrameTime);
	}
}

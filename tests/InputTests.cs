/*
 * Drives the game's input path one frame at a time through Host. The tests set fake Input axes,
 * buttons, touches, mouse and acceleration, then run a frame. They then read what
 * GameInputListener targets received in each context, which interactable switched, and which
 * system events reached the top UI screen. Every test shares the one game from the "Game"
 * collection, so each puts back the input state, screens and objects it changed. The level tests
 * return to TitleScreen through TestLevels.Leave.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A screen that records the system events it is handed.</summary>
public class EventScreen : UIScreen
{
	/// <summary>
	/// Filled in arrival order with event type names; the pause-then-resume test expects exactly
	/// one entry here.
	/// </summary>
	public List<string> m_events = new List<string>();

	public override bool HandleSystemEvent(SystemEvent evt)
	{
		m_events.Add(evt.GetType().Name);
		return true;
	}
}

[Collection("Game")]
public class InputTests
{
	public InputTests(GameFixture fixture) { }

	/// <summary>
	/// Advances one frame of the standard frame time; each Input change below is seen by the game
	/// only after this call.
	/// </summary>
	static void Frame() { Host.RunFrame(Host.FrameTime); }

	[Fact]
	public void InputReachesTheListenersWithTheirContextAndTheDPadOverridesGamePlay()
	{
		// QuietLevel spawns no player; the Recorder returned is the target of both the Menu and
		// the GamePlay listener built for that level.
		Recorder rec = TestLevels.LoadQuiet();
		Game game = Game.Instance();
		UIScreenManager ui = game.GetUIScreenManager();
		GameScreen.DPad dpad = ui.m_gameScreen.GetDPad();
		Touch touch = new Touch();
		touch.fingerId = 3;
		touch.phase = TouchPhase.Began;
		AccelerationEvent tilt = new AccelerationEvent();
		tilt.acceleration = Vector3.down;
		Input.SetAxis("Horizontal", 1f);
		Input.SetButton("Jump", true);
		Input.PressButton("Inertia");
		Input.SetTouches(touch);
		Input.SetAcceleration(Vector3.left);
		Input.SetAccelerationEvents(tilt);
		Frame();
		GameInputManager.cInputState menu = rec.m_menu;
		Assert.Equal(1f, menu.GetAxis(GameInputManager.eAxisType.Horizontal));
		Assert.True(menu.GetButtonDown(GameInputManager.eButtonType.Jump));
		Assert.Equal(3, menu.GetTouch(0).fingerId);
		Assert.True(menu.GetTouch(0).hasBegan());
		Assert.Equal(Vector3.left, menu.GetAcceleration());
		Assert.Equal(Vector3.down, menu.GetAccelerationEvent(0).acceleration);
		// The game screen isn't pushed yet, so only the Menu listener has been fed and the
		// GamePlay state still reads 0 on the stick axis.
		Assert.Equal(0f, rec.m_play.GetAxis(GameInputManager.eAxisType.Horizontal));

		// In game play the on-screen pad wins over the stick and the Jump button.
		ui.PushScreen(ui.m_gameScreen);
		dpad.m_leftButton.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
		dpad.m_inertiaButton.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
		// A listener made after the level loaded, with no parent; pointing it at its own object
		// gives a second Recorder, and Assert.Same shows both targets get one shared state object.
		GameInputListener late = TestLevels.Listener(null, null, true);
		late.m_gameObject = late.gameObject;
		Recorder lateRec = late.gameObject.AddComponent<Recorder>();
		Frame();
		GameInputManager.cInputState play = rec.m_play;
		// The held left pad gives -1 though the Horizontal axis is still 1, and Jump reads up
		// though the Jump button is still held.
		Assert.Equal(-1f, play.GetAxis(GameInputManager.eAxisType.Horizontal));
		Assert.False(play.GetButton(GameInputManager.eButtonType.Jump));
		Assert.True(play.GetButton(GameInputManager.eButtonType.Inertia));
		// A one-frame press is released the frame after.
		Assert.True(play.GetButtonUp(GameInputManager.eButtonType.Inertia));
		Assert.Same(play, lateRec.m_play);

		// A handler that turns its listener off mid-dispatch: the dispatch goes on, with no error.
		GameInputListener quitter = TestLevels.Listener(null, null, true);
		quitter.m_gameObject = quitter.gameObject;
		// m_offOnInput makes Recorder.OnPlayInput deactivate its own object while the GamePlay
		// dispatch is running.
		quitter.gameObject.AddComponent<Recorder>().m_offOnInput = true;
		Host.LastException = null;
		Frame();
		Assert.False(quitter.gameObject.active);
		Assert.Null(Host.LastException);

		// IsInTiltControlScheme reads m_tiltControlSchemes, so the test swaps in {4}, checks
		// scheme 4 and the saved scheme, then restores the array.
		int[] schemes = ui.m_gameScreen.m_tiltControlSchemes;
		ui.m_gameScreen.m_tiltControlSchemes = new int[] { 4 };
		game.SetCurrentControlScheme(4);
		Assert.True(game.IsInTiltControlScheme());
		game.SetCurrentControlScheme(GameFixture.SavedControlScheme);
		Assert.False(game.IsInTiltControlScheme());
		ui.m_gameScreen.m_tiltControlSchemes = schemes;

		// Resets every input source set above, since later tests run on the same Input state.
		dpad.m_leftButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		dpad.m_inertiaButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		Input.SetAxis("Horizontal", 0f);
		Input.SetButton("Jump", false);
		Input.SetTouches();
		Input.SetAcceleration(Vector3.zero);
		Input.SetAccelerationEvents();
		Object.Destroy(late.gameObject);
		Object.Destroy(quitter.gameObject);
		TestLevels.Leave();
	}

	[Fact]
	public void TouchesAndClicksSwitchTheFirstRegisteredInteractableHit()
	{
		Recorder rec = TestLevels.LoadQuiet();
		// A ray through the screen centre meets both Back and Front; only Back should switch,
		// because it was registered first though it lies farther away.
		Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Touch touch = new Touch();
		touch.position = centre;
		touch.phase = TouchPhase.Began;
		Input.SetTouches(touch);
		Frame();
		// A finger held still stays on the interactable until it lifts.
		touch.phase = TouchPhase.Stationary;
		Input.SetTouches(touch);
		Frame();
		// Only state changes hold a colon; the Began and Stationary frames together log one On,
		// not two.
		Assert.Equal(new string[] { "Back:On" }, rec.m_log.FindAll(delegate(string s) { return s.Contains(":"); }));
		touch.phase = TouchPhase.Ended;
		Input.SetTouches(touch);
		Frame();
		Input.SetTouches();
		Frame();
		// A click released over the collider ends; one that drags off the collider aborts.
		Input.SetMousePosition(centre);
		Input.SetMouseButton(0, true);
		Frame();
		Input.SetMouseButton(0, false);
		Frame();
		Input.SetMouseButton(0, true);
		Frame();
		Input.SetMousePosition(Vector3.zero);
		Frame();
		Input.SetMouseButton(0, false);
		Frame();
		// The dragged click still logs On then Off, but its ending below is an abort rather than
		// an end.
		Assert.Equal(new string[] { "Back:On", "Back:Off", "Back:On", "Back:Off", "Back:On", "Back:Off" }, rec.m_log.FindAll(delegate(string s) { return s.Contains(":"); }));
		Assert.Equal(new string[] { "end", "end", "abort" }, GameObject.Find("Back").GetComponent<EndingInteractable>().m_endings);
		TestLevels.Leave();
	}

	[Fact]
	public void AppPauseReachesTheTopScreen()
	{
		UIScreenManager ui = Game.Instance().GetUIScreenManager();
		EventScreen screen = Scenes.Obj("EventScreen", null).AddComponent<EventScreen>();
		ui.PushScreen(screen);
		// Pause and resume in a row while the EventScreen is on top of the stack.
		Host.SetApplicationPaused(true);
		Host.SetApplicationPaused(false);
		// Popped before being destroyed so the manager's stack no longer holds it.
		ui.PopScreen();
		Object.Destroy(screen.gameObject);
		Assert.Equal(new string[] { "SystemEvent_OnAppPaused" }, screen.m_events);
		Assert.Equal("1.8.157.276372.*", Game.Instance().GetBuildVersion());
	}
}

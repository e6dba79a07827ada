/*
 * Gathers Unity input once per frame into one cInputState per context and hands it to registered
 * listeners. Update picks Menu or GamePlay from the game's mode. UpdateInput then refreshes only
 * that context's state (axes, buttons, mouse as emulated touches, acceleration, touches), and the
 * on-screen dpad may overwrite part of it. SendInputToListeners broadcasts to each listener the
 * state of the context it asked for. Init must run before Register or Update, since it builds the
 * list and the states.
 */
using UnityEngine;
using System.Collections.Generic;


//----------------------------------------------------------------------------
// Allows to abstract user input as much as possible from controller
//----------------------------------------------------------------------------
public class GameInputManager
{
	public enum eInputContext
	{
		Menu,
		GamePlay,
		Max
	}
	
	public enum eAxisType
	{
		Horizontal,
		Vertical,
		Max
	}
	
	/// <summary>
	/// Only values below LastPhysicalButton are polled from Input by name, so only Jump and Inertia
	/// are read; the arrays are sized by Max, so the LastPhysicalButton slot exists but polling
	/// never writes it.
	/// </summary>
	public enum eButtonType
	{
		Jump,
		Inertia,
		LastPhysicalButton,
		Max
	}
	
	public enum eButtonMouse
	{
		Left,
		Right,
		Max
	}
	
	/// <summary>
	/// Copy of one Unity touch, or a touch built from a mouse button; the fields are internal so
	/// the manager can fill them in after calling the default constructor.
	/// </summary>
	public class cTouch
	{
		internal cTouch(Touch t)
		{
			m_fingerId = t.fingerId;
			m_position = t.position;
			m_deltaPos = t.deltaPosition;
			m_deltaTime = t.deltaTime;
			m_tapCount = t.tapCount;
			m_phase = t.phase;
		}
		
		internal cTouch()
		{
			m_fingerId = 0;
			m_position = new Vector2(0.0f, 0.0f);
			m_deltaPos = new Vector2(0.0f, 0.0f);
			m_deltaTime = 0.0f;
			m_tapCount = 0;
			m_phase = TouchPhase.Stationary;
		}
		
		public int fingerId
		{
			get {return m_fingerId;}
		}
		
		public Vector2 position
		{
			get {return m_position;}
		}
		
		public Vector2 deltaPosition
		{
			get {return m_deltaPos;}
		}
		
		public float deltaTime
		{
			get {return m_deltaTime;}
		}
		
		public int tapCount
		{
			get {return m_tapCount;}
		}
		
		public TouchPhase phase
		{
			get      {return m_phase;}
		}
		
		public bool hasBegan()
		{
			return m_phase == TouchPhase.Began;
		}
				
		public bool hasEnded()
		{
			return (m_phase == TouchPhase.Ended || m_phase == TouchPhase.Canceled); 
		}
		
		internal int m_fingerId;
		internal Vector2 m_position;
		internal Vector2 m_deltaPos;
		internal float m_deltaTime;
		internal int m_tapCount;
		internal TouchPhase m_phase;

	}
	
	public class cInputState
	{
		internal float[] m_axis = new float[(int)eAxisType.Max];
		internal float[] m_axisRaw = new float[(int)eAxisType.Max];
		
		internal bool[] m_button = new bool[(int)eButtonType.Max];
		internal bool[] m_buttonDown = new bool[(int)eButtonType.Max];
		internal bool[] m_buttonUp = new bool[(int)eButtonType.Max];
		
		/// <summary>
		/// Number of valid emulated mouse touches at the front of m_mouseTouchEmulation; it is
		/// reset each frame only while mouse support is on.
		/// </summary>
		internal int m_mouseTouchEmulationCount;
		internal cTouch[] m_mouseTouchEmulation = new cTouch[(int)eButtonMouse.Max];
		
		/// <summary>
		/// Both stay null until an update with acceleration or touch support has filled them;
		/// GetAccelerationEventCount needs m_accelerationEvents filled, so call it only after such
		/// an update.
		/// </summary>
		internal AccelerationEvent[] m_accelerationEvents;
		internal cTouch[] m_touchEvents;

		internal Vector3 m_mousePos = new Vector3();
		internal bool[] m_mouse = new bool[(int)eButtonMouse.Max];
		internal bool[] m_mouseDown = new bool[(int)eButtonMouse.Max];
		internal bool[] m_mouseUp = new bool[(int)eButtonMouse.Max];

		internal Vector3 m_acceleration = new Vector3();
		
		internal bool m_multiTouchEnabled;
		
		public float GetAxis(eAxisType axis)
		{
			return m_axis[(int)axis];
		}
		
		public float GetAxisRaw(eAxisType axis)
		{
			return m_axisRaw[(int)axis];
		}

		public bool GetButton(eButtonType button)
		{ 
			return m_button[(int)button];
		}
		
		public bool GetButtonDown(eButtonType button)
		{ 
			return m_buttonDown[(int)button];
		}
		
		public bool GetButtonUp(eButtonType button)
		{ 
			return m_buttonUp[(int)button];
		}
		
		
		public Vector3 GetMousePosition()
		{
			return m_mousePos;
		}	
		
		public bool GetMouseButton(eButtonMouse button)
		{
			return m_mouse[(int)button];
		}
		
		public bool GetMouseButtonDown(eButtonMouse button)
		{
			return m_mouseDown[(int)button];
		}
		
		public bool GetMouseButtonUp(eButtonMouse button)
		{
			return m_mouseUp[(int)button];
		}
		
		public AccelerationEvent GetAccelerationEvent(int index)
		{
			return m_accelerationEvents[index];
		}
		
		public Vector3 GetAcceleration()
		{
			return m_acceleration;
		}
		
		public int GetAccelerationEventCount()
		{
			return m_accelerationEvents.Length;
		}
		
		/// <summary>
		/// Emulated mouse touches plus real touches, with a missing touch array counted as zero;
		/// one held mouse button and two fingers give 3.
		/// </summary>
		public int GetTouchCount()
		{
			int count = 0;
			
			if(m_touchEvents != null)
				count += m_touchEvents.Length;
			
			count += m_mouseTouchEmulationCount;
			
			return count;
		}
		
		/// <summary>
		/// Emulated mouse touches take the first indices and real touches follow; with one emulated
		/// touch, index 2 returns m_touchEvents[1] and index 3 of 3 returns null.
		/// </summary>
		public cTouch GetTouch(int index)
		{
			if(index >= GetTouchCount())
				return null;
			
			if(index < m_mouseTouchEmulationCount)
				return m_mouseTouchEmulation[index];
			else
				return m_touchEvents[index - m_mouseTouchEmulationCount];
		}
		
		public bool GetMultiTouchEnabled()
		{
			return m_multiTouchEnabled;
		}
		
	}
	
	/// <summary>
	/// Entries must follow eAxisType order and match axis names configured in Unity's Input
	/// Manager, since UpdateInput indexes them by the enum value.
	/// </summary>
	private string[] eAxisNameLookup = new string[(int)eAxisType.Max] {
		"Horizontal", "Vertical"
	};
	
	private string[] eButtonNameLookup = new string[(int)eButtonType.LastPhysicalButton] {
		"Jump", "Inertia"
	};
	
	private bool m_supportMouse;
	private bool m_supportJoystick = true;
	private bool m_supportAcceleration;
	private bool m_supportTouch = true;
	private bool m_gamepadEnabled;

	private AndroidJavaObject m_currentConfig;
	
	private eInputContext m_inputContext;
	private cInputState[] m_inputState;

	private List<GameInputListener> m_inputListeners;

	public bool GamepadEnabled()
	{
		return m_gamepadEnabled;
	}
	
	public void Init()
	{
		// Mouse input, and so mouse touch emulation, is read only when running in the editor.
		m_supportMouse = Application.isEditor;
		m_supportJoystick = true;
		m_supportTouch = true;
		m_supportAcceleration = true;
		
		m_inputState = new cInputState[(int)eInputContext.Max];
		for(int i = 0; i < ((int)eInputContext.Max); i++)
		{
			m_inputState[i] = new cInputState();
		}
		
		if (m_inputListeners == null)
		{
			m_inputListeners = new List<GameInputListener>();
		}

		using (new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
		}
	}
	
	/// <summary>
	/// Clears listeners first; Init then keeps the emptied list, because it only creates a new one
	/// when the list is null.
	/// </summary>
	public void Reset()
	{
		m_inputListeners.Clear();
		Init ();
	}

	public void OnLevelStartPre()
	{
		Reset();
	}

	/// <summary>
	/// Unity's bool conversion rejects null or destroyed listeners; a listener already present is
	/// not added twice, and true is returned only when it is added.
	/// </summary>
	public bool Register(GameInputListener listener)
	{ 
		if(listener)
		{
			GameInputListener foundListener = m_inputListeners.Find(delegate(GameInputListener findListener)
			                                      {
				return findListener == listener;
			});
			
			if(foundListener == null)
			{
				m_inputListeners.Add(listener);
				return true;
			}
		}
		
		return false;
	}

	public bool UnRegister(GameInputListener listener)
	{
		return m_inputListeners.Remove(listener);
	}

	private void SetInputContext()
	{
		eInputContext context = eInputContext.Menu;
		if(Game.Instance().IsInGameMode())
		{
			context = eInputContext.GamePlay;
		}

		m_inputContext = context;
	}
	
	/// <summary>
	/// Order matters: the context must be set before UpdateInput writes into that context's state,
	/// and broadcasting comes last so listeners see this frame's input.
	/// </summary>
	public void Update()
	{
		SetInputContext();

		UpdateInput();
		SendInputToListeners();
	}

	private void UpdateInput()
	{
		// Only the active context's state is refreshed; the other keeps whatever it held when it
		// was last active.
		cInputState newInputState = m_inputState[(int)m_inputContext];
		
		if(m_supportJoystick)
		{
			for(int i = 0; i < ((int)eAxisType.Max); i++)
			{
				newInputState.m_axis[i] = Input.GetAxis(eAxisNameLookup[i]);
				newInputState.m_axisRaw[i] = Input.GetAxisRaw(eAxisNameLookup[i]);
			}
			
			for(int i = 0; i < ((int)eButtonType.LastPhysicalButton); i++)
			{
				newInputState.m_button[i] = Input.GetButton(eButtonNameLookup[i]);
				newInputState.m_buttonDown[i] = Input.GetButtonDown(eButtonNameLookup[i]);
				newInputState.m_buttonUp[i] = Input.GetButtonUp(eButtonNameLookup[i]);
			}
		}
		
		if(m_supportMouse)
		{
			newInputState.m_mouseTouchEmulationCount = 0;
			newInputState.m_mousePos = Input.mousePosition;
			
			for(int i = 0; i < ((int)eButtonMouse.Max); i++)
			{
				newInputState.m_mouse[i] = Input.GetMouseButton(i);
				newInputState.m_mouseDown[i] = Input.GetMouseButtonDown(i);
				newInputState.m_mouseUp[i] = Input.GetMouseButtonUp(i);
				
				TouchPhase phase = TouchPhase.Stationary;
				
				// Up is tested before Down, so a press and release in the same frame yields Ended;
				// a button neither pressed nor held stays Stationary and makes no touch.
				if(Input.GetMouseButtonUp(i))
					phase = TouchPhase.Ended;
				else if(Input.GetMouseButtonDown(i))
					phase = TouchPhase.Began;
				else if(Input.GetMouseButton(i))
					phase = TouchPhase.Moved;
				
				if(phase != TouchPhase.Stationary)
				{
					cTouch mouseTouch = new cTouch();
					mouseTouch.m_fingerId = -i;
					mouseTouch.m_phase = phase;
					mouseTouch.m_position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
					
					// Post-increment packs emulated touches at the front: if only the right button
					// is held, its touch goes in slot 0 and the count becomes 1.
					newInputState.m_mouseTouchEmulation[newInputState.m_mouseTouchEmulationCount++] = mouseTouch;
				}
				else 
				{
					newInputState.m_mouseTouchEmulation[i] = null;
				}
			}
		}
		
		if(m_supportAcceleration)
		{
			newInputState.m_accelerationEvents = Input.accelerationEvents;
			newInputState.m_acceleration = Input.acceleration;
		}
		
		if(m_supportTouch)
		{
			newInputState.m_multiTouchEnabled = Input.multiTouchEnabled;
			
			newInputState.m_touchEvents = new cTouch[Input.touchCount];
			for(int i = 0; i < Input.touchCount; i++)
			{
				newInputState.m_touchEvents[i] = new cTouch(Input.GetTouch(i));
			}
		}
		
		// allow virtual dpad to override
		if(newInputState.GetTouchCount()>0)
		{
			// Emulated mouse touches count here too; in game mode the dpad then replaces the
			// horizontal axis and the held state of Jump and Inertia, but not the vertical axis or
			// the down and up flags.
			UpdateVirtualControls();
		}

		// gamepad context handling
		bool oldGamepadEnabled = m_gamepadEnabled;
		// The screen controls are toggled only when the gamepad state changes during game mode;
		// CheckGamepad returns false, so the flag stays false.
		m_gamepadEnabled = CheckGamepad();
		if(m_gamepadEnabled != oldGamepadEnabled && Game.Instance().IsInGameMode())
		{
			GameScreen gameScreen = Game.Instance().GetUIScreenManager().m_gameScreen;
			if(gameScreen)
			{
				gameScreen.SetControlsVisible(!m_gamepadEnabled);
			}
		}
	}

	private void UpdateVirtualControls()
	{
		cInputState inputState = m_inputState[(int)m_inputContext];
		
		if(Game.Instance().IsInGameMode() && m_supportTouch)
		{
			GameScreen gameScreen = Game.Instance().GetUIScreenManager().m_gameScreen;
			GameScreen.DPad dpad = gameScreen.GetDPad();
			
			inputState.m_axis[(int)eAxisType.Horizontal] = dpad.GetDirection().x;
			inputState.m_axisRaw[(int)eAxisType.Horizontal] = dpad.GetDirection().x;
			inputState.m_button[(int)eButtonType.Jump] = dpad.IsJumpPressed();
			inputState.m_button[(int)eButtonType.Inertia] = dpad.IsInertiaPressed();
		}
	}
	
	private void SendInputToListeners()
	{
		// proccess the game object messages; a copy, since a handler may unregister a listener
		foreach (GameInputListener listener in m_inputListeners.ToArray())
		{
			// Each listener receives the state of its own context; DontRequireReceiver keeps Unity
			// from raising an error when no object under m_gameObject has m_function.
			listener.m_gameObject.BroadcastMessage(listener.m_function, m_inputState[(int)listener.m_context], 
				SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private bool CheckGamepad()
	{
		return false;
	}
}

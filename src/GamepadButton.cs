/// <summary>
/// The gamepad buttons a UIButtonGamepadHelper can answer to; MAX is not a button.
/// </summary>
public enum GamepadButton
{
	Button0,
	Button1,
	Button2,
	Button3,
	MAX
}

/// <summary>
/// Where a gamepad button's icon sits on its UI button.
/// </summary>
public enum GamepadContextOffset
{
	Center,
	LowerLeft,
	UpperLeft,
	LowerRight,
	UpperRight,
	CenterLeft,
	CenterRight
}

/*
 * Moves gamepad focus among UIButtonGamepadHelper buttons using the Horizontal and Vertical axes.
 * focusButtons holds one focused button per gamepadButton slot, and Start focuses the
 * firstWithFocus buttons. Past a 0.5 axis threshold and the cooldown, Update takes one direction
 * per frame in the order right, left, down, up. Each move asks every focused button for its
 * neighbor and then waits 0.25 seconds.
 */
using UnityEngine;

public class UIButtonGamepadGroup : MonoBehaviour
{
	private UIButtonGamepadHelper primeButton;
	private UIButtonGamepadHelper[] focusButtons = new UIButtonGamepadHelper[8];
	private float cooldownTime = 0;
		
    
        
    public UIButtonGamepadHelper[] firstWithFocus = new UIButtonGamepadHelper[0];
	
	public bool canProcessInput {
			// primeButton is the last button given focus; with none, the group only needs its
			// object to be active.
			get { return (primeButton == null || primeButton.canProcessInput) && gameObject.active; }
	}
	
	void Start() {
            foreach (UIButtonGamepadHelper button in firstWithFocus)
		    {
		          SetFocus(button);
            }
	}
	
	void Update() {
		// Example: a move at Time.time 10.0 sets cooldownTime to 10.25, and no further move
		// happens before then.
		if (canProcessInput && cooldownTime <= Time.time)
		{
			if (Input.GetAxis("Horizontal") > 0.5f)
			{
				MoveRight();
			} else if (Input.GetAxis("Horizontal") < -0.5f)
			{
				MoveLeft();
			} else if (Input.GetAxis("Vertical") < -0.5f)
			{
				MoveDown();
			} else if (Input.GetAxis("Vertical") > 0.5f)
			{
				MoveUp();
			}
		}
	}
	
	private void MoveRight() 
	{
		foreach (UIButtonGamepadHelper button in focusButtons)
		{
			if (button != null)
			{
				// SetFocus ignores null, so a button that returns no neighbor keeps its focus.
				SetFocus(button.MoveRight()); 
			}
		}
		
		cooldownTime = Time.time + 0.25f;
	}
	
	private void MoveLeft()
	{
		foreach (UIButtonGamepadHelper button in focusButtons)
		{
			if (button != null)
			{
				SetFocus(button.MoveLeft()); 
			}
		}
		
		cooldownTime = Time.time + 0.25f;
	}
	
	private void MoveUp() 
	{
		foreach (UIButtonGamepadHelper button in focusButtons)
		{
			if (button != null)
			{
				SetFocus(button.MoveUp()); 
			}
		}
		
		cooldownTime = Time.time + 0.25f;
	}
	
	private void MoveDown() 
	{
		foreach (UIButtonGamepadHelper button in focusButtons)
		{
			if (button != null)
			{
				SetFocus(button.MoveDown()); 
			}
		}
		
		cooldownTime = Time.time + 0.25f;
	}
	
	
	public void SetFocus(UIButtonGamepadHelper button)
	{
		if (button == null)
			return;
		
		// The slot index comes from gamepadButton and must be 0 to 7; refocusing the same button
		// does nothing, while a new one first takes focus away from the old one.
		if (focusButtons[(int)button.gamepadButton] != button)
		{
			// remove the old button for the specified app
			if (focusButtons[(int)button.gamepadButton] != null)
				focusButtons[(int)button.gamepadButton].SetFocus(false);
						
			// add the focus to the new one
			focusButtons[(int)button.gamepadButton] = button;
			if (focusButtons[(int)button.gamepadButton] != null)
			{
				primeButton = focusButtons[(int)button.gamepadButton];
				focusButtons[(int)button.gamepadButton].SetFocus(true); 
			}
		}
	}
}

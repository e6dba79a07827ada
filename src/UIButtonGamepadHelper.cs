/*
 * Adds gamepad control to a UI button on the same object. Buttons form a navigation grid through
 * their up, down, left and right links. MoveRight and its siblings walk a link chain to the next
 * button that can be navigated to, and focus is set through SetFocus or a button group. A focused
 * button that can take input is highlighted, shows a context icon when one can be made, and turns
 * a press of its configured input into a synthesized tap on the button. Focus can be set at Start
 * and is given up on destroy, either directly or through the group.
 */
using UnityEngine;

public class UIButtonGamepadHelper : MonoBehaviour
{
    public bool startsWithFocus = false;
    /// <summary>
    /// Lets navigation land on this button even when it is hidden or inactive and cannot take
    /// presses.
    /// </summary>
    public bool canAlwaysNavigate = false;
    /// <summary>
    /// Start maps this to an Input Manager button name, treating MAX as Button0.
    /// </summary>
    public GamepadButton gamepadButton = GamepadButton.Button0;
    public UIButtonGamepadHelper upButton;
    public UIButtonGamepadHelper downButton;
    public UIButtonGamepadHelper leftButton;
    public UIButtonGamepadHelper rightButton;
    /// <summary>
    /// When set, gaining focus at Start and giving it up on destroy go through the group instead of
    /// SetFocus.
    /// </summary>
    public UIButtonGamepadGroup buttonGroup;
    
    /// <summary>
    /// Multiplies the context icon's sprite size; 1 leaves the size unchanged.
    /// </summary>
    public float iconScale = 1;
    public GamepadContextOffset contextPosition = GamepadContextOffset.LowerRight;

    private bool errored;    
    private UIButton linkedButton;
    private MeshRenderer linkedMeshRenderer;
    /// <summary>
    /// Only used until Start replaces it with the result of GetInputName.
    /// </summary>
    private string inputName = "Fire1";

    private bool hasFocus = false;
    /// <summary>
    /// The context icon instance. It is parented under this button and shown or hidden with focus.
    /// </summary>
    private GameObject contextButton = null;

    public bool canProcessInput
    {
        get
        {
            // True only when any MeshRenderer is enabled, the GameObject's active flag is set, and
            // any linked UIButton is not hidden. A missing renderer or button does not block
            // input.
            if (linkedMeshRenderer == null || linkedMeshRenderer.enabled)
            {
                if (gameObject.active)
                {
                    if (linkedButton == null || !linkedButton.IsHidden() )
                    {
                        return true;
                    }
                }
            }         
            return false;
        }
    }
    public bool canNavigate
    {
        get
        {
            if (canAlwaysNavigate || canProcessInput)
            {
                return true;
            }
            return false;
        }
    }

	// Use this for initialization
	void Awake() {
        // Looked up once here, so components added later are not picked up.
        linkedButton = GetComponent<UIButton>();
        linkedMeshRenderer = GetComponent<MeshRenderer>();
	}
	
    void Start()
    {
        // Example: a button left at MAX ends up reading the "Button 0" input.
        if ( gamepadButton == GamepadButton.MAX)
        {
            gamepadButton = GamepadButton.Button0;
        }

        inputName = GetInputName(gamepadButton);

        // With a group, focus is asked for through buttonGroup.SetFocus(this) rather than set
        // directly.
        if (startsWithFocus)
        {
            if (null == buttonGroup)
            {
                this.SetFocus(true);
            }
            else
            {
                buttonGroup.SetFocus(this);
            }
        }
    }

    void OnDestroy()
    {
        // Only a focused button gives up focus here; with a group, the group is told that no
        // button is focused.
        if (hasFocus)
        {
            if (null == buttonGroup)
            {
                this.SetFocus(false);
            }
            else
            {
                buttonGroup.SetFocus(null);
            }
        }
    }

	// Update is called once per frame
	void Update () {
        // errored only records that no icon could be made; the press is still handled without it.
        if (null == linkedButton)
        {
            // Without a UIButton on this object nothing is done, since presses are forwarded to
            // it.
            return;
        }        

        if ( hasFocus )
        {
            // Icon creation is tried again on each frame that the button is focused and has no
            // icon.
            if ( null == contextButton && canProcessInput )
            {
                contextButton = CreateContextButton();
            }
        }
        if (canProcessInput && hasFocus )
        {
            // Edge-triggered: one TAP is sent per press, on the frame the input goes down, and
            // holding it does not repeat.
            if (Input.GetButtonDown(inputName))
            {
                // Only evt is set; every other field of POINTER_INFO keeps its default.
                POINTER_INFO info = new POINTER_INFO();
                info.evt = POINTER_INFO.INPUT_EVENT.TAP;
                linkedButton.OnInput( ref info );
            }

            if ( null != contextButton && !contextButton.gameObject.active )
            {
                contextButton.gameObject.SetActiveRecursively(true);
            }
        }
        else
        {
            // When the button is unfocused or cannot take input, the icon is hidden but kept for
            // later use.
            if (null != contextButton && contextButton.gameObject.active)
            {
                contextButton.gameObject.SetActiveRecursively(false);
            }
        }
	}

    /// <summary>
    /// Needs a UIButton on this object, since both branches set its control state. Acts only on a
    /// real change: OVER when gaining focus, NORMAL when losing it, and the icon's active state
    /// follows.
    /// </summary>
    public void SetFocus( bool bFocus )
    {
        if (hasFocus != bFocus)
        {
            if ( bFocus )
            {
                linkedButton.SetControlState(UIButton.CONTROL_STATE.OVER);
                if (null == contextButton)
                {
                    contextButton = CreateContextButton();
                }
            }
            else
            {
                linkedButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }

            if( null != contextButton )
            {
                contextButton.SetActiveRecursively( bFocus );
            }
            hasFocus = bFocus;
        }
    }

    /// <summary>
    /// Walks rightButton links past buttons that cannot navigate and returns the first that can. It
    /// returns this button when the chain ends first. Example: with A to B (hidden) to C, B fails
    /// and C passes, so C is returned.
    /// </summary>
    public UIButtonGamepadHelper MoveRight()
    {
        int colIter = 0;
        UIButtonGamepadHelper iter = rightButton;
        while (null != iter)
        {
            // The counter stops the walk at the 21st button, so a loop of buttons that cannot
            // navigate still ends. If that last button cannot navigate, this button is returned.
            if (iter.canNavigate || colIter == 20 )
            {
                break;
            }
            iter = iter.rightButton;
            colIter++;
        }
        return null != iter && iter.canNavigate ? iter : this;
    }

    /// <summary>
    /// The same walk as MoveRight, following leftButton links.
    /// </summary>
    public UIButtonGamepadHelper MoveLeft()
    {
        int colIter = 0;
        UIButtonGamepadHelper iter = leftButton;
        while (null != iter )
        {
            if (iter.canNavigate || colIter == 20 )
            {
                break;
            }
            iter = iter.leftButton;
            colIter++;
        }
        return null != iter && iter.canNavigate ? iter : this;
    }

    /// <summary>
    /// The same walk, following upButton links, with the same cap.
    /// </summary>
    public UIButtonGamepadHelper MoveUp()
    {
        int rowIter = 0;

        UIButtonGamepadHelper iter = upButton;
        while (null != iter)
        {
            if (iter.canNavigate || rowIter == 20)
            {
                break;
            }
            iter = iter.upButton;
            rowIter++;
        }
        return null != iter && iter.canNavigate ? iter : this;
    }

    /// <summary>
    /// The same walk, following downButton links.
    /// </summary>
    public UIButtonGamepadHelper MoveDown()
    {
        int rowIter = 0;
        UIButtonGamepadHelper iter = downButton;
        while (null != iter)
        {
            if (iter.canNavigate || rowIter == 20)
            {
                break;
            }
            iter = iter.downButton;
            rowIter++;
        }
        return null != iter && iter.canNavigate ? iter : this;
    }

    /// <summary>
    /// The returned names must exist as buttons in Unity's Input Manager, since Input.GetButtonDown
    /// throws for undefined names. Example: Button2 gives "Button 2"; any other value, MAX
    /// included, gives "Fire1".
    /// </summary>
    public static string GetInputName( GamepadButton button )
    {
        switch (button)
        {
            case GamepadButton.Button0: 
                return "Button 0";
            case GamepadButton.Button1:
                return "Button 1";
            case GamepadButton.Button2:
                return "Button 2";
            case GamepadButton.Button3:
                return "Button 3";
        }
        
        // Default to Fire1.
        return "Fire1";
    }

    /// <summary>
    /// Returns the icon parented to this button, or sets errored and returns null when no icon is
    /// made.
    /// </summary>
    public GameObject CreateContextButton()
    {          
        GameObject iconPrefab = null;
        if (null != iconPrefab)
        {
            GameObject icon = Instantiate( iconPrefab ) as GameObject;
            if (null != icon)
            {
                // The icon is parented before positioning, so the localPosition values below are
                // in the button's space.
                icon.transform.parent = transform;
                if ( null != linkedButton )
                {
                    // The anchor offset moves the origin from the sprite's anchor point to its
                    // center. Example: an UPPER_LEFT anchor on a 200×100 button gives (100, -50);
                    // MIDDLE_CENTER keeps zero.
                    Vector3 anchor = Vector3.zero;
                    switch (linkedButton.Anchor)
                    {   
                        case SpriteRoot.ANCHOR_METHOD.UPPER_LEFT:
                            anchor = new Vector3( linkedButton.width * 0.5f, -linkedButton.height * 0.5f );
                            break;
                        case SpriteRoot.ANCHOR_METHOD.UPPER_CENTER:
                            anchor = new Vector3( 0, -linkedButton.height * 0.5f );
                            break;
                        case SpriteRoot.ANCHOR_METHOD.UPPER_RIGHT:
                            anchor = new Vector3(-linkedButton.width * 0.5f, -linkedButton.height * 0.5f);
                            break;
                        case SpriteRoot.ANCHOR_METHOD.MIDDLE_LEFT:
                            anchor = new Vector3( linkedButton.width * 0.5f, 0 );
                            break;
                        case SpriteRoot.ANCHOR_METHOD.MIDDLE_CENTER:
                            break;
                        case SpriteRoot.ANCHOR_METHOD.MIDDLE_RIGHT:
                            anchor = new Vector3(-linkedButton.width * 0.5f, 0 );
                            break;
                        case SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT:
                            anchor = new Vector3(linkedButton.width * 0.5f, linkedButton.height * 0.5f);
                            break;
                        case SpriteRoot.ANCHOR_METHOD.BOTTOM_CENTER:
                            anchor = new Vector3(0, linkedButton.height * 0.5f );
                            break;
                        case SpriteRoot.ANCHOR_METHOD.BOTTOM_RIGHT:
                            anchor = new Vector3(-linkedButton.width * 0.5f, linkedButton.height * 0.5f );
                            break;
                    }
                    // Moves the icon 0.1 units along -z from the button's plane.
                    anchor.z -= 0.1f;
                    float offsetWidth = 0;
                    SpriteRoot sprite = icon.GetComponent<SpriteRoot>();
                    if (null != sprite)
                    {
                        sprite.SetSize(sprite.width * iconScale, sprite.height * iconScale);
                        // offsetWidth is half the scaled icon width and insets the icon on both
                        // axes, so the corner and side cases keep it inside the button's edge.
                        offsetWidth = sprite.width * 0.5f;
                    }

                    switch (this.contextPosition)
                    {
                        case GamepadContextOffset.Center:
                            icon.transform.localPosition = Vector3.zero + anchor;
                            break;
                        case GamepadContextOffset.LowerLeft:
                            icon.transform.localPosition = new Vector3(
                                -linkedButton.width * 0.5f + offsetWidth, -linkedButton.height * 0.5f + offsetWidth) + anchor;
                            break;
                        case GamepadContextOffset.UpperLeft:
                            icon.transform.localPosition = new Vector3(
                                -linkedButton.width * 0.5f + offsetWidth, linkedButton.height * 0.5f - offsetWidth) + anchor;
                            break;
                        // Example: a center-anchored 200×100 button with an icon 40 wide after
                        // scaling gives (100 - 20, -50 + 20) = (80, -30).
                        case GamepadContextOffset.LowerRight:
                            icon.transform.localPosition = new Vector3(
                                linkedButton.width * 0.5f - offsetWidth, -linkedButton.height * 0.5f + offsetWidth) + anchor;
                            break;
                        case GamepadContextOffset.UpperRight:
                            icon.transform.localPosition = new Vector3(
                                linkedButton.width * 0.5f - offsetWidth, linkedButton.height * 0.5f - offsetWidth) + anchor;
                            break;
                        case GamepadContextOffset.CenterLeft:
                            icon.transform.localPosition = new Vector3(
                                -linkedButton.width * 0.5f + offsetWidth, 0 ) + anchor;
                            break;
                        case GamepadContextOffset.CenterRight:
                            icon.transform.localPosition = new Vector3(
                                linkedButton.width * 0.5f - offsetWidth, 0) + anchor;
                            break;
                    }
                }
                else
                {
                    // With no UIButton, the icon sits at the button's origin.
                    icon.transform.localPosition = Vector3.zero;
                }
                return icon;
            }
        }
        // Reached whenever no icon can be made; the button still takes its gamepad press.
        errored = true;
        return null;
    }

    /// <summary>
    /// Draws scene-view lines for the links: red for up, blue for down, magenta for right, green
    /// for left, and yellow to the group.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        if (null != upButton)
        {
            Gizmos.DrawLine(upButton.transform.position, this.transform.position);
        }

        Gizmos.color = Color.blue;
        if (null != downButton)
        {
            Gizmos.DrawLine(downButton.transform.position, this.transform.position );
        }

        Gizmos.color = Color.magenta;
        if (null != rightButton)
        {
            Gizmos.DrawLine(rightButton.transform.position, this.transform.position);
        }

        Gizmos.color = Color.green;
        if (null != leftButton )
        {
            Gizmos.DrawLine(leftButton.transform.position, this.transform.position);
        }

        Gizmos.color = Color.yellow;
        if ( null != buttonGroup )
        {        
            Gizmos.DrawLine(buttonGroup.transform.position, this.transform.position);
        }
    }
}

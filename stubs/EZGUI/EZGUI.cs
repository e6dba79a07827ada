// Stand-in for the EZ GUI sprite and button library: sprites and texts keep their size, colour and
// visibility (nothing is drawn); a button's TAP calls its handler as the inspector wired it.
using UnityEngine;

/// <summary>
/// Setters only store public fields that getters read back. UIButton.OnInput ignores input while
/// the button is disabled or hidden or its object is inactive. Otherwise it resets the state to
/// NORMAL, calls the wired method by name through Host.Call, and logs an error when that returns
/// false.
/// </summary>
public struct POINTER_INFO
{
	public enum INPUT_EVENT { TAP }

	public INPUT_EVENT evt;
}

public class SpriteRoot : MonoBehaviour
{
	public enum ANCHOR_METHOD { UPPER_LEFT, UPPER_CENTER, UPPER_RIGHT, MIDDLE_LEFT, MIDDLE_CENTER, MIDDLE_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT }

	public float width = 1f;
	public float height = 1f;
	public Color color = Color.white;
	public ANCHOR_METHOD anchor = ANCHOR_METHOD.MIDDLE_CENTER;
	public Camera renderCamera;
	public bool m_hidden;

	public ANCHOR_METHOD Anchor { get { return anchor; } set { anchor = value; } }

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public virtual void Hide(bool tf) { m_hidden = tf; }
	public bool IsHidden() { return m_hidden; }
	public void SetColor(Color c) { color = c; }
	public void SetCamera(Camera c) { renderCamera = c; }
}

public class SimpleSprite : SpriteRoot { }

public class UIButton : SpriteRoot
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE }

	public bool controlIsEnabled = true;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = string.Empty;
	public CONTROL_STATE m_controlState = CONTROL_STATE.NORMAL;

	public CONTROL_STATE controlState { get { return m_controlState; } }

	public void SetControlState(CONTROL_STATE s) { m_controlState = s; }

	/// <summary>A TAP on a shown, enabled button of an active object invokes the wired method.</summary>
	public void OnInput(ref POINTER_INFO ptr)
	{
		if (!controlIsEnabled || IsHidden() || !gameObject.active)
		{
			return;
		}
		m_controlState = CONTROL_STATE.NORMAL;
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke) && !Host.Call(scriptWithMethodToInvoke, methodToInvoke, null))
		{
			Debug.LogError("UIButton " + name + ": no method " + methodToInvoke + " on " + scriptWithMethodToInvoke.GetType().Name);
		}
	}
}

public class SpriteText : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
	public Camera renderCamera;
	public bool m_hidden;

	public string Text { get { return text; } set { text = value; } }

	public void Hide(bool tf) { m_hidden = tf; }
	public bool IsHidden() { return m_hidden; }
	public void SetColor(Color c) { color = c; }
	public void SetCamera(Camera c) { renderCamera = c; }
}

public class EZScreenPlacement : MonoBehaviour
{
	public Camera renderCamera;

	public void SetCamera(Camera c) { renderCamera = c; }
}

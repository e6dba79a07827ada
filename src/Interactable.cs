/*
 * Makes a scene object touchable. While enabled, it registers itself with the game's interactable
 * manager. It receives touch begin, end and abort calls that switch it between Off and On. On each
 * real switch it runs a subclass hook, then sends OnInteractableStateChange, with the old state,
 * new state and sender, to each object in its listener list.
 */
using UnityEngine;
using System;

public class Interactable : MonoBehaviour {
    /// <summary>
    /// Set once application quit begins, so OnDisable during shutdown no longer calls the manager.
    /// </summary>
    bool mQuit;

    public enum eInteractableForm
	{
		 All = 0,
		 Pax = 1,
		 Mole = 2,
		 Cactus = 3,
		 Moth = 4,
		 Kudzu = 5,
		 Jellyfish = 6,
	}
    /// <summary>
    /// The form this object is meant for; it is only read back through GetInteractableForm.
    /// </summary>
    public eInteractableForm m_AvailableForm = eInteractableForm.All;

    public enum eState
    {
        Off,
        On,
    }

    protected eState m_state = eState.Off;
    /// <summary>
    /// These objects receive OnInteractableStateChange on every state switch. Each entry must be
    /// non-null, or the notify loop throws.
    /// </summary>
    public GameObject[] m_stateChangeListeners;

    //when touch is initiated this is where the finger is touching.
    protected Vector2 m_positionStart = new Vector2();

    //where is the touch/mouse now?
    protected Vector2 m_positionEnd = new Vector2();

    private void Register()
    {
        Game.Instance().GetInteractableManager().RegisterInteractable(this);
    }
    private void UnRegister()
    {
        // Nothing is sent to the manager after quit has begun, or outside play mode.
        if (mQuit) return;

        if (Application.isPlaying)
        {
            Game.Instance().GetInteractableManager().UnRegisterInteractable(this);
        }
    }

    void OnEnable()
    {
        // While a level is loading, registration waits for an OnLevelStart message instead of
        // happening here.
        if (!Application.isLoadingLevel)
        {
            Register();
        }
    }

    void OnLevelStart()
    {
        Register();
    }

    void OnDisable()
    {
        UnRegister();
    }
    void OnApplicationQuit()
    {
        mQuit = true;
    }
    /// <summary>
    /// Unity's editor Reset callback clears the quit flag so unregistering works again.
    /// </summary>
    void Reset()
    {
        mQuit = false;
    }

    #region Listeners
    public abstract class iInteractableMessageData
    {

    }

    [System.Serializable]
    public class InteractableStateChange : iInteractableMessageData
    {
        public InteractableStateChange()
        {
        }

        public eState m_oldState;
        public eState m_destState;
        public Interactable m_sender;
    }

    protected void ListenerNotify(string message, iInteractableMessageData messageData)
    {
        foreach (GameObject listener in m_stateChangeListeners)
        {
            // DontRequireReceiver lets listeners that have no OnInteractableStateChange method be
            // skipped silently.
            listener.SendMessage(message, messageData, SendMessageOptions.DontRequireReceiver);
        }
    }
    #endregion

    #region touch
    /// <summary>
    /// Called again on each frame a touch stays on this object. Only the first call while Off
    /// switches it On and records the start point; later calls only move the end point.
    /// </summary>
    public virtual void OnTouch(Vector2 pos)
    {
        if (m_state == eState.Off)
        {
            SetState(eState.On);
            m_positionStart = pos;
        }
        //store off for the end.
        m_positionEnd = pos;
    }
    public virtual void OnTouchAbort()
    {
        //some reason we lost our touch, disable.
        if (m_state == eState.On)
        {
            SetState(eState.Off);
        }
    }
    /// <summary>
    /// The end point is stored before SetState, so an OnNotifyDisabled override can already read
    /// the release position.
    /// </summary>
    public virtual void OnTouchEnd(Vector2 pos)
    {
        //store off for the end.
        m_positionEnd = pos;
        if (m_state == eState.On)
        {
            SetState(eState.Off);
        }
    }
    #endregion

    protected virtual void SetState(eState newState)
    {
        // A request for the current state returns here, so hooks and listeners fire only on real
        // transitions.
        if (newState == m_state) return;
        // The hooks run before m_state is updated, so inside OnNotifyEnabled or OnNotifyDisabled
        // m_state still holds the old value.
        switch (newState)
        {
            case eState.Off:
                {
                    OnNotifyDisabled();
                }
                break;
            case eState.On:
                {
                    OnNotifyEnabled();
                }
                break;
        }
        //store the old state.
        eState oldState = m_state;
        //setup the new one.
        m_state = newState;
        //send a message.
        InteractableStateChange message = new InteractableStateChange();
        message.m_oldState = oldState;
        message.m_destState = newState;
        message.m_sender = this;
        //send off a message
        ListenerNotify("OnInteractableStateChange", message);
    }

    /// <summary>
    /// Empty hooks for subclasses. SetState calls this one on the Off to On switch and
    /// OnNotifyDisabled on the On to Off switch.
    /// </summary>
    public virtual void OnNotifyEnabled()
    {
    }
    public virtual void OnNotifyDisabled()
    {
    }
    public eInteractableForm GetInteractableForm()
    {
        return m_AvailableForm;
    }
}

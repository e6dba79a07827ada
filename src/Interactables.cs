/*
 * Turns mouse and touch input into per-object touch calls using six input slots. Slot 0 is the
 * left mouse button and slots 1 to 5 are the first five screen touches. Each frame, Update
 * rebuilds every slot as Off, Begin or End. applyTouch then compares each slot with the state kept
 * from the previous frame and raycasts from the main camera against the registered interactables.
 * It calls OnTouch, OnTouchEnd or OnTouchAbort on the object that gains, keeps or loses focus.
 * Init must run before Reset or Update, since they use the list and arrays it creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Interactables
{
	#region Touches
	
    /// <summary>
    /// A snapshot of one input slot for one frame; mInteractable is the object that slot currently
    /// holds focus on.
    /// </summary>
    class TouchState
    {
		public enum eTouchState
		{
			Off,
			Begin,
			End,
		}
        public eTouchState    mState;
        public Vector2      mPosition;
        public int          mTouchId;
        public Interactable mInteractable;
        public TouchState()
        {
            Init();
        }
        /// <summary>
        /// A shallow copy: the interactable reference is shared with the original.
        /// </summary>
        public TouchState Clone()
        {
            return (TouchState)this.MemberwiseClone();
        }

        public void Init()
        {
            mState = eTouchState.Off;
            // int.MaxValue marks a slot id that has not been assigned yet; Update overwrites it
            // with the slot index.
            mTouchId = int.MaxValue;
            mInteractable = null;
            mPosition = new Vector2(0, 0);
        }
        public override String ToString()
        {
            // Unity's bool conversion also treats a destroyed object as missing, which prints
            // "<null>".
            if (mInteractable)
            {
                return String.Format("State: {0} Focus: {1} Position: {2}", mState.ToString(), mInteractable, mPosition.ToString());
            }
            return String.Format("State: {0} Focus: {1} Position: {2}", mState.ToString(), "<null>", mPosition.ToString());
        }
    }

    /// <summary>
    /// The states settled last frame. applyTouch reads them for focus and replaces each with a
    /// clone.
    /// </summary>
    TouchState[]            mTouchStates;
    /// <summary>
    /// Scratch states that Update rebuilds every frame. The same objects are reused, so applyTouch
    /// stores clones of them, not these references.
    /// </summary>
    TouchState[]            mNewTouchStates;
    #endregion

	private System.Collections.Generic.List<Interactable>	mInteractables;
    private bool mMouseActive = false;
    /// <summary>
    /// Slot 0 is taken by the mouse, which leaves five slots for touches.
    /// </summary>
    private int kMaxTouches = 6;

    public  void        Init()
    {
		if (mInteractables == null)
		{
			mInteractables = new System.Collections.Generic.List<Interactable>();
		}

        mTouchStates = new TouchState[kMaxTouches];
        mNewTouchStates = new TouchState[kMaxTouches];
        for (int k=0; k < kMaxTouches; ++k)
        {
            mTouchStates[k] = new TouchState();
            mNewTouchStates[k] = new TouchState();
        }

        mMouseActive = false;
    }
    public void     Reset()
    {
        // Clear runs before Init, so Init must already have run once; the list object is kept and
        // only emptied.
        mInteractables.Clear();
        Init();
    }
    public void OnLevelStartPre()
    {
        Reset();
    }

    public bool RegisterInteractable(Interactable interact)
    {
        // Null or destroyed objects, and objects already in the list, are refused. The result is
        // true only when an object is actually added.
        if (interact)
        {
            Interactable found = mInteractables.Find(
                delegate(Interactable findInteract)
                {
                    return findInteract == interact;
                }
            );
            if (found == null)
            {
                mInteractables.Add(interact);
                return true;
            }
        }
        return false;
    }

    public bool UnRegisterInteractable( Interactable interact )
    {
        // Returns false when the object was not registered.
        return mInteractables.Remove(interact);
    }
	
	/// <summary>
	/// Hit-tests the registered objects in registration order and takes the first whose collider
	/// the ray meets within 100 units, not the nearest one. The winner gets OnTouch with the slot
	/// position and is returned; if nothing is hit, the result is null.
	/// </summary>
	private Interactable OnTouch( ref TouchState touch , Ray ray )
	{
        RaycastHit hit = new RaycastHit();
		foreach( Interactable interact in mInteractables )
		{
			GameObject gameObject = interact.gameObject;
			if( null != gameObject )
			{
				Collider collider = gameObject.GetComponent<Collider>();
				if( null != collider )
				{
					if( collider.Raycast( ray, out hit, 100.0f ) )
					{
                        interact.OnTouch(touch.mPosition);
						return interact;
					}				
				}
			}
		}
		return null;
	}
    /// <summary>
    /// Needs touch.mInteractable to be set; callers set focus first. A release still over the
    /// object's collider ends the touch, and a release elsewhere aborts it, so overrides can tell a
    /// finished press from a drag-off. An object with no collider gets neither call.
    /// </summary>
    private void OnTouchEnd(ref TouchState touch, Ray ray)
	{
        RaycastHit hit = new RaycastHit();
		Interactable interact = touch.mInteractable;
		GameObject gameObject = interact.gameObject;
		if( null != gameObject )
		{
			Collider collider = gameObject.GetComponent<Collider>();
			if( null != collider )
			{
                if (collider.Raycast(ray, out hit, 100.0f))
				{
					interact.OnTouchEnd(touch.mPosition);
				}
				else
				{
					OnTouchAbort( ref touch );					
				}
			}
		}
        return;
	}
	
    private void    OnTouchAbort( ref TouchState touch )
    {
        Interactable interact = touch.mInteractable;
        if (interact)
        {
            interact.OnTouchAbort();
        }
    }

	
	public void     Update()
	{
        // Outside play mode no input is read, and the focus states are left as they are.
        if (!Application.isPlaying)
        {
            return;
        }

        int index = 0;
        TouchState newTouchState = mNewTouchStates[index];
        newTouchState.Init();
        newTouchState.mTouchId = index;

        // With no press, no release and no held button, slot 0 stays Off from Init. Its position
        // is only set while the button is held or on release.
        if ( Input.GetMouseButtonDown(0))
        {
            newTouchState.mState = TouchState.eTouchState.Begin;
            mMouseActive = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            newTouchState.mState = TouchState.eTouchState.End;
            newTouchState.mPosition = Input.mousePosition;
            mMouseActive = false;
        }

        // While the button is held, from its Down frame on, the slot is Begin at the mouse position;
        // a release has already cleared mMouseActive, so the slot stays End at the release position.
        if (mMouseActive)
        {
            newTouchState.mState = TouchState.eTouchState.Begin;
            newTouchState.mPosition = Input.mousePosition;
        }
        index++;

        // Touch k goes to slot k+1. Touches beyond the fifth are ignored, and slots without a
        // touch stay Off.
        int touchCount = Input.touchCount;
        int toProcess = kMaxTouches - index;
        for (int k = 0; k < toProcess; ++k)
        {
            newTouchState = mNewTouchStates[index];
            newTouchState.Init();
            newTouchState.mTouchId = index;

            if (k < touchCount)
            {
                //valid touch.
                Touch touch = Input.GetTouch(k);
                newTouchState.mPosition = touch.position;

                // A held finger (moved or stationary) counts as Begin, like a held mouse button,
                // so it keeps hit-testing until it ends.
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    newTouchState.mState = TouchState.eTouchState.Begin;
                }
                // A Canceled phase leaves the slot Off, so applyTouch aborts any focus the slot
                // held instead of ending it.
                if (touch.phase == TouchPhase.Ended)
                {
                    newTouchState.mState = TouchState.eTouchState.End;
                }
            }
            index++;
        }

        // Off slots are applied too, so focus left by a finger that has gone away is released.
        for (int k=0; k < kMaxTouches; ++k)
        {
            applyTouch(k);
        }
    }

    private void setFocus( ref TouchState state, Interactable interact )
    {
        state.mInteractable = interact;
    }

    private void killFocus(ref TouchState state)
    {
        state.mInteractable = null;
    }

    private Interactable hasFocus( ref TouchState state )
    {
        return state.mInteractable;
    }

    private void applyTouch(int index)
    {
        TouchState touchCache = mNewTouchStates[index];

        TouchState currTouch = mTouchStates[index];

        // An Off slot that had focus last frame aborts the old object. This happens when the mouse
        // is not held, or when a finger is gone or canceled.
        if (touchCache.mState == TouchState.eTouchState.Off)
        {
            //if no change but previously an item had focus kill it.
            Interactable interact = hasFocus(ref currTouch);
            if (interact != null)
            {
                // Focus is copied onto the new state first because OnTouchAbort reads the
                // interactable from the state it is given.
                setFocus(ref touchCache, interact );
                //lost focus.
                OnTouchAbort(ref touchCache );
                killFocus(ref touchCache);
            }
        }
        else
        {
            Vector3 vect = new Vector3( touchCache.mPosition.x , touchCache.mPosition.y , 0 );
            // Needs a camera tagged MainCamera; the slot's screen position, with z 0, becomes the
            // ray.
            Ray ray = Camera.main.ScreenPointToRay(vect);
            // End only acts on a slot that already had focus; a release over an object that was
            // never pressed is ignored.
            if (touchCache.mState == TouchState.eTouchState.End)
            {
                //we released switch has focus
                Interactable interact = hasFocus(ref currTouch);
                if (interact != null)
                {
                    setFocus(ref touchCache, interact);
                    OnTouchEnd(ref touchCache, ray);
                    killFocus(ref touchCache);
                }
            }
            else
            {
                //we need to run the raycast.
                Interactable lostInteract = hasFocus(ref currTouch);
                // This runs on every Begin frame, so a held touch keeps calling OnTouch on the
                // object under it and refreshing that object's end position.
                Interactable interactable = OnTouch(ref touchCache, ray);
                bool lostFocus = false;

                if (interactable != null)
                {
                    // Moving onto a different object gives the new one focus; the old one is let go
                    // below, after the new one has had its touch.
                    if (lostInteract != null && lostInteract != interactable)
                    {
                        lostFocus = true;
                    }
                    setFocus(ref touchCache, interactable);
                }
                else
                {
                    // Example: dragging from a button onto empty space gives no hit, so lostFocus
                    // is set. OnTouchEnd then raycasts the old button's collider with the new ray,
                    // misses it, and aborts the button.
                    lostFocus = true;
                }

                if (lostFocus && lostInteract != null)
                {
                    //we lost our focus due to dragging off the trigger.
                    OnTouchEnd(ref currTouch, ray);
                    killFocus(ref currTouch);
                }
            }
        }
        //reset.
        mTouchStates[index] = touchCache.Clone();
    }
}

/*
 * Stores touch bindings and dispatches touches to them. Bindings are TouchMethodHolder entries
 * keyed by a GameObject or a tag; Add and Deduct maintain them, each first purging entries left
 * with neither. ExecuteOnce runs every match at once. ExecuteAsUpdate runs matches and caches
 * their actions in _Updates under an ObjAndTag key, so later frames skip the search until
 * StopUpdate, Clear or Deduct removes the entry. ExecuteIfStartAndEndByThisPosition animates a
 * press and starts a coroutine on GameController that waits for the touch to end, then runs the
 * action only if it ended where it began.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TouchMethodList
{
    /// <summary>
    /// All bindings in insertion order. Duplicates for the same object or tag are allowed, and
    /// ExecuteOnce runs each one.
    /// </summary>
    public List<TouchMethodHolder> _touchMethodHolder = new List<TouchMethodHolder>();

    /// <summary>
    /// <para>Dictionary used for work cheking method in Update()</para>
    /// Key used for <paramref name="GameObject" /> or <paramref name="tag" />.
    ///  If key is not available, similar method 
    /// existing and Executed info from <paramref name="_touchMethodHolder" /> already executed.
    /// If key is available, corect method will be executed here 
    /// <paramref name="_touchMethodHolder" /> will doing nothing.
    /// If it's been a way which calls once - like OnClick in Unity Library - 
    /// calles in Update are not allowed.
    /// </summary>
    private Dictionary<ObjAndTag, Action> _Updates = new Dictionary<ObjAndTag, Action>();

    /// <summary>
    /// Linear scan that returns true if any binding's object equals the argument. Passing null also
    /// matches every binding without an object, which includes every tag binding.
    /// </summary>
    public bool Contains(GameObject gameObject)
    {
        if (_touchMethodHolder.Count > 0)
        {
            for (int i = 0; i < _touchMethodHolder.Count; i++)
            {
                if (_touchMethodHolder[i]._GameObjectTrigger == gameObject)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Same scan by tag using ordinal string equality; a null tag matches every object binding.
    /// </summary>
    public bool Contains(string tag)
    {
        if (_touchMethodHolder.Count > 0)
        {
            for (int i = 0; i < _touchMethodHolder.Count; i++)
            {
                if (_touchMethodHolder[i]._TagTrigger == tag)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Adding a lment to the list  <see cref="_touchMethodHolder">
    /// </summary>
    /// <param name="phasesTouch<"TouchButtonTrigger Enum. <see cref="TouchButtonTrigger">
    /// </param>>
    /// <param name="TagTrigger">
    /// string of tag replacing GameObject 
    /// </param>>
    /// <param name="Method">
    /// use "delegate { }" instead null.
    /// </param>> 
	public void Add(TouchButtonTrigger phasesTouch, string TagTrigger, Action Method,
		bool isNeedAnimatePressing = false)
    {
        // Purging before adding means a binding whose object was destroyed and which has no tag is
        // dropped before the list grows.
        ClearAllNulls();
        Add(new TouchMethodHolder(phasesTouch, TagTrigger, Method, isNeedAnimatePressing));
    }
    /// <summary>
    /// Adding a lment to the list <see cref="_touchMethodHolder">
    /// </summary>
    /// <param name="phasesTouch<"TouchButtonTrigger Enum. <see cref="TouchButtonTrigger">
    /// </param> >
    /// <param name="GameObjectTrigger">
    /// GameObject from Script.
    /// </param>>
    /// <param name="Method">
    /// use "delegate { }" instead null.
    /// </param>> 
	public void Add(TouchButtonTrigger phasesTouch,
		GameObject GameObjectTrigger, Action Method, 
		bool isNeedAnimatePressing = false)
    {
        ClearAllNulls();
        Add(new TouchMethodHolder(phasesTouch, GameObjectTrigger, Method, isNeedAnimatePressing));
    }

    /// <summary>
    /// Appends without checking for an existing binding with the same trigger.
    /// </summary>
    public void Add(TouchMethodHolder touchMethodHolder)
    {
        ClearAllNulls();
        _touchMethodHolder.Add(touchMethodHolder);
    }

    /// <summary>
    /// Removes every binding with this tag, not just the first, by advancing the index only when
    /// nothing is removed. It then drops the cached update under the same tag key. Example:
    /// bindings tagged [A, B, A] with tag A leave [B].
    /// </summary>
    public void Deduct(string TagTrigger)
    {
        ClearAllNulls();
        string textLog = "Try to deduct(tag_trigger): " + TagTrigger + "\n";
        int i = 0;
        while (i < _touchMethodHolder.Count)
        {
            if (_touchMethodHolder[i]._TagTrigger == TagTrigger)
            {
                textLog += "Succes(_touchMethodHolder)\n";
                _touchMethodHolder[i].ToNull();
                _touchMethodHolder.RemoveAt(i);
            }
            else i++;
        }
        var key = new ObjAndTag(TagTrigger);
        if (_Updates.ContainsKey(key))
        {
            textLog += "Succes(_Updates)\n";
            _Updates.Remove(key);
        }
    }
    public void Deduct(GameObject GameObjectTrigger)
    {
        ClearAllNulls();
        // The argument must be non-null, because its name is read before the search.
        string textLog = "Try to deduct(gameObject_trigger): " + GameObjectTrigger.name + "\n";
        int i = 0;
        while (i < _touchMethodHolder.Count)
        {
            if (_touchMethodHolder[i]._GameObjectTrigger == GameObjectTrigger)
            {
                textLog += "Succes(_touchMethodHolder)\n";
                _touchMethodHolder[i].ToNull();
                _touchMethodHolder.RemoveAt(i);
            }
            else i++;
        }
        // A newly built key matches the cached one because ObjAndTag compares by object and tag,
        // not by reference.
        var key = new ObjAndTag(GameObjectTrigger);
        if (_Updates.ContainsKey(key))
        {
            textLog += "Succes(_Updates)\n";
            _Updates.Remove(key);
        }
    }

    /// <summary>
    /// Drops all bindings and cached updates at once, without resetting the removed entries.
    /// </summary>
    public void Clear()
    {
        _touchMethodHolder.Clear();
        _Updates.Clear();
    }

    /// <summary>
    /// Removes bindings whose object and tag are both null. Unity's null comparison also treats a
    /// destroyed object as null, so object bindings whose object was destroyed are removed too. It
    /// then does the same for the cached update keys.
    /// </summary>
    public void ClearAllNulls()
    {
        int i = 0;
        while (i < _touchMethodHolder.Count)
        {
            if (_touchMethodHolder[i]._GameObjectTrigger == null)
            {
                if (_touchMethodHolder[i]._TagTrigger == null)
                {
                    _touchMethodHolder[i].ToNull();
                    _touchMethodHolder.RemoveAt(i);
                    continue;
                }
            }
            i++;
        }

        int j = 0;
        // The keys are copied to a list first, because a Dictionary cannot be modified while its
        // keys are being enumerated.
        List<ObjAndTag> list = new List<ObjAndTag>(_Updates.Keys);
        while (j < list.Count)
        {
            if (list[j].gameObject == null)
            {
                if (list[j].tag == null)
                {
                    _Updates.Remove(list[j]);
                    list.RemoveAt(j);
                    continue;
                }
            }
            j++;
        }
    }

    /// <summary>
    /// Runs every binding whose object matches, in list order, ignoring the trigger phase.
    /// </summary>
    public void ExecuteOnce(GameObject GameObjectTriggered)
    {
        for (int i = 0; i < _touchMethodHolder.Count; i++)
        {
            if (_touchMethodHolder[i]._GameObjectTrigger == GameObjectTriggered)
            {
                _touchMethodHolder[i]._Method();
            }
        }
    }
    public void ExecuteOnce(string TagTriggered)
    {
        for (int i = 0; i < _touchMethodHolder.Count; i++)
        {
            if (_touchMethodHolder[i]._TagTrigger == TagTriggered)
            {
                _touchMethodHolder[i]._Method();
            }
        }
    }

    /// <summary>
    /// The key combines both arguments, so a lookup hits only a cache entry made with the same
    /// object and tag pair.
    /// </summary>
    public void ExecuteAsUpdate(GameObject GameObjectTriggered = null, string tagTriggered = null)
    {
        var tmpObjAndTagValue = new ObjAndTag(GameObjectTriggered, tagTriggered);
        // A cached action runs directly and no binding is searched. The cache entry stays until
        // StopUpdate, Clear, Deduct or ClearAllNulls removes it.
        if (_Updates.ContainsKey(tmpObjAndTagValue))
        {
            _Updates[tmpObjAndTagValue]();
            return;
        }
        // Object path: runs only the first matching binding and caches it under an object-only
        // key. That key equals the lookup key because the tag is null here, so the next call takes
        // the cached path.
        if (tagTriggered == null)
            for (int i = 0; i < _touchMethodHolder.Count; i++)
            {
                if (_touchMethodHolder[i]._GameObjectTrigger == GameObjectTriggered)
                {
                    _touchMethodHolder[i]._Method();
                    _Updates.Add(new ObjAndTag(_touchMethodHolder[i]._GameObjectTrigger), _touchMethodHolder[i]._Method);
                    break;
                }
            }

        // Tag path: runs every matching binding and chains each action onto the cached delegate.
        // Example: two bindings tagged B with actions f and g run f then g, and the cache holds
        // f+g, so later calls run both in that order.
        if (GameObjectTriggered == null)
            for (int i = 0; i < _touchMethodHolder.Count; i++)
            {
                if (_touchMethodHolder[i]._TagTrigger == tagTriggered)
                {
                    _touchMethodHolder[i]._Method();
                    // Adding to null starts the chain with this action; otherwise the action is
                    // appended to the multicast delegate.
                    _Updates[tmpObjAndTagValue] = (_Updates.ContainsKey(tmpObjAndTagValue) ? _Updates[tmpObjAndTagValue] : null) + _touchMethodHolder[i]._Method;
                }
            }
    }
    

    /// <summary>
    /// Use baseController.touchesCount as Update. Don't use in Update.
    /// </summary>
    /// <param name="GameObjectTriggered">Game object trigger.</param>
    public void ExecuteIfStartAndEndByThisPosition(GameObject GameObjectTriggered)
    {

        // Starts as an empty holder, so if nothing matches it keeps the Began phase with pressing
        // off, and neither phase branch below runs. When several bindings match, the last one
        // wins.
        TouchMethodHolder buttonAndMethod = new TouchMethodHolder(); ;
        // Pointer position at the start of the touch, compared later with the position at its end.
        Vector3 mouseStartPos = Input.mousePosition;
        for (int i = 0; i < _touchMethodHolder.Count; i++)
        {
            if (_touchMethodHolder[i]._GameObjectTrigger == GameObjectTriggered)
            {
                buttonAndMethod = _touchMethodHolder[i];
            }
        }

        if(buttonAndMethod != null)
        {
            
            // Shows the press right away; isPresed stops a second press while the first is still
            // held.
            if (buttonAndMethod.isNeedAnimatePressing && !buttonAndMethod.isPresed)
            {
                buttonAndMethod.AnimatePress();
            }
            // Ended: the action runs only if the touch ends within 6 units of where it began on
            // each axis. The release animation plays either way if a press is showing.
            if (buttonAndMethod._phasesTouchTrigger == TouchButtonTrigger.Ended)
            {
                // The waiting runs as a coroutine on GameController, so this method returns at
                // once and the lambda runs in a later frame.
                GameController.instance.StartMyCoroutine
                    (
                        CatchEndClickByMousePos(mouseStartPos, (bool ifEndedOnThisButton) 
						=> 
                        {
                            if (ifEndedOnThisButton)
                            {
                                if(buttonAndMethod.isNeedAnimatePressing&& buttonAndMethod.isPresed)
                                {
                                    buttonAndMethod.AnimateRelease();
                                }
                                buttonAndMethod._Method();
                            }
                            else
                                if (buttonAndMethod.isNeedAnimatePressing&& buttonAndMethod.isPresed)
                                {
                                    buttonAndMethod.AnimateRelease();
                                }
                        })
                    ); 
            }
            // EndedByCollider: the action runs only if a ray through the end point hits this
            // binding's object.
            if (buttonAndMethod._phasesTouchTrigger == TouchButtonTrigger.EndedByCollider)
            {
                if(buttonAndMethod._GameObjectTrigger != null)
                GameController.instance.StartMyCoroutine
                    (
						CatchEndClickByCollider(buttonAndMethod._GameObjectTrigger, (bool ifEndedOnThisButton) 
						=> 
                        {
                            if (ifEndedOnThisButton)
                            {
                                if(buttonAndMethod.isNeedAnimatePressing && buttonAndMethod.isPresed)
                                {
                                    buttonAndMethod.AnimateRelease();
                                }
                                buttonAndMethod._Method();
                            }
                            else
                                if (buttonAndMethod.isNeedAnimatePressing&& buttonAndMethod.isPresed)
                                {
                                    buttonAndMethod.AnimateRelease();
                                }
                        })
                    ); 
            }
        }
    }
    /// <summary>
    /// Use baseController.touchesCount as Update. Don't use in Update.
    /// Execute when touch in Trigger will began and end in Button collider.
    /// </summary>
    /// <param name="TagTriggered">Tag.</param>
    public void ExecuteIfStartAndEndByThisPosition(string TagTriggered)
    {

        // Same flow as the object overload, matching by tag instead; the last binding with the tag
        // wins.
        TouchMethodHolder buttonAndMethod = new TouchMethodHolder(); ;
        Vector3 mouseStartPos = Input.mousePosition;
        for (int i = 0; i < _touchMethodHolder.Count; i++)
        {
            if (_touchMethodHolder[i]._TagTrigger == TagTriggered)
            {
                buttonAndMethod = _touchMethodHolder[i];
            }
        }

        if(buttonAndMethod != null)
        {
            
            if (buttonAndMethod.isNeedAnimatePressing && !buttonAndMethod.isPresed)
            {
                buttonAndMethod.AnimatePress();
            }
            if (buttonAndMethod._phasesTouchTrigger == TouchButtonTrigger.Ended)
            {
                GameController.instance.StartMyCoroutine
                    (
                        CatchEndClickByMousePos(mouseStartPos, (bool ifEndedOnThisButton) 
						=> 
                        {
                            if (ifEndedOnThisButton)
                            {
                                if(buttonAndMethod.isNeedAnimatePressing && buttonAndMethod.isPresed)
                                {
                                    buttonAndMethod.AnimateRelease();
                                }
                                buttonAndMethod._Method();
                            }
                            else
                                if (buttonAndMethod.isNeedAnimatePressing&& buttonAndMethod.isPresed)
                                {
                                    buttonAndMethod.AnimateRelease();
                                }
                        })
                    ); 
            }
            if (buttonAndMethod._phasesTouchTrigger == TouchButtonTrigger.EndedByCollider)
            {
                // Here success means the ray hit any collider carrying the tag, not one particular
                // object.
                if(buttonAndMethod._TagTrigger != null)
                GameController.instance.StartMyCoroutine
                    (
						CatchEndClickByCollider(buttonAndMethod._TagTrigger, (bool ifEndedOnThisButton) 
						=> 
                        {
                            if (ifEndedOnThisButton)
                            {
                                if(buttonAndMethod.isNeedAnimatePressing&& buttonAndMethod.isPresed)
                                {
                                    buttonAndMethod.AnimateRelease();
                                }
                                buttonAndMethod._Method();
                            }
                            else
                                if (buttonAndMethod.isNeedAnimatePressing&& buttonAndMethod.isPresed)
                                {
                                    buttonAndMethod.AnimateRelease();
                                }
                        })
                    ); 
            }
        }
    }


    /// <summary>
    /// Catch Ended screen touch event.
    /// </summary>
    /// <returns>If Ended on same position(+-6) bool ifEnded = true ,else false.</returns>
    /// <param name="StartPos">Start position.</param>
    public System.Collections.IEnumerator CatchEndClickByMousePos(Vector3 StartPos, Action<bool> ifEnded)
    {
        // Polls once per frame until BaseController reports an Ended touch, then reports exactly
        // once and stops.
        while (true)
        {
            if (BaseController.touchEvent(PhasesTouch.Ended))
            {
                // Inclusive box of 6 on each side. From a start of (100, 200), an end at (106,
                // 194) counts, but an end at (107, 200) does not.
                if (Input.mousePosition.x >= StartPos.x - 6f)
                    if (Input.mousePosition.x <= StartPos.x + 6f)
                        if (Input.mousePosition.y >= StartPos.y - 6f)
                            if (Input.mousePosition.y <= StartPos.y + 6f)
                            {
                                ifEnded(true);
                                yield break;
                            };
                ifEnded(false);
                yield break;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Catch collider and Ended screen touch event. If raycast hit the target collider.
    /// </summary>
    /// <returns>If Ended on the target collider bool ifEnded = true ,else false.</returns>
    /// <param name="target">Collider game object.</param>
    public System.Collections.IEnumerator CatchEndClickByCollider(GameObject target, Action<bool> ifEnded)
    {
        while (true)
        {
            if (BaseController.touchEvent(PhasesTouch.Ended))
            {
                // RaycastAll returns every collider on the ray through the main camera, so the
                // target counts even when something else lies in front of it.
                RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].collider.gameObject == target)
                    {
                        ifEnded(true);
                        yield break;
                    }
                }
                ifEnded(false);
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Catch collider and Ended screen touch event. If raycast hit collider with tag == Button tag.
    /// </summary>
    /// <returns>If Ended on a collider with this tag bool ifEnded = true ,else false.</returns>
    /// <param name="tag">Collider tag.</param>
    public System.Collections.IEnumerator CatchEndClickByCollider(string tag, Action<bool> ifEnded)
    {
        while (true)
        {
            if (BaseController.touchEvent(PhasesTouch.Ended))
            {
                RaycastHit[] hits= Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
                for(int i=0; i < hits.Length; i++)
                {
                    // Succeeds on the first hit with this tag, whichever object carries it.
                    if (hits[i].collider.gameObject.tag == tag)
                    {
                        ifEnded (true);
                        yield break;
                    }
                }
                ifEnded (false);
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Emptying the cache makes the next ExecuteAsUpdate search the bindings again and rebuild it.
    /// </summary>
    public void StopUpdate()
    {
        if (_Updates.Count > 0)
        {
            _Updates.Clear();
        }
    }

    /// <summary>
    /// Lists each binding's description with its index, or a fixed text when there are none.
    /// </summary>
    public override string ToString()
    {
        string s = string.Empty;
        if (_touchMethodHolder.Count > 0)
        {
            s += "\t///////////MethodHolder///////////\n"
                + "";
            for (int i = 0; i < _touchMethodHolder.Count; i++)
            {
                s += "" + "numOfElement: " + i + "\n"
                    + "Element:\n " + _touchMethodHolder[i].ToString() + "\n";
            }
        }
        else s += "MethodHolder is empty";
        return s;
    }
}

/// <summary>
/// Key for cached updates and the per-button record kept by ButtonClass. Four of the five
/// constructors set only one of object or tag, and equality ignores the flags.
/// </summary>
public class ObjAndTag
{
    public GameObject gameObject;
    public string tag;


    ///<summary>
    ///<para>Is need to play animation on Start</para>
    ///</summary>
    public bool isNeedHintAtStart = false;

	///<summary>
	///<para>Is need to play animation</para>
	///</summary>
	public bool isNeedAnimatePressing = false;

	/// <summary>
	///<para>Animation</para>
	/// </summary>
	AnimationClip _animOnPressed;
	AnimationClip animOnPressed
	{
		get
		{
			if (_animOnPressed == null)
			{
				_animOnPressed = GameController.instance.animOnButtonPressed;
			}return _animOnPressed;

		}set
		{
			_animOnPressed = value;
		}
	}

	/// <summary>
	///<para>Animation</para>
	/// </summary>
	AnimationClip _animOnRelesed;
	AnimationClip animOnRelesed
	{
		get
		{
			if (_animOnRelesed == null)
			{
				_animOnRelesed = GameController.instance.animOnButtonRelesed;
			}return _animOnRelesed;

		}set
		{
			_animOnRelesed = value;
		}
	}

	public bool isPresed = false;
	/// <summary>
	/// Anumates press.
	/// </summary>
	public void AnimatePress()
	{
		if (isNeedAnimatePressing)
		{
			Animation ani;
			GameObject go = gameObject??GameObject.FindGameObjectWithTag(tag);
			if (go != null)
			{
				ani = go.GetComponent<Animation>();
				if (ani == null)
				{
					ani = go.AddComponent<Animation>();
					ani.AddClip(animOnPressed, animOnPressed.name);
				}else if (ani.GetClip(animOnPressed.name)==null)
				{
					ani.AddClip(animOnPressed, animOnPressed.name);
				}
				if (!ani.IsPlaying(animOnPressed.name))
				{
					ani.Play(animOnPressed.name);
					isPresed = true;
				}
			} 
			else
			{
				Debug.Log ("Something went wronr");
			}
		}
	}
	/// <summary>
	/// Anumates relese.
	/// </summary>
	public void AnimateRelease()
	{
		if (isNeedAnimatePressing)
		{
			Animation ani;
			GameObject go = gameObject??GameObject.FindGameObjectWithTag(tag);
			if (go != null)
			{
				ani = go.GetComponent<Animation>();
				if (ani == null)
				{
					ani = go.AddComponent<Animation>();
					ani.AddClip(animOnRelesed, animOnRelesed.name);
				}else if (ani.GetClip(animOnRelesed.name)==null)
				{
					ani.AddClip(animOnRelesed, animOnRelesed.name);
				}
				// The release here plays only when the clip is not already playing, and only then
				// clears the pressed state.
				if (!ani.IsPlaying(animOnRelesed.name))
				{
					ani.Play(animOnRelesed.name);
					isPresed = false;
				}
			} 
			else
			{
				Debug.Log ("Something went wronr");
			}
		}
	}

	#region constructor

    public ObjAndTag(GameObject gameObject_)
    {
        gameObject = gameObject_;
        tag = null;
    }
    public ObjAndTag(GameObject gameObject_, bool isNeedHintAtStart_, bool isNeedAnimatePressing_=false)
    {
        gameObject = gameObject_;
        tag = null;
        isNeedHintAtStart = isNeedHintAtStart_;
		isNeedAnimatePressing = isNeedAnimatePressing_;
    }
    public ObjAndTag(string tag_)
    {
        gameObject = null;
        tag = tag_;
    }
    public ObjAndTag(string tag_, bool isNeedHintAtStart_, bool isNeedAnimatePressing_=false)
    {
        gameObject = null;
        tag = tag_;
        isNeedHintAtStart = isNeedHintAtStart_;
		isNeedAnimatePressing = isNeedAnimatePressing_;
    }
    public ObjAndTag(GameObject gameObject_, string tag_)
    {
        gameObject = gameObject_;
        tag = tag_;
    }

	#endregion

	/// <summary>
	/// Value equality on object and tag lets a freshly built key find a dictionary entry; the hint
	/// and pressing flags play no part.
	/// </summary>
	public override bool Equals(object obj)
	{
		ObjAndTag other = obj as ObjAndTag;
		return other != null && other.gameObject == gameObject && other.tag == tag;
	}

	public override int GetHashCode()
	{
		// The hash uses the same two fields as Equals, so equal keys land in the same bucket.
		return HashCode.Combine(gameObject, tag);
	}

}

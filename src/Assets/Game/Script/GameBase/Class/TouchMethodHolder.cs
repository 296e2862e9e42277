/*
 * Holds one touch binding: the object or tag that triggers it, the touch phase it waits for, and
 * the action to run. It can also play press and release animations on the trigger object.
 * TouchMethodList creates these bindings through the object and tag constructors. It calls
 * AnimatePress and AnimateRelease around a touch, using isPresed to pair them. Animation clips
 * come lazily from GameController, and the Animation component is added to the target the first
 * time it is needed.
 */
using UnityEngine;
using System;

/// <summary>
/// Holde data for Touching  .
/// </summary>

[Serializable]
public class TouchMethodHolder
{
    ///<summary>
    ///touchTrigger
    ///</summary>
    public TouchButtonTrigger _phasesTouchTrigger;
    ///<summary>
    ///gameObject Trigger
    ///</summary>
    public GameObject _GameObjectTrigger;
    ///<summary>
    ///Tag Trigger
    ///</summary>
    public string _TagTrigger;
    ///<summary>
    ///Method for  Updating
    ///</summary>
    public Action _Method;


	///<summary>
	///<para>Is need to play animation</para>
	///</summary>
	public bool isNeedAnimatePressing = false;

	/// <summary>
	///<para>Animation</para>
	/// </summary>
	AnimationClip _animOnPressed;
	/// <summary>
	/// Falls back to the controller's press clip whenever no clip is set, so assigning null
	/// restores the default on the next read.
	/// </summary>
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
	/// <summary>
	/// True from a press that started its animation until the next release. Callers check it so a
	/// press is not repeated and a release only follows a press.
	/// </summary>
	public bool 
	isPresed = false;
	/// <summary>
	/// Anumates press.
	/// </summary>
	public void AnimatePress()
	{
		if (isNeedAnimatePressing)
		{
			Animation ani;
			// The explicit object wins; otherwise the first active object with the tag is used,
			// looked up again on every call.
			GameObject go = _GameObjectTrigger ?? 
				GameObject.FindGameObjectWithTag (_TagTrigger);
			if (go != null) 
			{
				ani = go.GetComponent<Animation>();
				if (ani == null)
				{
					ani = go.AddComponent<Animation>();
					ani.AddClip(animOnPressed, animOnPressed.name);
				}
				else if (ani.GetClip(animOnPressed.name)==null)
				{
					ani.AddClip(animOnPressed, animOnPressed.name);
				}

				// The press plays only if it is not already playing, so the sound and the pressed
				// state are set once per press.
				if (!ani.IsPlaying(animOnPressed.name))
				{
					ani.Play(animOnPressed.name);
			
					// The press sound plays only when the stored sound state is 1.
					if (DataController.instance.GetSoundState() == 1)
						GameController.instance.PlaySoundOnButtonPressed();
					isPresed = true;

				}
			} 
			else
			{
				Debug.Log ("Something went wrong");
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
			GameObject go = _GameObjectTrigger ?? 
				GameObject.FindGameObjectWithTag (_TagTrigger);
			if (go != null) 
			{
				ani = go.GetComponent<Animation>();
				if (ani == null)
				{
					ani = go.AddComponent<Animation>();
					ani.AddClip(animOnRelesed, animOnRelesed.name);
				}
				else if (ani.GetClip(animOnRelesed.name)==null)
				{
					ani.AddClip(animOnRelesed, animOnRelesed.name);
				}

			
				// Unlike the press, the release plays every time, restarting the clip, and always
				// clears the pressed state.
				ani.Play(animOnRelesed.name);
				if (DataController.instance.GetSoundState() == 1)
					GameController.instance.PlaySoundOnButtonReleased();
				isPresed = false;
			} 
			else
			{
				Debug.Log ("Something went wrong");
			}
		}
	}

    public override string ToString()
    {
        string s = string.Empty;
        s += "phasesTouch: " + _phasesTouchTrigger.ToString() + "\n";
        s += "GameObjectTrigger: " + (_GameObjectTrigger != null ? _GameObjectTrigger.name : "null") + "\n";
        s += "TagTrigger: " + (_TagTrigger != null ? _TagTrigger : "null") + "\n";
        s += "IsFunctionAttached: " + (_Method != null ? "true" : "false") + "\n";
        return s;
    }

    public TouchMethodHolder()
    {
        _phasesTouchTrigger = TouchButtonTrigger.Began;
        _GameObjectTrigger = null;
        _TagTrigger = null;
        _Method=null;
    }
    public TouchMethodHolder(TouchButtonTrigger phasesTouch, GameObject GameObjectTrigger, Action Method, bool isNeedAnimatePressing_ = false)
    {
        _phasesTouchTrigger = phasesTouch;
        _GameObjectTrigger = GameObjectTrigger;
        _TagTrigger = null;
        _Method = Method;
		isNeedAnimatePressing = isNeedAnimatePressing_;
    }
    public TouchMethodHolder(TouchButtonTrigger phasesTouch, string TagTrigger, Action Method, bool isNeedAnimatePressing_ = false)
    {
        _phasesTouchTrigger = phasesTouch;
        _GameObjectTrigger = null;
        _TagTrigger = TagTrigger;
        _Method = Method;
		isNeedAnimatePressing = isNeedAnimatePressing_;
    }
    /// <summary>
    /// Copies the trigger, phase and action, but the pressing flag comes from the parameter, so it
    /// is false unless passed.
    /// </summary>
    public TouchMethodHolder(TouchMethodHolder touchMethodHolder, bool isNeedAnimatePressing_ = false)
    {
        _phasesTouchTrigger = touchMethodHolder._phasesTouchTrigger;
        _GameObjectTrigger = touchMethodHolder._GameObjectTrigger;
        _TagTrigger = touchMethodHolder._TagTrigger;
        _Method = touchMethodHolder._Method;
		isNeedAnimatePressing = isNeedAnimatePressing_;
    }
    /// <summary>
    /// Clears the binding before the list removes it. An entry left with neither object nor tag is
    /// what ClearAllNulls purges.
    /// </summary>
    public void ToNull()
    {
        _phasesTouchTrigger = TouchButtonTrigger.Began;
        _GameObjectTrigger = null;
        _TagTrigger = null;
        if (_Method != null)
        {
            _Method = null;
        }
    }
}

/*
 * Lets a MonoBehaviour register its buttons, by tag or by object, in the shared touch list on
 * BaseController. It remembers each registration in a local list, plays a start hint animation on
 * the buttons that asked for one, and withdraws all of them when destroyed. Button must run before
 * HintButtonsAtStart, which only sees entries recorded so far. OnDestroy removes every touch entry
 * for the recorded objects and tags, including entries that other components may have added under
 * the same key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ButtonClass:MonoBehaviour
{
    /// <summary>
    /// Cached hint clip, filled on first use by GetAnim from the game controller.
    /// </summary>
    private
		AnimationClip ButtonStartHint;
    /// <summary>
    /// Every registered button with its hint flag; read by HintButtonsAtStart and OnDestroy.
    /// </summary>
    List<ObjAndTag> Buttons = new List<ObjAndTag>();
    /// <summary>
    /// The action goes to the shared list, where the trigger decides how a touch must end. The
    /// local entry keeps the tag and the hint flag, but not the pressing flag.
    /// </summary>
    public virtual void Button(string tag, Action Method, bool isNeedToStartHint = false, bool isNeedAnimatePressing = false, TouchButtonTrigger touchButtonTrigger = TouchButtonTrigger.EndedByCollider)
    {
        BaseController._touchMethodList.Add(touchButtonTrigger, tag, Method
			,isNeedAnimatePressing);
        if (isNeedToStartHint)
            Buttons.Add(new ObjAndTag(tag, isNeedToStartHint));
        else Buttons.Add(new ObjAndTag(tag));
    }
    public virtual void Button(GameObject G_objTrigger, Action Method, bool isNeedToStartHint = false, bool isNeedAnimatePressing = false, TouchButtonTrigger touchButtonTrigger = TouchButtonTrigger.EndedByCollider)
    {
        BaseController._touchMethodList.Add(touchButtonTrigger, G_objTrigger, Method
			,isNeedAnimatePressing);
        if (isNeedToStartHint)
            Buttons.Add(new ObjAndTag(G_objTrigger, isNeedToStartHint));
        else Buttons.Add(new ObjAndTag(G_objTrigger));
    }
    AnimationClip GetAnim()
    {
        if (ButtonStartHint == null)
        {
            ButtonStartHint = GameController.instance.ButtonAnimOnStart;
        }
        return ButtonStartHint;
    }
    public virtual void HintButtonsAtStart()
    {
        // The clip is resolved once before the loop, and every flagged button plays the same clip.
        AnimationClip an = GetAnim();
        for (int i = 0; i < Buttons.Count; i++)
        {
            if (Buttons[i].isNeedHintAtStart)
            {
                if (Buttons[i].gameObject != null)
                {
                    Animation ani = Buttons[i].gameObject.GetComponent<Animation>();
                    // A new Animation component has no clips, so the clip check below misses and
                    // the clip is added and played. An existing component gets the clip added
                    // first, so the check finds it and it plays only if it is not already running.
                    if (ani == null)
                    {
                        ani = Buttons[i].gameObject.AddComponent<Animation>();
                    }
					else 
					{
						ani.AddClip (an, an.name);
					}
                    AnimationClip clip = ani.GetClip(an.name);
                    if (clip != null)
                    {
                        if (!ani.IsPlaying(an.name))
                        {
                            ani.Play(an.name);
                        }
                    }
                    else
                    {
                        ani.AddClip(an, an.name);
                        ani.Play(an.name);
                    }
                }
                else
                {
                    // Tag entries are resolved on each call, so the hint goes to whichever object
                    // with that tag Unity finds, if one is present.
                    GameObject go = GameObject.FindGameObjectWithTag(Buttons[i].tag);
                    if (go != null)
                    {
                        Animation ani = go.GetComponent<Animation>();
                        if (ani == null)
                        {
                            ani = go.AddComponent<Animation>();
                        }
						else 
						{
							ani.AddClip (an, an.name);
						}
                        AnimationClip clip = ani.GetClip(an.name);
                        if (clip != null)
                        {
                            if (!ani.IsPlaying(an.name))
                            {
                                ani.Play(an.name);
                            }
                        }
                        else
                        {
                            ani.AddClip(an, an.name);
                            ani.Play(an.name);
                        }
                    }
                }
            }
        }
    }
    public virtual void OnDestroy()
    {
        // Entries from Button hold either an object or a tag, so only one of the two Deduct calls
        // applies.
        foreach (var item in Buttons)
        {
            if (item.gameObject != null)
            {
                BaseController._touchMethodList.Deduct(item.gameObject);
            }
            if (item.tag != null)
            {
                BaseController._touchMethodList.Deduct(item.tag);
            }
        }
    }
}

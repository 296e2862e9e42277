/*
 * Links a menu's chosen UseMenuAnimation value to named in and out clips held in a list of
 * MenuAnimationStruct entries, and plays those clips on an Animation component.
 * FillAnimationComponent has to run before StartAnimIn or StartAnimOut, because it registers each
 * clip on the component under its name. If the list is empty, it is first taken from
 * GameController. The lookup methods return data from the first entry whose enum matches, or null
 * after logging.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnumAnimations
{
    [SerializeField]
    public UseMenuAnimation _useMenuAnimation;
    [SerializeField]
    private MenuAnimationRefferences refList;

    public Animation _menuAnimation;

    public void FillAnimationComponent()
    {
        // Lazy fill: an empty list is replaced by
        // GameController.instance.menuAnimationRefferences.
        if (refList._refferences.Count == 0) { refList.LoadListFromDatacontroller(); }
        foreach (MenuAnimationStruct animationStruct in refList._refferences)
        {
            // Entries with an empty name are skipped, so a menu may have only an in clip or only
            // an out clip.
            if (!string.IsNullOrEmpty(animationStruct._animIn._nameAnim))
            {
                _menuAnimation.AddClip(animationStruct._animIn._anim, animationStruct._animIn._nameAnim);
            }
            
            if (!string.IsNullOrEmpty(animationStruct._animOut._nameAnim))
            {
                _menuAnimation.AddClip(animationStruct._animOut._anim, animationStruct._animOut._nameAnim);
            }
        }
    }

    public void StartAnimIn()
    {
        string name = refList.GetInAnimNameByEnum(_useMenuAnimation);
        // Nothing plays when the lookup finds no name or the name is empty.
        if (!string.IsNullOrEmpty(name)) { _menuAnimation.Play(name); }
    }

    public void StartAnimOut()
    {
        string name = refList.GetOutAnimNameByEnum(_useMenuAnimation);
        if (!string.IsNullOrEmpty(name)) { _menuAnimation.Play(name); }
    }

    public string GetInAnimNameByEnum()
    {
        return refList.GetInAnimNameByEnum(_useMenuAnimation);
    }

    public string GetOutAnimNameByEnum()
    {
        return refList.GetOutAnimNameByEnum(_useMenuAnimation);
    }
}

[System.Serializable]
public class MenuAnimationRefferences
{
    /// <summary>
    /// Searched front to back, so with duplicate enum values only the first entry is ever used.
    /// </summary>
    public List<MenuAnimationStruct> _refferences;

    public void LoadListFromDatacontroller()
    {
        _refferences = GameController.instance.menuAnimationRefferences;
    }

    public string GetInAnimNameByEnum(UseMenuAnimation enumParameter)
    {
        foreach (MenuAnimationStruct animationStruct in _refferences)
        {
            if (animationStruct._EnumAnim == enumParameter)
            {
                return animationStruct._animIn._nameAnim;
            }
        }
        Debug.LogError("Cannot find Animation's name by Enum( " + enumParameter + " )");
        return null;
    }

    public string GetOutAnimNameByEnum(UseMenuAnimation enumParameter)
    {
        foreach (MenuAnimationStruct animationStruct in _refferences)
        {
            if (animationStruct._EnumAnim == enumParameter)
            {
                return animationStruct._animOut._nameAnim;
            }
        }
        // A missed out-name lookup logs a warning, while the other lookups log an error.
        Debug.LogWarning("Cannot find Animation's name by Enum");
        return null;
    }

    public AnimationClip GetInAnimByEnum(UseMenuAnimation enumParameter)
    {
        foreach (MenuAnimationStruct animationStruct in _refferences)
        {
            if (animationStruct._EnumAnim == enumParameter)
            {
                return animationStruct._animIn._anim;
            }
        }
        Debug.LogError("Cannot find Animation by Enum");
        return null;
    }

    public AnimationClip GetOutAnimByEnum(UseMenuAnimation enumParameter)
    {
        foreach (MenuAnimationStruct animationStruct in _refferences)
        {
            if (animationStruct._EnumAnim == enumParameter)
            {
                return animationStruct._animOut._anim;
            }
        }
        Debug.LogError("Cannot find Animation by Enum");
        return null;
    }
}

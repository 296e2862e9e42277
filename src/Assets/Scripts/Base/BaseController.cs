/*
 * Reads the first touch, or else the left mouse button, and on each new press casts a ray from the
 * pointer through all colliders to hand the hit objects and their tags to the static
 * _touchMethodList. The list and WindowHierarchy are static, so every scene and instance shares
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

// Ядро ввода сцены: события касания и вызов кнопок, зарегистрированных в _touchMethodList
public class BaseController : MonoBehaviour
{
    public static TouchMethodList _touchMethodList = new TouchMethodList();
    public static WindowHierarchy WindowHierarchy = new WindowHierarchy();

    // первое касание или левая кнопка мыши в этой фазе в текущем кадре
    public static bool touchEvent(PhasesTouch phase)
    {
        if (Input.touchCount > 0)
        {
            TouchPhase touchPhase = Input.GetTouch(0).phase;
            if (phase == PhasesTouch.Began) return touchPhase == TouchPhase.Began;
            if (phase == PhasesTouch.Moved) return touchPhase == TouchPhase.Moved;
            // Any other phase, which is Ended, is matched by a touch that finished or was
            // cancelled.
            return touchPhase == TouchPhase.Ended || touchPhase == TouchPhase.Canceled;
        }
        if (phase == PhasesTouch.Began) return Input.GetMouseButtonDown(0);
        // With a mouse, Moved is true on every frame the button is held, whether or not the
        // pointer moves.
        if (phase == PhasesTouch.Moved) return Input.GetMouseButton(0);
        return Input.GetMouseButtonUp(0);
    }

    // касание началось в этом кадре на дочернем объекте parent с именем childName
    public static bool touchEventBeganByObject(GameObject parent, string childName)
    {
        GameObject child = Base.getChildObjectByName(parent, childName);
        if (child == null || !touchEvent(PhasesTouch.Began)) return false;
        return HitObjects().Contains(child);
    }

    /// <summary>
    /// Physics.RaycastAll gives one hit per collider, so an object with two colliders would come
    /// twice; this list keeps it once.
    /// </summary>
    static List<GameObject> HitObjects()
    {
        List<GameObject> hitObjects = new List<GameObject>();
        foreach (RaycastHit hit in Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition)))
            if (!hitObjects.Contains(hit.collider.gameObject)) hitObjects.Add(hit.collider.gameObject);
        return hitObjects;
    }

    void Update()
    {
        if (!touchEvent(PhasesTouch.Began)) return;
        List<string> tags = new List<string>();
        foreach (GameObject hitObject in HitObjects())
        {
            if (_touchMethodList.Contains(hitObject)) _touchMethodList.ExecuteIfStartAndEndByThisPosition(hitObject);
            // The tags list holds the tags already run this frame, so three hit objects with the
            // same tag run that tag's method once.
            if (!tags.Contains(hitObject.tag) && _touchMethodList.Contains(hitObject.tag))
            {
                tags.Add(hitObject.tag);
                _touchMethodList.ExecuteIfStartAndEndByThisPosition(hitObject.tag);
            }
        }
    }
}

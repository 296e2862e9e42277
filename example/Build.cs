// What Unity's editor holds for the example's scenes and prefabs: small builders of objects with
// blank placeholder art (missing art), text, colliders and animation clips with their events.
using System;
using UnityEngine;

public static class Build
{
    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        if (set != null) set(c);
        return c;
    }

    // a blank sprite
    public static GameObject Sprite(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        return go;
    }

    public static GameObject Text(string name, GameObject parent, string text, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<TextMesh>().text = text;
        return go;
    }

    // a button: a sprite with a box collider of the given size
    public static GameObject Button(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, float w = 1, float h = 1)
    {
        GameObject go = Sprite(name, parent, x, y, z);
        go.AddComponent<BoxCollider>().size = new Vector3(w, h, 0.2f);
        return go;
    }

    // a private [SerializeField] (of the object's class or a base class), as the editor's inspector sets it
    public static void Serialized(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new ArgumentException("no field " + field + " in " + target.GetType().Name);
    }

    public static GameObject Prefab(string name, Action<GameObject> build) { return EngineHost.Prefab(name, build); }

    public static AnimationClip Clip(string name, float length, params string[] eventsAtEnd)
    {
        AnimationClip clip = new AnimationClip(name, length);
        foreach (string e in eventsAtEnd) clip.AddEvent(new AnimationEvent(length, e));
        return clip;
    }

    // a legacy Animation holding clips by name; its default clip waits for the code to play it
    public static Animation Clips(GameObject go, params AnimationClip[] clips)
    {
        Animation a = Add<Animation>(go, n => n.playAutomatically = false);
        foreach (AnimationClip c in clips) a.AddClip(c, c.name);
        if (clips.Length > 0) a.clip = clips[0];
        return a;
    }
}

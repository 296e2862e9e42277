// Stand-in for the Unity engine (UnityEngine): animation clips with a length and animation events,
// the legacy Animation component and the Animator (int parameters that start clips). A playing clip
// only advances its time on the game clock and calls its events' methods on its object; nothing moves
// or is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public AnimationEvent() { }
        public AnimationEvent(float time, string functionName) { this.time = time; this.functionName = functionName; }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd)); }
        /// <summary>
        /// Interpolates in straight lines between neighbouring keys, unlike Unity, which shapes
        /// each segment as a Hermite curve from the keys' tangents, so only curves with linear
        /// tangents give the same values here; before the first key and after the last, the end
        /// values hold in both.
        /// </summary>
        public float Evaluate(float time)
        {
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public class AnimationClip : Object
    {
        internal List<AnimationEvent> events = new List<AnimationEvent>();
        // curves on the clip's own object: Transform "localPosition.x", ".y", ".z", "localScale.x", ".y", ".z"
        internal Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();
        /// <summary>
        /// relativePath and type are ignored, unlike Unity, where they pick the object below the
        /// clip's own and the component the curve drives; here every curve acts on the clip's own
        /// Transform.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { curves[propertyName] = curve; }
        /// <summary>
        /// Only the six Transform property names listed above take effect; a curve under any other
        /// name is evaluated and dropped, where Unity would animate that property.
        /// </summary>
        internal void Sample(GameObject go, float t)
        {
            if (curves.Count == 0) return;
            Vector3 p = go.transform.localPosition, s = go.transform.localScale;
            foreach (KeyValuePair<string, AnimationCurve> c in curves)
            {
                float v = c.Value.Evaluate(t);
                if (c.Key == "localPosition.x") p.x = v;
                if (c.Key == "localPosition.y") p.y = v;
                if (c.Key == "localPosition.z") p.z = v;
                if (c.Key == "localScale.x") s.x = v;
                if (c.Key == "localScale.y") s.y = v;
                if (c.Key == "localScale.z") s.z = v;
            }
            go.transform.localPosition = p;
            go.transform.localScale = s;
        }
        public float length;
        public WrapMode wrapMode;

        public AnimationClip() { name = ""; }
        // Host: a clip of that length (seconds) with its events.
        public AnimationClip(string name, float length, params AnimationEvent[] events)
        {
            this.name = name;
            this.length = length;
            this.events.AddRange(events);
        }
        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    // One clip playing on an object: advances with the game clock, calling each event once it is passed.
    internal class ClipPlayer
    {
        public AnimationClip clip;
        public string name;
        public float time;
        bool fresh = true;

        public ClipPlayer(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

        bool Loops { get { return clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong; } }

        // Returns false once a clip that does not loop has ended. Times are compared with a small
        // tolerance: the clock adds 0.02 s steps in float.
        public bool Advance(GameObject go, Func<bool> stillCurrent)
        {
            const float eps = 1e-4f;
            float from = time, to = time + (fresh ? 0f : Time.deltaTime);
            bool first = fresh;
            fresh = false;
            while (true)
            {
                bool ended = to >= clip.length - eps;
                float end = ended ? clip.length : to;
                foreach (AnimationEvent e in clip.events.ToList())
                {
                    if (!((first ? e.time >= from - eps : e.time > from + eps) && e.time <= end + eps)) continue;
                    EngineHost.CallMethod(go, e.functionName, null, false);
                    if (!stillCurrent()) return true;
                }
                if (!ended) { time = to; clip.Sample(go, time); return true; }
                time = clip.length;
                clip.Sample(go, time);
                if (clip.wrapMode == WrapMode.ClampForever) return true;
                if (!Loops || clip.length <= 0f) return false;
                from = 0f; to -= clip.length; first = true;
            }
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        bool started;
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        ClipPlayer current;

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null || newName == null) return;
            clips[newName] = clip;
        }
        public AnimationClip GetClip(string name)
        {
            AnimationClip c;
            if (name == null) return null;
            if (clips.TryGetValue(name, out c)) return c;
            return clip != null && clip.name == name ? clip : null;
        }

        public bool Play()
        {
            AnimationClip c = clip ?? clips.Values.FirstOrDefault();
            if (c == null) return false;
            string n = clips.FirstOrDefault(p => p.Value == c).Key ?? c.name;
            return Begin(c, n);
        }
        public bool Play(string animation)
        {
            AnimationClip c = GetClip(animation);
            return c != null && Begin(c, animation);
        }
        bool Begin(AnimationClip c, string n)
        {
            if (!isActiveAndEnabled) return false;
            // A clip already playing goes on from where it is; others stop.
            if (current == null || current.name != n) current = new ClipPlayer(c, n);
            return true;
        }

        public void Stop() { current = null; }
        public void Stop(string name) { if (current != null && current.name == name) current = null; }
        public bool isPlaying { get { return current != null; } }
        public bool IsPlaying(string name) { return name != null && current != null && current.name == name; }

        internal override void EngineUpdate()
        {
            if (!enabled) return;
            // the default clip plays on its own once the object is in play, unless another plays already
            if (!started)
            {
                started = true;
                if (playAutomatically && clip != null && current == null) Play();
            }
            if (current == null) return;
            ClipPlayer p = current;
            if (!p.Advance(gameObject, () => current == p && !destroyed) && current == p) current = null;
        }

        internal override void EngineCopyFrom(Component source, Func<Object, Object> remap)
        {
            clips = new Dictionary<string, AnimationClip>(((Animation)source).clips);
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<(string, int), AnimationClip> states = new Dictionary<(string, int), AnimationClip>();
        ClipPlayer current;
        (string, int) currentKey;

        // Host: when SetInteger(parameter, value) changes the parameter to value, this clip starts.
        public void AddState(string parameter, int value, AnimationClip clip) { states[(parameter, value)] = clip; }

        public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
        /// <summary>
        /// States come from the host's AddState table rather than an Animator Controller: a value
        /// that has a state starts its clip at once, with no transition or exit time. A change to a
        /// value with no state stops that parameter's clip, where Unity would follow the
        /// controller's transitions.
        /// </summary>
        public void SetInteger(string name, int value)
        {
            int old = GetInteger(name);
            ints[name] = value;
            AnimationClip c;
            if (states.TryGetValue((name, value), out c))
            {
                if (current == null || currentKey != (name, value)) { current = new ClipPlayer(c, c.name); currentKey = (name, value); }
            }
            else if (old != value && current != null && currentKey.Item1 == name) current = null;
        }

        // Like Unity's default state: the state of a parameter's starting value plays from the first update.
        bool entered;

        internal override void EngineUpdate()
        {
            if (!entered)
            {
                entered = true;
                foreach (var s in states)
                    if (current == null && s.Key.Item2 == GetInteger(s.Key.Item1)) { current = new ClipPlayer(s.Value, s.Value.name); currentKey = s.Key; }
            }
            if (!enabled || current == null) return;
            ClipPlayer p = current;
            p.Advance(gameObject, () => current == p && !destroyed);
        }

        internal override void EngineCopyFrom(Component source, Func<Object, Object> remap)
        {
            Animator a = (Animator)source;
            ints = new Dictionary<string, int>(a.ints);
            states = new Dictionary<(string, int), AnimationClip>(a.states);
        }
    }
}

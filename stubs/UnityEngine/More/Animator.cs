// Stand-in for the engine's animation components (UnityEngine Animator, Animation, state and clip info).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length = 1f, frameRate = 60f;
        public bool isLooping;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime, length, speed, speedMultiplier;
        public int shortNameHash => Animator.StringToHash(state);
        public int fullPathHash => Animator.StringToHash("Base Layer." + state);
        public bool loop;
        public bool IsName(string name) => name == state || name == "Base Layer." + state || name == "Base." + state;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
        public float weight;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;
        public bool applyRootMotion, keepAnimatorControllerStateOnDisable;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly List<(string param, object value, string method, float delay)> paramEvents = new List<(string, object, string, float)>();
        readonly List<(string state, string method, float delay)> stateEvents = new List<(string, string, float)>();
        /// <summary>Clip length per state (default 1 s), set by scene builders.</summary>
        public Dictionary<string, float> StateLengths = new Dictionary<string, float>();
        string state = "Idle"; float stateTime;

        static readonly List<(Animator a, string method, float left)> pending = new List<(Animator, string, float)>();
        static bool hooked;

        public Animator() { if (!hooked) { hooked = true; Host.AfterUpdate += Step; Host.OnReset += pending.Clear; } }

        /// <summary>Declares a clip event: when param is set to value (a trigger: when set), method is sent after delay s.</summary>
        public void OnParameter(string param, object value, string method, float delay) => paramEvents.Add((param, value, method, delay));
        /// <summary>A looping clip's event: as above, then sent again every repeat s while param still holds value.</summary>
        public void OnParameter(string param, object value, string method, float delay, float repeat) { OnParameter(param, value, method, delay); loops[method] = (param, value, repeat); }
        readonly Dictionary<string, (string param, object value, float repeat)> loops = new Dictionary<string, (string, object, float)>();
        /// <summary>Declares a clip event: when state is played, method is sent after delay s.</summary>
        public void OnState(string state, string method, float delay) => stateEvents.Add((state, method, delay));
        public string CurrentState => state;

        static void Step()
        {
            float dt = Time.deltaTime;
            foreach (var a in Object.FindObjectsOfType<Animator>()) if (a.isActiveAndEnabled) a.stateTime += dt * a.speed;
            for (int i = 0; i < pending.Count; i++)
            {
                var p = pending[i];
                if (!p.a) { pending.RemoveAt(i--); continue; }
                if (!p.a.isActiveAndEnabled) continue;
                p.left -= dt * p.a.speed; pending[i] = p;
                if (p.left <= 0f) {
                    pending.RemoveAt(i--);
                    // A looping clip's event is sent only while its clip still plays (param still holds value).
                    if (p.a.loops.TryGetValue(p.method, out var k) && !(p.a.values.TryGetValue(k.param, out var w) && Equals(w, k.value))) continue;
                    p.a.gameObject.SendMessage(p.method, SendMessageOptions.DontRequireReceiver);
                    if (p.a && p.a.loops.TryGetValue(p.method, out var l) && p.a.values.TryGetValue(l.param, out var v) && Equals(v, l.value)) pending.Add((p.a, p.method, l.repeat));
                }
            }
        }

        void Fire(string method, float delay)
        {
            if (delay <= 0f) gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
            else pending.Add((this, method, delay));
        }

        void Set(string name, object v, bool trigger)
        {
            if (!values.TryGetValue(name, out var old)) old = Activator.CreateInstance(v.GetType());
            values[name] = v;
            if (!trigger && Equals(old, v) || !isActiveAndEnabled) return;
            foreach (var e in paramEvents.ToArray())
                if (e.param == name && (trigger || Equals(Convert.ChangeType(e.value, v.GetType()), v))) Fire(e.method, e.delay);
        }

        T Get<T>(string name) => values.TryGetValue(name, out var v) && v is T t ? t : default;

        public static int StringToHash(string name) { unchecked { int h = (int)2166136261; foreach (char c in name ?? "") h = (h ^ c) * 16777619; return h; } }
        public void SetBool(string name, bool value) => Set(name, value, false);
        public bool GetBool(string name) => Get<bool>(name);
        public void SetTrigger(string name) => Set(name, true, true);
        public void ResetTrigger(string name) => values[name] = false;
        public void SetInteger(string name, int value) => Set(name, value, false);
        public int GetInteger(string name) => Get<int>(name);
        public void SetFloat(string name, float value) => Set(name, value, false);
        public float GetFloat(string name) => Get<float>(name);

        float Length(string s) => StateLengths.TryGetValue(s, out var l) ? l : 1f;
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            int dot = stateName.LastIndexOf('.');
            state = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
            stateTime = (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime) * Length(state);
            if (isActiveAndEnabled) foreach (var e in stateEvents.ToArray()) if (e.state == state) Fire(e.method, e.delay);
        }
        /// <summary>
        /// CrossFade ignores duration and switches to the state at once from time 0 (or the given
        /// normalizedTime), so no blend happens here, unlike Unity, which blends over the duration.
        /// </summary>
        public void CrossFade(string stateName, float duration) => Play(stateName, -1, 0f);
        public void CrossFade(string stateName, float duration, int layer) => Play(stateName, layer, 0f);
        public void CrossFade(string stateName, float duration, int layer, float normalizedTime) => Play(stateName, layer, normalizedTime);

        /// <summary>
        /// The layer argument is ignored, loop is always true and speedMultiplier is fixed at 1,
        /// whereas Unity reports the layer's current state and whether its clip loops.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            float len = Length(state);
            return new AnimatorStateInfo { state = state, length = len, speed = speed, speedMultiplier = 1f, normalizedTime = len > 0f ? stateTime / len : 0f, loop = true };
        }
        /// <summary>
        /// Returns one new clip named after the state, with weight 1, for any layer, unlike Unity,
        /// which returns the clips the state actually plays.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) =>
            new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state, length = Length(state) }, weight = 1f } };
    }

    // Legacy animation component: keeps the playing clip's name.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        string playing;
        /// <summary>
        /// isPlaying stays true until Stop is called, because nothing here ends a clip; in Unity it
        /// turns false when a non-looping clip finishes.
        /// </summary>
        public bool isPlaying => playing != null;
        public bool IsPlaying(string name) => playing == name;
        /// <summary>
        /// Both Play overloads always return true, even with no clip or an unknown name; with no
        /// clip, playback still counts as started under an empty name. Unity returns false when
        /// there is nothing to play.
        /// </summary>
        public bool Play() { playing = clip ? clip.name : ""; return true; }
        public bool Play(string name) { playing = name; return true; }
        public void Stop() => playing = null;
        public void Stop(string name) { if (playing == name) playing = null; }
    }
}

namespace UnityEngine.Animations
{
    // The project imports this namespace without using its types.
    public enum AxisConstraint { None = 0, X = 1, Y = 2, Z = 4 }
}

// A stand-in for the Unity engine, written for this project; it is not Unity's code.
// This file: the engine components (Animator, AudioSource, AudioListener, Camera, Renderer, SpriteRenderer), the
// assets (Sprite, TextAsset, AudioClip, animator controllers, AnimationCurve) and the inspector attributes.
// Nothing is drawn or played: each component stores what is set, so the game can read it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Stores its parameters (read back by GetBool/GetInteger/GetFloat); triggers are stored until reset.</summary>
    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] float m_Speed = 1f;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        HashSet<string> triggers = new HashSet<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        /// <summary>Every state lasts one second.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(1f); }

        internal override void CopyEngineState(Component source)
        {
            Animator s = (Animator)source;
            bools = new Dictionary<string, bool>(s.bools);
            ints = new Dictionary<string, int>(s.ints);
            floats = new Dictionary<string, float>(s.floats);
            triggers = new HashSet<string>(s.triggers);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly float stateLength;
        internal AnimatorStateInfo(float length) { stateLength = length; }
        public float length { get { return stateLength; } }
    }

    /// <summary>Plays nothing: Play sets isPlaying until Stop (or until the source is disabled).</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        bool playing;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        /// <summary>Clamped to 0..1, as in Unity.</summary>
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool isPlaying { get { return playing && m_Clip != null && isActiveAndEnabled; } }
        public void Play() { playing = m_Clip != null; }
        public void Stop() { playing = false; }
        /// <summary>
        /// Both PlayOneShot overloads have empty bodies in this stub: nothing is recorded and
        /// isPlaying does not change. Unity plays the given clip once, scaled by volumeScale where
        /// given, without replacing the source's clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    /// <summary>Camera.main is the first active and enabled Camera (in creation order).</summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_Aspect = 0.5625f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] bool m_Orthographic;

        public static Camera main
        {
            get
            {
                // Any active and enabled camera qualifies in this stub, while Unity's Camera.main
                // only returns an enabled camera tagged MainCamera, so an untagged camera found
                // here would give null in Unity.
                foreach (Camera c in Engine.cameras) if (c.isActiveAndEnabled) return c;
                return null;
            }
        }
        /// <summary>Width over height; 0.5625 (a 9:16 portrait phone) unless set.</summary>
        public float aspect { get { return m_Aspect; } set { m_Aspect = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
    }

    // ---- assets ----

    /// <summary>A blank sprite: only its name matters here.</summary>
    public sealed class Sprite : Object
    {
        public Sprite() { }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text ?? ""; }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip() { }
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController() { }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Linear between keys (smoothstep for EaseInOut); clamped to the first and last values outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] keyframes;
        bool smooth;

        public AnimationCurve(params Keyframe[] keys)
        {
            keyframes = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            Array.Sort(keyframes, (a, b) => a.time.CompareTo(b.time));
        }

        public Keyframe[] keys { get { return (Keyframe[])keyframes.Clone(); } }
        public int length { get { return keyframes.Length; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            AnimationCurve c = Linear(timeStart, valueStart, timeEnd, valueEnd);
            c.smooth = true;
            return c;
        }

        public float Evaluate(float time)
        {
            int n = keyframes.Length;
            if (n == 0) return 0f;
            if (time <= keyframes[0].time) return keyframes[0].value;
            if (time >= keyframes[n - 1].time) return keyframes[n - 1].value;
            int i = 0;
            while (time >= keyframes[i + 1].time) i++;
            Keyframe a = keyframes[i], b = keyframes[i + 1];
            float u = (time - a.time) / (b.time - a.time);
            if (smooth) u = u * u * (3f - 2f * u);
            return a.value + (b.value - a.value) * u;
        }

        internal AnimationCurve Clone()
        {
            AnimationCurve c = new AnimationCurve(keyframes);
            c.smooth = smooth;
            return c;
        }
    }

    // ---- attributes (inspector hints; only SerializeField changes behaviour here) ----

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    public class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;
        public SpaceAttribute() { height = 8f; }
        public SpaceAttribute(float height) { this.height = height; }
    }

    public class TextAreaAttribute : PropertyAttribute
    {
        public readonly int minLines, maxLines;
        public TextAreaAttribute() { minLines = 3; maxLines = 3; }
        public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; }
    }

    /// <summary>A non-public field with this attribute is serialized: copied by Instantiate and given Unity's defaults.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}

// Stand-in for the engine's built-in components (UnityEngine). What draws, plays or renders is a
// blank placeholder that keeps its state for the scripts to read; colliders, rigidbodies and
// cameras do their plain work here and in Physics.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, ClampForever = 8 }

    public class Texture : Object { }
    public class GUISkin : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        // Each copy gets a material of its own, as the engine's renderers do.
        internal override void OnCloned() { material = new Material { color = material.color, mainTexture = material.mainTexture }; }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time; }

    public class ParticleEmitter : Component { public bool emit; }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public string name;
        public WrapMode wrapMode;
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();
        public WrapMode wrapMode;
        /// <summary>The clip CrossFade chose last; null once stopped.</summary>
        public string playing;

        public AnimationState this[string clipName] => states.FirstOrDefault(s => s.name == clipName);
        public void AddClip(AnimationClip clip, string newName) { if (this[newName] == null) states.Add(new AnimationState { name = newName, wrapMode = wrapMode }); }
        /// <summary>
        /// Only records the clip as playing, at once and with no blending over time, unlike the
        /// engine's CrossFade, which fades clip weights in and out.
        /// </summary>
        public void CrossFade(string clipName) { if (this[clipName] != null) playing = clipName; }
        public void Stop() { playing = null; }
        internal override void OnCloned()
        {
            states = states.Select(s => new AnimationState { name = s.name, wrapMode = s.wrapMode, speed = s.speed }).ToList();
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, unlike the engine, where it turns false once
        /// a non-looping clip reaches its end.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Plays nothing here, whereas the engine makes a temporary object that plays the clip at
        /// that point.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
        public bool HitTest(Vector3 screenPosition) => enabled && pixelInset.Contains(screenPosition);
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Vector2 pixelOffset;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        // Floats, as in Unity 4.
        public float pixelWidth => Screen.width;
        public float pixelHeight => Screen.height;
        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float Aspect => pixelWidth / pixelHeight;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = Math.Abs(local.z) < 1e-5f ? 1e-5f : local.z;
            float nx = local.x / (depth * TanHalf * Aspect), ny = local.y / (depth * TanHalf);
            return new Vector3((nx + 1) / 2 * pixelWidth, (ny + 1) / 2 * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = position.x / pixelWidth * 2 - 1, ny = position.y / pixelHeight * 2 - 1;
            var local = new Vector3(nx * position.z * TanHalf * Aspect, ny * position.z * TanHalf, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1));
            return new Ray(transform.position, far - transform.position);
        }
    }

    public static class GUI
    {
        public static GUISkin skin;
        /// <summary>
        /// Label and Box draw nothing, unlike the engine's immediate-mode GUI.
        /// </summary>
        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text) { }
        /// <summary>True in the frame a touch begins inside the rect (GUI rects count y from the top).</summary>
        public static bool Button(Rect position, string text) =>
            Input.touches.Any(t => t.phase == TouchPhase.Began && position.Contains(new Vector2(t.position.x, Screen.height - t.position.y)));
    }
}

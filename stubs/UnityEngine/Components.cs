// Stand-in for the game engine's cameras, sound, animation, particles, rendering and UI. The
// renderer, the sound device, animation and particles are not rebuilt: these keep what they are
// given, and a sound that starts playing prints one line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        float Unit => orthographicSize * 2 / Screen.height;

        /// <summary>
        /// Treats every camera as orthographic and unrotated; a camera made in Unity is perspective
        /// by default, and there screen points map through the projection instead.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var at = transform.position;
            return new Vector3(at.x + (p.x - Screen.width / 2f) * Unit, at.y + (p.y - Screen.height / 2f) * Unit, at.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var at = transform.position;
            return new Vector3((p.x - at.x) / Unit + Screen.width / 2f, (p.y - at.y) / Unit + Screen.height / 2f, p.z - at.z);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; }
        internal AudioClip(string name, float length) { this.name = name; this.length = length; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip(name, lengthSamples / (float)frequency);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Playing again while already playing only keeps the flag here, and isPlaying stays
            // true until Stop; in Unity, Play restarts the clip and isPlaying turns false when the
            // clip ends.
            if (!isPlaying) Console.WriteLine($"Sound: {(clip == null ? "(none)" : clip.name)}{(loop ? " (loop)" : "")}");
            isPlaying = true;
        }

        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        List<string> setParameters = new List<string>();
        public void SetBool(string name, bool value) { setParameters.Remove(name); if (value) setParameters.Add(name); }
        public bool GetBool(string name) => setParameters.Contains(name);
        /// <summary>
        /// A trigger here is a bool that stays set until SetBool clears it; in Unity, a trigger
        /// resets once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => SetBool(name, true);
    }

    public class Animation : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Behaviour
    {
        Vector3[] points = new Vector3[0];
        public Gradient colorGradient;
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
        public int GetPositions(Vector3[] positions)
        {
            int count = Math.Min(positions.Length, points.Length);
            Array.Copy(points, positions, count);
            return count;
        }
    }

    [Serializable]
    public class Gradient { }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Linear between its keys, held at the ends.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0;
    }

    public class RenderTexture : Object { }

    public static class Graphics
    {
        /// <summary>How many blits were asked for.</summary>
        public static int blitCount;
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) => blitCount++;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject;
        GameObject pointerOver;

        void OnEnable() => current = this;
        public bool IsPointerOverGameObject() => pointerOver != null;

        /// <summary>For the host: the UI object under the pointer, which a click also selects; null for none.</summary>
        public void SetPointer(GameObject over) => currentSelectedGameObject = pointerOver = over;
    }
}

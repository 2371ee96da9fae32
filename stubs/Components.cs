// Stand-in for Unity's built-in components (UnityEngine: Camera, AudioSource, Animator, Rigidbody2D, Collider2D,
// Canvas, CanvasGroup...). They draw, play and simulate nothing: they keep the values the scripts set.
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5, farClipPlane = 1000, nearClipPlane = 0.3f;
        public Vector2 sensorSize = new Vector2(36, 24);

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.ActiveObjects().Where(g => g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>Enabled cameras on active objects.</summary>
        public static int allCamerasCount => Engine.ActiveObjects().SelectMany(g => g.components).OfType<Camera>().Count(c => c.enabled);

        /// <summary>Maps the screen orthographically around the camera, orthographicSize being half its height.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Resolution screen = Screen.currentResolution;
            float unit = 2 * orthographicSize / screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - screen.width / 2f) * unit, p.y + (position.y - screen.height / 2f) * unit, p.z + position.z);
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        AnimatorStateInfo current;
        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>Reads triggers too: a trigger reads true once set.</summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) => bools[name] = true;
        public void Play(string stateName, int layer, float normalizedTime) =>
            current = new AnimatorStateInfo { state = stateName, normalizedTime = normalizedTime };
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => current;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour { }

    /// <summary>The host builds it for OnCollisionEnter2D, as the physics would.</summary>
    public class Collision2D
    {
        public GameObject gameObject { get; set; }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}

// A stand-in for the Unity engine: animation, sound, particles, materials, renderers, camera and UI.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name) => name == state;
    }

    /// <summary>
    /// Holds the parameters; the state is the last trigger set, for the 1.5 s of a placeholder
    /// clip, then the entry state, which has no name.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string lastTrigger;
        float triggerTime;

        public float speed = 1;

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        public void SetTrigger(string name) => (lastTrigger, triggerTime) = (name, Time.time);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(Time.time - triggerTime < 1.5F ? lastTrigger : "");

        public override string ToString() => $"Animator: {string.Join(", ", bools.Select(b => $"{b.Key} {b.Value}"))}; trigger {lastTrigger}; speed {speed:F2}";
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// In this stub, isPlaying stays true once Play is called, while Unity's AudioSource sets
        /// it back to false when a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public override string ToString() => $"AudioSource: playing {isPlaying}";
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public override string ToString() => $"ParticleSystem: playing {isPlaying}";
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(string name)
        {
            this.name = name;
        }

        public void SetFloat(string name, float value) => values[name] = value;

        public float GetFloat(string name) => values.TryGetValue(name, out object value) ? (float)value : 0;

        public void SetVector(string name, Vector4 value) => values[name] = value;

        public Vector4 GetVector(string name) => values.TryGetValue(name, out object value) ? (Vector4)value : Vector4.zero;

        public override string ToString() => $"{name} {{{string.Join(", ", values.Select(v => $"{v.Key} {(v.Value is float f ? f.ToString("F2") : v.Value)}"))}}}";
    }

    /// <summary>
    /// Each renderer holds its own materials, as the host assigns them.
    /// </summary>
    public class Renderer : Component
    {
        public Material[] materials = new Material[0];

        /// <summary>
        /// The stub returns the stored first entry as it is and throws on an empty array; Unity's
        /// Renderer.material instead gives the renderer its own copy of the material on first
        /// access.
        /// </summary>
        public Material material => materials[0];

        public override string ToString() => $"{GetType().Name}: {string.Join("; ", materials.Select(m => m.ToString()))}";
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// Perspective projection: pixels from the bottom left, z the depth in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = 1 / (float)Math.Tan(fieldOfView * Math.PI / 360);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((local.x * focal / aspect / local.z + 1) * Screen.width / 2, (local.y * focal / local.z + 1) * Screen.height / 2, local.z);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Material material;

        public override string ToString() => $"Image: sprite {sprite?.name}; {material}";
    }

    public class Button : Behaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        /// <summary>
        /// In this stub, current is never null, while Unity's EventSystem.current is null when no
        /// EventSystem is active in the scene.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();

        public GameObject currentSelectedGameObject { get; set; }
    }
}

// Stand-in for Unity's audio, particle, camera and rendering components. Nothing is heard or drawn:
// they keep their values. Camera maps between the screen and the world as a perspective camera does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float spatialBlend, minDistance = 1, maxDistance = 500;
        public AudioRolloffMode rolloffMode;
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class ParticleSystem : Component
    {
        internal bool emitting = true;
        public EmissionModule emission => new EmissionModule { system = this };

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }

    // A 60 degree perspective camera over the whole screen.
    public class Camera : Behaviour
    {
        static float Tan => MathF.Tan(30 * Mathf.Deg2Rad);
        static float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 p)
        {
            var d = new Vector3((2 * p.x / Screen.width - 1) * Tan * Aspect, (2 * p.y / Screen.height - 1) * Tan, 1);
            return new Ray(transform.position, transform.rotation * d);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((d.x / d.z / (Tan * Aspect) + 1) * Screen.width / 2, (d.y / d.z / Tan + 1) * Screen.height / 2, d.z);
        }
    }

    public class Renderer : Component
    {
        Material mat;
        public Material material => mat ??= new Material(null);
    }

    public class Material : Object
    {
        Dictionary<int, float> floats = new Dictionary<int, float>();
        internal Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public void SetFloat(int id, float value) => floats[id] = value;
        public float GetFloat(int id) => floats.TryGetValue(id, out var v) ? v : 0;
    }

    // Find knows the shaders that the host's build includes (Host.AddShader).
    public class Shader : Object
    {
        internal static Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        static Dictionary<string, int> ids = new Dictionary<string, int>();
        public static Shader Find(string name) => known.TryGetValue(name, out var s) ? s : null;
        public static int PropertyToID(string name) => ids.TryGetValue(name, out var id) ? id : ids[name] = ids.Count + 1;
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Mesh : Object { }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Canvas : Behaviour { }
}

// Stand-in for the game engine (not the engine itself): camera, physics, navigation, animation,
// audio, textures, screen, saved settings and the log, with only what the scripts and the host call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        /// <summary>
        /// A zero direction gives NaN here, unlike Unity, whose Ray normalizes it to a zero vector.
        /// </summary>
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction / direction.magnitude; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public class Collider : Component
    {
        internal virtual float? Cast(Ray ray) => null;
    }

    /// <summary>An axis-aligned box about the object's position.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// The box ignores the object's rotation and scale and has no center offset, unlike Unity's
        /// BoxCollider, which follows the transform.
        /// </summary>
        internal override float? Cast(Ray ray)
        {
            Vector3 c = transform.position;
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { c.x - size.x / 2, c.y - size.y / 2, c.z - size.z / 2 }, hi = { c.x + size.x / 2, c.y + size.y / 2, c.z + size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return null;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            // A ray starting inside the box hits at distance 0 here, while Unity's Physics.Raycast
            // does not report colliders that contain the ray's origin.
            return near <= far ? near : null;
        }
    }

    public static class Physics
    {
        /// <summary>The nearest hit on an active collider within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            foreach (var c in Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>())
                if (c.Cast(ray) is float t && t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, distance = t, collider = c };
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        /// <summary>
        /// This returns the first camera on any active object, unlike Unity, which needs the
        /// MainCamera tag.
        /// </summary>
        public static Camera main => (Camera)Object.FindObjectOfType(typeof(Camera));

        /// <summary>A ray from the camera's position through the screen point; the screen's centre looks straight ahead.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = MathF.Tan(fieldOfView * MathF.PI / 360);
            var local = new Vector3((2 * pos.x / Screen.width - 1) * tan * Screen.width / Screen.height, (2 * pos.y / Screen.height - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 800;
        public static int height { get; private set; } = 600;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    /// <summary>Keeps what the scripts set, so that the host can read it.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly float[] weights = new float[4];
        private readonly Vector3[] positions = new Vector3[4];
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => weights[(int)goal] = value;
        public float GetIKPositionWeight(AvatarIKGoal goal) => weights[(int)goal];
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => positions[(int)goal] = goalPosition;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => positions[(int)goal];
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once set, unlike Unity, where it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
    }

    public class Texture : Object { }

    public enum TextureFormat { ARGB32 }

    /// <summary>Real pixels, row by row from the bottom left.</summary>
    public class Texture2D : Texture
    {
        private readonly Color[] pixels;
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>Outside the texture the coordinates wrap around.</summary>
        public void SetPixel(int x, int y, Color color) =>
            pixels[((y % height + height) % height) * width + (x % width + width) % width] = color;

        public Color[] GetPixels() => (Color[])pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Fits(x, y, blockWidth, blockHeight);
            var block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            Fits(x, y, blockWidth, blockHeight);
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(colors, row * blockWidth, pixels, (y + row) * width + x, blockWidth);
        }

        /// <summary>Nothing to upload here.</summary>
        public void Apply() { }

        private void Fits(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException($"Texture rectangle ({x}, {y}, {blockWidth}, {blockHeight}) is out of bounds");
        }
    }

    /// <summary>Saved in a file beside the program, as a device keeps them between launches.</summary>
    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        private static Dictionary<string, int> Read() => !File.Exists(file) ? new Dictionary<string, int>() :
            File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));

        public static int GetInt(string key) => Read().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll() => File.Delete(file);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// No stack trace is printed, unlike Unity's log.
        /// </summary>
        public static void LogException(Exception exception) => Console.WriteLine($"{exception.GetType().Name}: {exception.Message}");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks its object straight toward the destination at a fixed speed and stops on it.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        private Vector3? target;
        public Vector3 velocity { get; private set; }

        public Vector3 destination
        {
            get => target ?? transform.position;
            set => target = value;
        }

        private void Update()
        {
            if (target is not Vector3 to) return;
            Vector3 way = to - transform.position;
            if (way.magnitude <= speed * Engine.FrameTime)
            {
                transform.position = to;
                velocity = Vector3.zero;
                target = null;
                return;
            }
            // The agent moves at full speed at once and in a straight line, unlike Unity, which
            // accelerates and follows a path on the navmesh.
            velocity = way * (speed / way.magnitude);
            transform.position += velocity * Engine.FrameTime;
        }
    }
}

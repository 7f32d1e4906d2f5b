// Stand-in of Unity's values, services and built-in components, not Unity: only the members that
// the game's scripts call. The host's hooks here are Input.SetAxis and PlayerPrefs.file; Random is
// seeded with Unity's own Random.InitState.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##})");
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float left = Distance(current, target);
            return left <= maxDistanceDelta ? target : current + (target - current) / left * maxDistanceDelta;
        }

        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public override string ToString() => eulerAngles.ToString();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => FormattableString.Invariant($"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})");
    }

    public static class Mathf
    {
        public static float MoveTowards(float current, float target, float maxDelta) =>
            Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    }

    public static class Random
    {
        /// <summary>
        /// System.Random is a different generator from Unity's, so the same seed gives different
        /// numbers here than in Unity.
        /// </summary>
        static System.Random numbers = new System.Random();
        public static void InitState(int seed) => numbers = new System.Random(seed);
        public static int Range(int min, int max) => numbers.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s for every frame, whereas Unity measures the time the last frame took.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        /// <summary>
        /// An axis that was never set reads 0 here, whereas Unity throws for an axis that is not
        /// set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    // Kept in a plain text file, a key and its value a line, so that they last between starts.
    public static class PlayerPrefs
    {
        public static string file = "PlayerPrefs.txt";

        static Dictionary<string, string> Read() => !File.Exists(file) ? new Dictionary<string, string>() :
            File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]);

        static void Set(string key, IConvertible value)
        {
            Dictionary<string, string> values = Read();
            values[key] = value.ToString(CultureInfo.InvariantCulture);
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static string GetString(string key) => Read().TryGetValue(key, out string value) ? value : "";
        /// <summary>
        /// Values are stored as text, so GetInt and GetFloat parse whatever was saved under the
        /// key. Unity keeps each key's type, so a key saved as a string reads as the default there.
        /// </summary>
        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
        public static float GetFloat(string key) => float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0;
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class Header : Attribute { public Header(string header) { } }
    public class CreateAssetMenu : Attribute { public string fileName, menuName; public int order; }

    public class ScriptableObject : Object { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        double startTime;
        public bool isPlaying => playing && clip && (loop || Engine.time < startTime + clip.length);
        public void Play() { playing = true; startTime = Engine.time; }
        public void Stop() => playing = false;
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => values[name] = value;
        public void SetInteger(string name, int value) => values[name] = value;
        /// <summary>
        /// The trigger stays true in values, whereas Unity resets a trigger once a transition
        /// consumes it.
        /// </summary>
        public void SetTrigger(string name) => values[name] = true;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float orthographicSize = 5;
        public static Camera main => Engine.objects.Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Mass is taken as 1 and the velocity changes at once, whereas Unity's default force mode
        /// divides by the body's mass and applies the force in the next physics step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction / direction.magnitude; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // Hits the nearest sphere along the ray, leaving out one that the ray starts inside.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (SphereCollider sphere in Engine.Colliders())
            {
                Vector3 o = sphere.transform.position - ray.origin, d = ray.direction;
                float along = o.x * d.x + o.y * d.y + o.z * d.z, miss = o.magnitude * o.magnitude - along * along;
                if (o.magnitude < sphere.radius || along < 0 || miss > sphere.radius * sphere.radius) continue;
                float distance = along - (float)Math.Sqrt(sphere.radius * sphere.radius - miss);
                if (distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.collider = sphere;
                }
            }
            return hitInfo.collider;
        }
    }
}

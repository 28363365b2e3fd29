// Stand-in for the Unity engine (UnityEngine): not Unity's code. Math values and the plain
// components the scripts use, each doing only what its callers need; nothing is rendered or heard.
using System;
using System.Collections.Generic;
using Stubs;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta || distance == 0 ? target : current + (target - current) * (maxDistanceDelta / distance);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }

        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    /// <summary>
    /// Keeps the Euler angles it was made from; nothing here rotates anything.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity { get { return new Quaternion(); } }
        public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Sin(float f) { return (float)Math.Sin(f); }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1, so every run draws the same numbers; Unity seeds itself differently each
        /// run.
        /// </summary>
        internal static System.Random generator = new System.Random(1);

        /// <summary>
        /// The int form leaves max out; the float form may return max.
        /// </summary>
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    /// <summary>
    /// Moves its transform by its velocity each frame; it detects nothing, the host reports contacts.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    /// <summary>
    /// A disabled collider takes part in no contact.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        double playedAt = double.NegativeInfinity;

        public bool isPlaying { get { return clip != null && Host.time - playedAt < clip.length; } }
        public void Play() { playedAt = Host.time; }
        public void Stop() { playedAt = double.NegativeInfinity; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class AnimationState
    {
        public float speed = 1f;
        internal AnimationClip clip;
    }

    /// <summary>
    /// Plays one clip at a time for its length, scaled by its state's speed, then the next queued
    /// clip; a disabled component holds still.
    /// </summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        readonly Queue<string> queue = new Queue<string>();
        string playing;
        float clipTime;

        public bool playAutomatically = true;

        public AnimationState this[string name] { get { AnimationState state; return states.TryGetValue(name, out state) ? state : null; } }
        public bool isPlaying { get { return playing != null; } }

        public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { clip = clip }; }
        public AnimationClip GetClip(string name) { return this[name]?.clip; }
        public bool IsPlaying(string name) { return playing == name; }

        public bool Play(string name)
        {
            if (!states.ContainsKey(name))
            {
                return false;
            }
            queue.Clear();
            playing = name;
            clipTime = 0f;
            return true;
        }

        /// <summary>
        /// Switches at once with no blend, unlike Unity, which fades over 0.3 seconds by default.
        /// </summary>
        public void CrossFade(string name) { Play(name); }

        public void CrossFadeQueued(string name)
        {
            if (playing == null)
            {
                Play(name);
            }
            else if (states.ContainsKey(name))
            {
                queue.Enqueue(name);
            }
        }

        public void Stop()
        {
            queue.Clear();
            playing = null;
        }

        internal void Advance()
        {
            if (playing == null || !enabled)
            {
                return;
            }
            clipTime += Host.Step * states[playing].speed;
            if (clipTime >= states[playing].clip.length)
            {
                playing = null;
                if (queue.Count > 0)
                {
                    string next = queue.Dequeue();
                    playing = next;
                    clipTime = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Alive from its creation until its duration has passed.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        double createdAt;

        internal override void Created() { createdAt = Host.time; }
        public bool IsAlive(bool withChildren) { return Host.time - createdAt < duration; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// Rect and pivot are ignored; Unity cuts the sprite from that rect of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    /// <summary>
    /// A real HTTP POST of the form; error is null on a 2xx answer, else the failure's text.
    /// </summary>
    public class WWW
    {
        static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly System.Threading.Tasks.Task<string> request;

        public WWW(string url, WWWForm form) { request = Post(url, form); }

        public bool isDone { get { return request.IsCompleted; } }
        public string error { get { return isDone ? request.Result : null; } }
        public string text { get; private set; }

        internal void Wait() { request.Wait(); }

        async System.Threading.Tasks.Task<string> Post(string url, WWWForm form)
        {
            try
            {
                var answer = await http.PostAsync(url, new System.Net.Http.FormUrlEncodedContent(form.fields));
                text = await answer.Content.ReadAsStringAsync();
                return answer.IsSuccessStatusCode ? null : (int)answer.StatusCode + " " + answer.ReasonPhrase;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }
}

// A stand-in for the Unity engine, not the real engine: only the members that the scripts in src/
// and the example call, doing their work on plain .NET. UnityEngine.Player is the stand-in's own
// loop, which the host drives frame by frame in place of the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using DG.Tweening;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public Object()
        {
            Player.live.Add(this);
        }

        public string name { get; set; }

        /// <summary>
        /// Destroys at once: a GameObject takes its components with it, and a behaviour gets its
        /// OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            obj.destroyed = true;
            Player.live.Remove(obj);
            if (obj is GameObject gameObject)
                foreach (Component component in gameObject.components) Destroy(component);
            if (obj is MonoBehaviour behaviour) Player.Call(behaviour, "OnDestroy");
        }

        /// <summary>
        /// As in Unity, a destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object x, Object y) => !(Alive(x) || Alive(y)) || ReferenceEquals(x, y);

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => (other == null || other is Object) && this == (other as Object);

        public override int GetHashCode() => base.GetHashCode();

        private static bool Alive(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            foreach (Type type in components) AddComponent(type);
        }

        public Transform transform { get; private set; }

        public SceneManagement.Scene scene => default;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds the components that [RequireComponent] asks for first. A RectTransform takes the
        /// place of the plain Transform, as Unity does for UI components.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(require.type.IsInstanceOfType)) AddComponent(require.type);

            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            component.name = name;
            if (component is Transform newTransform)
            {
                Destroy(transform);
                components.Remove(transform);
                transform = newTransform;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition { get; set; }

        /// <summary>
        /// Each angle stays in [0, 360), as Unity reports it.
        /// </summary>
        public Vector3 localEulerAngles { get; set; }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Vector3 angles = localEulerAngles;
            localEulerAngles = new Vector3(Wrap(angles.x + xAngle), Wrap(angles.y + yAngle), Wrap(angles.z + zAngle));
        }

        private static float Wrap(float angle) => (angle % 360f + 360f) % 360f;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// Runs the routine at once up to its first yield; Player resumes it once a frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Player.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private Func<bool> ready;
        private int frame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Done => stack.Count == 0 || owner == null;

        /// <summary>
        /// Goes on, at most once a frame, when what the routine last yielded is over: null waits
        /// a frame, a WaitForSeconds its seconds, an AsyncOperation until it is done, and a
        /// yielded IEnumerator runs to its end first.
        /// </summary>
        internal void Step()
        {
            if (Done || frame == Player.frameCount || (ready != null && !ready())) return;
            frame = Player.frameCount;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                // Any other yielded value, a Coroutine included, resumes after one frame in this
                // stub, whereas Unity waits for a yielded Coroutine to finish.
                if (top.Current is WaitForSeconds wait)
                {
                    float until = Time.time + wait.seconds;
                    ready = () => Time.time >= until;
                }
                else if (top.Current is AsyncOperation operation)
                    ready = () => operation.isDone;
                else
                    ready = null;
                return;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        private readonly Task task;

        internal AsyncOperation(Task task)
        {
            this.task = task;
        }

        public bool isDone => task.IsCompleted;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Font : Object
    {
        private static readonly string[] Extensions = { ".ttf", ".ttc", ".otf", ".otc" };

        /// <summary>
        /// Searches only the Linux font folders, so on Windows or macOS it returns an empty array,
        /// where Unity lists the system's fonts.
        /// </summary>
        public static string[] GetPathsToOSFonts()
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify);
            return new[] { "/usr/share/fonts", "/usr/local/share/fonts", Path.Combine(home, ".fonts") }
                .Where(Directory.Exists)
                .SelectMany(folder => Directory.GetFiles(folder, "*", new EnumerationOptions { RecurseSubdirectories = true }))
                .Where(path => Extensions.Contains(Path.GetExtension(path).ToLowerInvariant()))
                .ToArray();
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color clear => new Color(0f, 0f, 0f, 0f);
        public static Color white => new Color(1f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[Log] " + message);
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// There is no browser to hand the URL to, so it is printed.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);

        internal static void Quit() => quitting?.Invoke();
    }

    /// <summary>
    /// Kept as a JSON file in the user's config folder, so that a saved value survives a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData,
            Environment.SpecialFolderOption.DoNotVerify), "unity3d", "PlayerPrefs.json");

        private static Dictionary<string, string> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string value) ? value : defaultValue;

        /// <summary>
        /// Only Save writes the file. Unity also saves on quit, but here values set without Save
        /// are lost when the process exits.
        /// </summary>
        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Player.live.OfType<T>().ToArray();
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute
    {
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }

    public enum RuntimeInitializeLoadType
    {
        SubsystemRegistration
    }

    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }

    /// <summary>
    /// The engine's loop, driven by the host: Frame runs one frame, Quit ends the run.
    /// </summary>
    public static class Player
    {
        internal static readonly List<Object> live = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        private static bool running;

        /// <summary>
        /// Before the first frame of a run, calls every [RuntimeInitializeOnLoadMethod] method.
        /// Then Start for each new behaviour, Update for each live one, the coroutines and the
        /// tweens.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            if (!running)
            {
                running = true;
                Time.time = 0f;
                // These run at the first Frame, after the host has already built its objects, and
                // whatever their load type. Unity runs SubsystemRegistration methods before the
                // first scene loads.
                foreach (MethodInfo method in RuntimeInitializers()) method.Invoke(null, null);
            }
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // Awake and OnEnable are never called in this stub, whereas Unity calls them when a
            // component is added and enabled.
            foreach (MonoBehaviour behaviour in live.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.started || behaviour == null) continue;
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in live.OfType<MonoBehaviour>().ToArray())
                if (behaviour != null) Call(behaviour, "Update");
            foreach (Coroutine coroutine in coroutines.ToArray()) coroutine.Step();
            coroutines.RemoveAll(coroutine => coroutine.Done);
            Tween.AdvanceAll(deltaTime);
        }

        /// <summary>
        /// Raises Application.quitting and destroys every GameObject; the next Frame starts a new
        /// run.
        /// </summary>
        public static void Quit()
        {
            Application.Quit();
            foreach (GameObject gameObject in live.OfType<GameObject>().ToArray()) Object.Destroy(gameObject);
            live.Clear();
            coroutines.Clear();
            Tween.active.Clear();
            running = false;
        }

        internal static void Call(MonoBehaviour behaviour, string message) =>
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);

        private static IEnumerable<MethodInfo> RuntimeInitializers() =>
            AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => assembly.GetReferencedAssemblies().Any(reference => reference.Name == "UnityEngine"))
                .SelectMany(assembly => assembly.GetTypes())
                .SelectMany(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(method => method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// Always true here, unlike Unity, where a default Scene, the one every GameObject in this
        /// stub reports, is not valid.
        /// </summary>
        public bool IsValid() => true;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Image : Component
    {
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.TextCore.LowLevel
{
    public enum GlyphRenderMode
    {
        SDFAA
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        private static readonly HttpClient Http = new HttpClient();
        private readonly string url;

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        public Result result { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url);

        public AsyncOperation SendWebRequest() => new AsyncOperation(Send());

        /// <summary>
        /// http and https go through HttpClient; file:// is read from disk and is done at once.
        /// </summary>
        private async Task Send()
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    downloadHandler.text = File.ReadAllText(uri.LocalPath);
                }
                else
                {
                    using (HttpResponseMessage response = await Http.GetAsync(uri))
                    {
                        downloadHandler.text = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            result = Result.ProtocolError;
                            error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                            return;
                        }
                    }
                }
                result = Result.Success;
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
        }

        /// <summary>
        /// Empty here, whereas in Unity Dispose releases the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }
}

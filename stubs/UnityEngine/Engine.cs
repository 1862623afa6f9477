// Stand-in of the Unity engine, not Unity's code: the player loop, time, input, logging, the camera,
// raycasts and the plain components the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// One frame as the host runs it: a pending scene load, Start for new scripts, Update for all,
    /// then coroutines, the async load's progress, and the end of the frame's input.
    /// </summary>
    public static class PlayerLoop
    {
        public static void RunFrame(float deltaTime)
        {
            SceneManager.LoadPending();
            Time.deltaTime = deltaTime;
            var routines = MonoBehaviour.coroutines.ToList();

            List<MonoBehaviour> fresh;
            while ((fresh = Scripts().Where(m => !m.started).ToList()).Count > 0)
                foreach (var script in fresh)
                {
                    script.started = true;
                    script.Call("Start");
                }

            foreach (var script in Scripts().ToList())
                if (script && script.gameObject.activeInHierarchy)
                    script.Call("Update");

            foreach (var entry in routines)
            {
                var more = false;
                try
                {
                    more = entry.owner && entry.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }

                if (!more)
                    MonoBehaviour.coroutines.Remove(entry);
            }

            SceneManager.AdvanceAsync();
            Input.EndFrame();
        }

        private static IEnumerable<MonoBehaviour> Scripts() =>
            GameObject.ActiveComponents<MonoBehaviour>(GameObject.all).Where(m => m.awoken);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>Key presses and clicks last the one frame that follows the host's call.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool leftButtonDown;

        public static Vector3 mousePosition { get; private set; }
        public static bool anyKey => keysDown.Count > 0 || leftButtonDown;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && leftButtonDown;

        /// <summary>The host presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        /// <summary>The host clicks the left button at a screen point for the next frame.</summary>
        public static void Click(Vector3 screenPosition)
        {
            leftButtonDown = true;
            mousePosition = screenPosition;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            leftButtonDown = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => LogError(exception.GetType().Name + ": " + exception.Message);
    }

    public static class Application
    {
        /// <summary>Raised by Quit: the host ends its run.</summary>
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    /// <summary>An orthographic camera on a 1920 x 1080 screen, the origin at its bottom left.</summary>
    public class Camera : Component
    {
        private const float Width = 1920f, Height = 1080f, OrthographicSize = 5f;

        /// <summary>The camera tagged "MainCamera".</summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        private const float UnitsPerPixel = 2f * OrthographicSize / Height;

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(transform.position + transform.rotation *
                    new Vector3((position.x - Width / 2) * UnitsPerPixel, (position.y - Height / 2) * UnitsPerPixel, 0f),
                transform.rotation * Vector3.forward);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x / UnitsPerPixel + Width / 2, local.y / UnitsPerPixel + Height / 2, local.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction * (1f / direction.magnitude);
        }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>Hits the nearest active box collider along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            var nearest = float.PositiveInfinity;
            foreach (var box in GameObject.ActiveComponents<BoxCollider>(GameObject.all))
            {
                var distance = box.Intersect(ray);
                if (distance >= nearest)
                    continue;
                nearest = distance;
                hit.transform = box.transform;
            }

            return nearest < float.PositiveInfinity;
        }
    }

    public class BoxCollider : Component
    {
        public Vector3 size = Vector3.one;

        /// <summary>The distance along the ray to the box, or infinity for a miss.</summary>
        internal float Intersect(Ray ray)
        {
            var inverse = Quaternion.Inverse(transform.rotation);
            Vector3 origin = inverse * (ray.origin - transform.position), direction = inverse * ray.direction;
            float near = 0f, far = float.PositiveInfinity;
            for (var axis = 0; axis < 3; axis++)
            {
                float half = size[axis] / 2, t1 = (-half - origin[axis]) / direction[axis], t2 = (half - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }

            return near <= far ? near : float.PositiveInfinity;
        }
    }

    public struct LayerMask
    {
        /// <summary>Layer names by number; the host adds the project's own after "Default".</summary>
        public static readonly List<string> layerNames = new List<string> {"Default"};

        public static int NameToLayer(string layerName) => layerNames.IndexOf(layerName);
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class AudioSource : Component
    {
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public class Material : Object { }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class AsyncOperation
    {
        internal int sceneBuildIndex;

        public bool  isDone   { get; internal set; }
        public float progress { get; internal set; }
    }
}

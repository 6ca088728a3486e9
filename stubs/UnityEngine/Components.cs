// Stand-in for the Unity engine's components: colliders and plain physics, renderers, animators, cameras and audio.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    // A collider's box in the world: centre, axes and half sizes.
    struct Box
    {
        public Vector3 c;
        public Vector3[] axes;
        public float[] half;

        public static Box Of(Collider col)
        {
            var t = col.transform;
            var bc = col as BoxCollider;
            // Anything that is not a BoxCollider is taken as a unit box at the transform, whatever
            // its shape; Unity gives sphere, capsule and mesh colliders their own shapes.
            Vector3 size = bc != null ? bc.size : Vector3.one, s = t.lossyScale;
            var r = t.rotation;
            return new Box
            {
                c = t.TransformPoint(bc != null ? bc.center : Vector3.zero),
                axes = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward },
                half = new[] { Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2, Math.Abs(size.z * s.z) / 2 }
            };
        }

        float Radius(Vector3 axis)
        {
            float sum = 0;
            for (int i = 0; i < 3; i++) sum += half[i] * Math.Abs(Vector3.Dot(axes[i], axis));
            return sum;
        }

        // Separating axis test between two boxes.
        public bool Overlaps(Box o)
        {
            var tests = axes.Concat(o.axes).ToList();
            foreach (var a in axes) foreach (var b in o.axes) tests.Add(Vector3.Cross(a, b));
            var d = o.c - c;
            foreach (var axis in tests)
            {
                if (axis.magnitude < 1e-5f) continue;
                var n = axis.normalized;
                if (Math.Abs(Vector3.Dot(d, n)) > Radius(n) + o.Radius(n)) return false;
            }
            return true;
        }

        // Distance along a ray to where it enters the box, or null.
        public float? Enter(Vector3 origin, Vector3 dir)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            var d = c - origin;
            for (int i = 0; i < 3; i++)
            {
                float e = Vector3.Dot(axes[i], d), f = Vector3.Dot(axes[i], dir);
                if (Math.Abs(f) > 1e-7f)
                {
                    float t1 = (e + half[i]) / f, t2 = (e - half[i]) / f;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                    if (tmin > tmax) return null;
                }
                else if (Math.Abs(e) > half[i]) return null;
            }
            return tmin >= 0 ? tmin : (float?)null;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            var dir = direction.normalized;
            float best = maxDistance;
            foreach (var col in Host.Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                var t = Box.Of(col).Enter(origin, dir);
                if (t.HasValue && t.Value <= best)
                {
                    best = t.Value;
                    hitInfo = new RaycastHit { point = origin + dir * t.Value, collider = col };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "LimitWalls", "Personagem", "Destaque" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimationClip this[string name] { get { clips.TryGetValue(name, out var c); return c; } set { clips[name] = value; } }
    }

    public class AnimationClip : Object { }

    // Keeps its values; no animation is drawn.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        public bool isInitialized { get { return enabled && gameObject.activeInHierarchy; } }
        public void SetInteger(string name, int value) { integers[name] = value; }
    }

    public enum TransparencySortMode { Default, Perspective, Orthographic, CustomAxis }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5;
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;
        public Color backgroundColor;
        public TransparencySortMode transparencySortMode;

        public static Camera main
        {
            // The tagged object's Camera is returned even when it is disabled; Unity returns the
            // first enabled camera with that tag.
            get { var g = GameObject.FindGameObjectWithTag("MainCamera"); return g != null ? g.GetComponent<Camera>() : null; }
        }

        /// <summary>
        /// Always Screen.width over Screen.height and cannot be set; in Unity the aspect follows
        /// the camera's own pixel size and can be set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hy = orthographic ? orthographicSize : l.z * TanHalf, hx = hy * aspect;
            return new Vector3((l.x / hx + 1) / 2 * Screen.width, (l.y / hy + 1) / 2 * Screen.height, l.z);
        }

        // Left, right, bottom, top, near and far, their normals pointing inwards, as Unity gives them.
        internal Plane[] FrustumPlanes()
        {
            var r = transform.rotation;
            Vector3 pos = transform.position, fwd = transform.forward, right = transform.right, up = transform.up;
            float ty = orthographic ? 0 : TanHalf, tx = ty * aspect, hy = orthographic ? orthographicSize : 0, hx = hy * aspect;
            return new[]
            {
                new Plane(r * new Vector3(1, 0, tx), pos - right * hx),
                new Plane(r * new Vector3(-1, 0, tx), pos + right * hx),
                new Plane(r * new Vector3(0, 1, ty), pos - up * hy),
                new Plane(r * new Vector3(0, -1, ty), pos + up * hy),
                new Plane(fwd, pos + fwd * nearClipPlane),
                new Plane(-fwd, pos + fwd * farClipPlane),
            };
        }
    }

    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera) { return camera.FrustumPlanes(); }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound is made, and isPlaying stays true until Stop; in Unity it turns false once a
        /// clip ends on its own.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Does nothing here; Unity plays the clip once over whatever is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }
}

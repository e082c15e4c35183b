// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour and the components the game reaches): names, parent/child paths, transforms,
// activation, Instantiate, DontDestroyOnLoad and FindObjectOfType. Scenes are not written:
// GameObject.Find makes the object at a path on its first lookup, and GetComponent adds a component
// the object lacks. It is not an engine rebuild.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        // As in Unity: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_destroyed;
            bool bNull = b is null || b.m_destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && m_destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Unity clones any Object, a lone component included, but here the original must be a
        /// GameObject or the cast throws InvalidCastException.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = (GameObject)original;
            GameObject copy = source.Clone();
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Awaken();
            return copy;
        }

        /// <summary>
        /// Unity also takes a component and keeps only root objects, warning on a child. Here the
        /// target must be a GameObject, and a child marks its whole root hierarchy as kept.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).transform.root.gameObject.m_persistent = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject root in EngineLoop.Roots())
            {
                Component c = root.FindInChildren(type);
                if (c != null) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_persistent;
        internal bool m_prefab;
        readonly Transform m_transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            m_prefab = prefab;
            m_transform = new Transform();
            m_transform.Attach(this);
            m_components.Add(m_transform);
            if (!prefab) EngineLoop.AddRoot(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }

        internal bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || m_prefab || !m_activeSelf) return false;
                Transform parent = m_transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        internal string path
        {
            get
            {
                Transform parent = m_transform.parent;
                return parent == null ? name : parent.gameObject.path + "/" + name;
            }
        }

        // The scene's object at the path, made with its parents on the first lookup. As in Unity an
        // inactive object is not found.
        public static GameObject Find(string name)
        {
            // Unity searches the whole hierarchy for a name with no slash. Here a single name
            // matches only a root object, and a new root with that name is made if none matches.
            string[] parts = name.Trim('/').Split('/');
            GameObject current = null;
            foreach (GameObject root in EngineLoop.Roots())
            {
                if (root.name == parts[0])
                {
                    current = root;
                    break;
                }
            }
            if (current == null) current = new GameObject(parts[0]);
            for (int i = 1; i < parts.Length; i++)
            {
                GameObject child = current.transform.FindChild(parts[i]);
                if (child == null)
                {
                    child = new GameObject(parts[i]);
                    child.transform.SetParentKeepLocal(current.transform);
                }
                current = child;
            }
            return current.activeInHierarchy ? current : null;
        }

        // A scene object made by a lookup has every component it is asked for: a missing one is added.
        public T GetComponent<T>() where T : Component
        {
            Component c = GetExisting(typeof(T));
            return c != null ? (T)c : AddComponent<T>();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            m_components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.AddBehaviour(mb);
                if (activeInHierarchy) mb.Awaken();
            }
            return c;
        }

        internal Component GetExisting(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            }
            return null;
        }

        internal Component FindInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            Component c = GetExisting(type);
            if (c != null) return c;
            foreach (Transform child in m_transform.m_children)
            {
                c = child.gameObject.FindInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>
        /// Unity sends OnEnable or OnDisable to the behaviours when activation changes. Here
        /// turning an object off sends nothing, and turning it on only gives Awake to behaviours
        /// that have not had it.
        /// </summary>
        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            if (value) Awaken();
        }

        // Awake for the behaviours that have not had it, once their object is active.
        internal void Awaken()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.Awaken();
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.Awaken();
            }
        }

        internal void SendMessage(string methodName, object value)
        {
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb) EngineLoop.Invoke(mb, methodName, value);
            }
        }

        // Legacy component shortcuts the game still uses.
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        // A prefab is a blank: its copy is an object with its transform.
        internal GameObject Clone()
        {
            GameObject copy = new GameObject(name, false);
            copy.m_activeSelf = m_activeSelf;
            copy.transform.CopyLocal(m_transform);
            return copy;
        }

        internal void DestroyNow()
        {
            if (m_destroyed) return;
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in m_components)
            {
                c.m_destroyed = true;
            }
            m_destroyed = true;
            Transform parent = m_transform.parent;
            if (parent != null) parent.m_children.Remove(m_transform);
            else EngineLoop.RemoveRoot(this);
        }
    }

    public class Component : Object
    {
        GameObject m_gameObject;

        internal void Attach(GameObject go) { m_gameObject = go; }

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        // The object's path, as the screen prints it.
        internal string path { get { return m_gameObject.path; } }
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = new Vector3(1f, 1f, 1f);

        public Transform parent { get { return m_parent; } }

        internal Transform root { get { return m_parent == null ? this : m_parent.root; } }

        public Vector3 position
        {
            get
            {
                if (m_parent == null) return m_localPosition;
                return m_parent.TransformPoint(m_localPosition);
            }
            set
            {
                if (m_parent == null) m_localPosition = value;
                else m_localPosition = m_parent.InverseTransformPoint(value);
            }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 forward = worldPosition - position;
            if (forward == Vector3.zero) return;
            rotation = Quaternion.LookRotation(forward);
        }

        Vector3 TransformPoint(Vector3 local)
        {
            Vector3 scaled = new Vector3(local.x * m_localScale.x, local.y * m_localScale.y, local.z * m_localScale.z);
            return position + Quaternion.Rotate(rotation, scaled);
        }

        Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 v = Quaternion.Rotate(Quaternion.Inverse(rotation), world - position);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        internal GameObject FindChild(string childName)
        {
            foreach (Transform child in m_children)
            {
                if (child.gameObject.name == childName) return child.gameObject;
            }
            return null;
        }

        internal void SetParentKeepLocal(Transform newParent)
        {
            if (m_parent == null) EngineLoop.RemoveRoot(gameObject);
            else m_parent.m_children.Remove(this);
            m_parent = newParent;
            newParent.m_children.Add(this);
        }

        internal void CopyLocal(Transform other)
        {
            m_localPosition = other.m_localPosition;
            m_localRotation = other.m_localRotation;
            m_localScale = other.m_localScale;
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        /// <summary>
        /// Unlike Unity, turning a MonoBehaviour on or off sends it no OnEnable or OnDisable; only
        /// a subclass's OnEnabledChanged override reacts.
        /// </summary>
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                OnEnabledChanged();
            }
        }

        // The components a player sees print their changes.
        internal virtual void OnEnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        internal void Awaken()
        {
            if (m_awoken) return;
            m_awoken = true;
            EngineLoop.Invoke(this, "Awake", null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = EngineLoop.InvokeRoutine(this, methodName, value);
            return routine == null ? null : EngineLoop.StartRoutine(this, routine, methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartRoutine(this, routine, null);
        }

        public void StopCoroutine(string methodName)
        {
            EngineLoop.StopRoutines(this, c => c.m_methodName == methodName);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal float m_resumeTime;
        internal int m_lastFrame;
        internal bool m_done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public class Renderer : Component
    {
        Material m_material;

        public bool enabled { get; set; } = true;

        public Material material
        {
            // The first read makes an empty Material with no texture, where Unity returns a copy
            // of the renderer's shared material.
            get { return m_material ?? (m_material = new Material()); }
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);
    }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        readonly string m_text;

        internal TextAsset(string text) { m_text = text; }

        public string text { get { return m_text; } }
    }

    public sealed class Mesh : Object
    {
        public Vector2[] uv { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_mesh;

        /// <summary>
        /// The first read gives a new empty Mesh whose uv is null, not a copy of a shared mesh as
        /// in Unity.
        /// </summary>
        public Mesh mesh { get { return m_mesh ?? (m_mesh = new Mesh()); } }
    }

    public sealed class Light : Behaviour { }

    public sealed class GUITexture : Behaviour
    {
        public Rect pixelInset { get; set; }
    }

    public enum WrapMode
    {
        Loop = 2,
    }

    public sealed class AnimationState
    {
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    // The animation clips are art: each named state keeps its time and wrap mode, and Play
    // starts nothing.
    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // Unity returns null for a name with no clip; here any name gets a new state with
                // time 0, which is kept.
                if (!m_states.TryGetValue(name, out s))
                {
                    s = new AnimationState();
                    m_states[name] = s;
                }
                return s;
            }
        }

        public bool Play(string animation)
        {
            return true;
        }
    }

    public sealed class ParticleSystem : Component
    {
        public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);
        public float startSize { get; set; } = 1f;

        public void Play() { EngineLoop.Show("particles " + path); }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }

    // A perspective camera with Unity's default 60 degree vertical field of view, looking along its
    // local +z; the ray through a screen point and the screen point of a world point are inverses.
    public sealed class Camera : Behaviour
    {
        const float FieldOfView = 60f;

        public static Camera main
        {
            get
            {
                // Unity returns the first enabled camera tagged MainCamera; here it is the object
                // named Main Camera. Find and GetComponent create what is missing, so that object
                // and its Camera are made on first use.
                GameObject go = GameObject.Find("Main Camera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        float TanHalf { get { return (float)Math.Tan(FieldOfView * Mathf.Deg2Rad / 2f); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float nx = pos.x / Screen.width * 2f - 1f;
            float ny = pos.y / Screen.height * 2f - 1f;
            Vector3 local = new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1f);
            // Unity starts this ray on the near clip plane; here it starts at the camera's own
            // position.
            return new Ray(transform.position, Quaternion.Rotate(transform.rotation, local));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Rotate(Quaternion.Inverse(transform.rotation), position - transform.position);
            float z = local.z == 0f ? 1E-06f : local.z;
            float sx = (local.x / (z * TanHalf * Aspect) + 1f) / 2f * Screen.width;
            float sy = (local.y / (z * TanHalf) + 1f) / 2f * Screen.height;
            return new Vector3(sx, sy, local.z);
        }
    }
}

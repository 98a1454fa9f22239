// Stand-in for UnityEngine.GameObject: a node of the scene holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_isAsset;
        [NonSerialized] internal bool m_dontDestroyOnLoad;
        internal bool m_activeSelf = true;
        int m_layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(new Transform());
            PlayerLoop.AddRoot(this);
            foreach (Type type in components)
                AddComponent(type);
        }

        internal GameObject(string name, Transform transform, bool isAsset)
        {
            this.name = name;
            m_isAsset = isAsset;
            Attach(transform);
        }

        internal void Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
        }

        public Transform transform
        {
            get { return m_components.Count > 0 ? (Transform)m_components[0] : null; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public string tag { get; set; } = "Untagged";

        public int layer
        {
            get { return m_layer; }
            set { m_layer = value; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return !m_isAsset && activeInTree; }
        }

        internal bool activeInTree
        {
            get
            {
                if (!m_activeSelf || m_destroyed)
                    return false;
                Transform parent = transform.parent;
                return (object)parent == null || parent.gameObject.activeInTree;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive)
                PlayerLoop.Activate(this);
            else if (wasActive && !isActive)
                PlayerLoop.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform))
                    transform.ReplaceWith(new RectTransform());
                return transform;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                        AddComponent(required);
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            PlayerLoop.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_components)
            {
                if (type.IsInstanceOfType(component) && !component.m_destroyed)
                    return component;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in m_components)
            {
                if (component is T match && !component.m_destroyed)
                    found.Add(match);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectInChildren(transform, false, found, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(transform, includeInactive, found, false);
            return found.ToArray();
        }

        static bool CollectInChildren<T>(Transform node, bool includeInactive, List<T> found, bool firstOnly)
        {
            GameObject go = node.gameObject;
            if (!includeInactive && !go.activeInTree)
                return false;
            foreach (Component component in go.m_components)
            {
                if (component is T match && !component.m_destroyed)
                {
                    found.Add(match);
                    if (firstOnly)
                        return true;
                }
            }
            for (int i = 0; i < node.m_children.Count; i++)
            {
                if (CollectInChildren(node.m_children[i], includeInactive, found, firstOnly))
                    return true;
            }
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform node = transform; (object)node != null; node = node.parent)
            {
                if (!node.gameObject.activeInTree)
                    continue;
                T found = node.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component component in m_components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !component.m_destroyed)
                    received |= PlayerLoop.CallByName(behaviour, methodName, value);
            }
            if (!received)
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            go.AddComponent(type == PrimitiveType.Sphere ? typeof(SphereCollider) : type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder ? typeof(CapsuleCollider) : typeof(BoxCollider));
            return go;
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            bool fromRoot = name.StartsWith("/");
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                if (go.activeInHierarchy && MatchesPath(go.transform, path, fromRoot))
                    return go;
            }
            return null;
        }

        static bool MatchesPath(Transform node, string[] path, bool fromRoot)
        {
            int i = path.Length - 1;
            for (; i >= 0 && path[i].Length > 0; i--)
            {
                if ((object)node == null || node.name != path[i])
                    return false;
                node = node.parent;
            }
            return !fromRoot || (object)node == null;
        }
    }
}

// Stand-in for the Unity engine (not the real engine): GameObject - name, transform, active state,
// components (AddComponent honours RequireComponent, GetComponent matches base classes and interfaces),
// SendMessage and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a GameObject's components in one list, with its own Transform attached first, and
    /// answers component lookups, activity, messages and Find from that list and the registry kept
    /// by Player.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool isPrefab;
        internal bool kept;
        private readonly Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Player.Register(this);
            _transform = (Transform)Attach(typeof(Transform));
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public bool activeInHierarchy
        {
            get { return activeFlag && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { Player.ChangeActive(this, value, false); }
        }

        public void SetActiveRecursively(bool state)
        {
            Player.ChangeActive(this, state, true);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.type) == null)
                    AddComponent(require.type);
            var component = Attach(componentType);
            var behaviour = component as MonoBehaviour;
            if (behaviour != null)
                Player.Wake(behaviour);
            return component;
        }

        // Adds a new instance without waking it.
        internal Component Attach(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.owner = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        /// <summary>Self first, then the active children, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            var found = GetComponent(typeof(T));
            if (found != null)
                return (T)(object)found;
            for (var i = 0; i < _transform.childCount; i++)
            {
                var inChild = _transform.GetChild(i).gameObject.GetComponentInChildren<T>();
                if (inChild != null)
                    return inChild;
            }
            return default(T);
        }

        /// <summary>Calls the method of that name (private too) on every component that has one.</summary>
        public void SendMessage(string methodName, object value)
        {
            var received = false;
            foreach (var c in components.ToArray())
                received |= Messages.Send(c, methodName, value);
            if (!received)
                Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
        }

        /// <summary>The first active object of the scene (or kept) with that name.</summary>
        public static GameObject Find(string name)
        {
            // A name is matched whole here, while Unity's Find reads a name containing "/" as a
            // path through the hierarchy.
            foreach (var go in Player.objects)
                if (go.name == name && !go.destroyed && go.activeInHierarchy)
                    return go;
            return null;
        }

        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject> { this };
            for (var i = 0; i < list.Count; i++)
                for (var j = 0; j < list[i]._transform.childCount; j++)
                    list.Add(list[i]._transform.GetChild(j).gameObject);
            return list;
        }

        internal List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var c in components)
            {
                var behaviour = c as MonoBehaviour;
                if (behaviour != null)
                    list.Add(behaviour);
            }
            return list;
        }
    }
}

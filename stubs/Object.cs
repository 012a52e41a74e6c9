// Stand-in for the Unity engine (not the real engine): UnityEngine.Object - the base of every engine
// object, null comparison of destroyed objects, Destroy / DestroyImmediate / DontDestroyOnLoad and
// Instantiate (deep copy of a GameObject hierarchy).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object: holds the name and the destroyed flag that ==, Destroy and
    /// Instantiate work with.
    /// </summary>
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            var aNull = (object)a == null || a.destroyed;
            var bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>Takes effect at the end of the frame (children and coroutines go too).</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Player.destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
                Player.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var component = target as Component;
            var go = component != null ? component.gameObject : target as GameObject;
            if (go != null)
                go.kept = true;
        }

        public static Object Instantiate(Object original)
        {
            return Copy(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Copy(original, position, rotation);
        }

        // Deep copy: every component a new instance (field initialisers run), public fields copied
        // (references into the copied hierarchy point at the copies), non-public fields fresh.
        private static Object Copy(Object original, Vector3? position, Quaternion? rotation)
        {
            var component = original as Component;
            var source = component != null ? component.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.eulerAngles = rotation.HasValue ? rotation.Value.eulerAngles : source.transform.eulerAngles;

            foreach (var pair in map)
            {
                var from = pair.Key as Component;
                if (from != null && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            }
            foreach (var go in copy.Subtree())
                foreach (var behaviour in go.Behaviours())
                    Player.Wake(behaviour);
            return component != null ? map[component] : copy;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.activeFlag = source.activeFlag;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyLocal(source.transform);
            foreach (var c in source.components)
                if (!(c is Transform))
                    map[c] = go.Attach(c.GetType());
            if (parent != null)
                go.transform.Attach(parent);
            for (var i = 0; i < source.transform.childCount; i++)
                CloneTree(source.transform.GetChild(i).gameObject, go.transform, map);
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType))
                    continue;
                field.SetValue(to, Remap(field.GetValue(from), map));
            }
            var behaviour = from as Behaviour;
            if (behaviour != null)
                ((Behaviour)to).enabledFlag = behaviour.enabledFlag;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            var obj = value as Object;
            Object mapped;
            if (obj != null && map.TryGetValue(obj, out mapped))
                return mapped;
            // Arrays get a new copy element by element, but any other reference, a List for one,
            // stays shared with the original, whereas Unity gives the copy its own serialized
            // List.
            var array = value as Array;
            if (array == null)
                return value;
            var copy = (Array)array.Clone();
            for (var i = 0; i < copy.Length; i++)
                copy.SetValue(Remap(copy.GetValue(i), map), i);
            return copy;
        }
    }
}

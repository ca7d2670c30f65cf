// Stand-in for Unity's engine (UnityEngine): Instantiate's clone. The object is copied with its
// children; each component is made new (its field initialisers run) and gets copies of the
// serialised fields, public or [SerializeField], with [Serializable] classes, structs, arrays and
// lists copied deeply. References to objects inside the original point to the clone's own parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object Skip = new object();

        public static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            PlayerLoop.BeginLoad();
            GameObject clone = CloneTree(original, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            clone.name = original.name + "(Clone)";
            if (position.HasValue)
                clone.transform.position = position.Value;
            if (rotation.HasValue)
                clone.transform.rotation = rotation.Value;
            PlayerLoop.EndLoad();
            return clone;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            clone.tag = original.tag;
            clone.layer = original.layer;
            clone.SetActiveQuietly(original.activeSelf);
            clone.transform.SetParent(parent, false);
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component component in original.components.Skip(1))
                map[component] = clone.AddComponent(component.GetType());
            for (int i = 0; i < original.transform.childCount; i++)
                CloneTree(original.transform.GetChild(i).gameObject, clone.transform, map);
            return clone;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                        continue;
                    object value = Copy(field.GetValue(from), map);
                    if (value != Skip)
                        field.SetValue(to, value);
                }
            }
        }

        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            // A null field stays null here; Unity's serializer has no null for [Serializable]
            // class fields and gives a new default instance instead.
            if (value == null)
                return null;
            Type type = value.GetType();
            Object unityObject = value as Object;
            if (unityObject != null)
            {
                Object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
            }
            if (type.IsPrimitive || type.IsEnum || value is string)
                return value;
            // Arrays of arrays and lists of lists are copied too; Unity does not serialise those,
            // so its clone keeps the new component's initial values for them.
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                    copy.SetValue(Copy(source.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(Copy(item, map));
                return copy;
            }
            bool serializable = type.IsDefined(typeof(SerializableAttribute), false);
            if (type.IsValueType && !serializable)
                return value;
            if (!serializable || typeof(Delegate).IsAssignableFrom(type))
                return Skip;
            // The copy keeps the value's runtime type; Unity without [SerializeReference] rebuilds
            // by the field's declared type, turning a derived instance into the base type.
            object deep = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, deep, type, map);
            return deep;
        }
    }
}

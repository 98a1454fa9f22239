// Stand-in for Unity's cloning: Instantiate copies an object tree with its components and their serialized fields, references inside the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCopier
    {
        static readonly object Skip = new object();
        static readonly Assembly Engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component)
                source = ((Component)original).gameObject;
            if ((object)source == null)
            {
                Object clone = (Object)CreateInstance(original.GetType());
                map[original] = clone;
                CopyFields(original, clone, map);
                clone.name = original.name + "(Clone)";
                return clone;
            }

            List<KeyValuePair<Component, Component>> components = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(source, map, components);
            foreach (KeyValuePair<Component, Component> pair in components)
                CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";

            PlayerLoop.AddRoot(copy);
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;

            PlayerLoop.Register(copy);
            if (copy.activeInHierarchy)
                PlayerLoop.Activate(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> components)
        {
            GameObject copy = null;
            foreach (Component component in source.m_components)
            {
                Component clone = (Component)CreateInstance(component.GetType());
                if ((object)copy == null)
                {
                    copy = new GameObject(source.name, (Transform)clone, false);
                    copy.m_activeSelf = source.m_activeSelf;
                    copy.layer = source.layer;
                }
                else
                {
                    copy.Attach(clone);
                }
                map[component] = clone;
                components.Add(new KeyValuePair<Component, Component>(component, clone));
            }
            map[source] = copy;
            foreach (Transform child in source.transform.m_children)
                CopyTree(child.gameObject, map, components).transform.Link(copy.transform);
            return copy;
        }

        static object CreateInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                bool engine = type.Assembly == Engine;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || (!engine && !IsSerialized(field)))
                        continue;
                    object value = CopyValue(field.GetValue(source), map, engine);
                    if (value != Skip)
                        field.SetValue(target, value);
                }
            }
        }

        static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral)
                return false;
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                return false;
            return IsSerializableType(field.FieldType);
        }

        static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            // Element types are checked recursively, so a list of lists or a list of arrays counts
            // as serialized and is copied here. Unity's serializer does not handle such nested
            // collections and skips the field.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(type.GetGenericArguments()[0]);
            if (type.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
                return false;
            return type.Assembly == Engine || type.IsSerializable;
        }

        static object CopyValue(object value, Dictionary<object, object> map, bool engine)
        {
            if (value == null)
                return null;
            Type type = value.GetType();
            if (value is Object obj)
                return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            if (type.IsPrimitive || type.IsEnum || type.IsValueType || value is string)
                return value;
            if (value is Delegate)
                return engine ? null : Skip;
            // A plain object reached twice maps to one shared copy here, which keeps shared
            // references and cycles. Unity's serializer stores such non-Object classes by value,
            // so without SerializeReference each field in the clone gets its own copy.
            if (map.TryGetValue(value, out object existing))
                return existing;
            if (value is Array array)
            {
                if (array.Rank != 1)
                    return engine ? value : Skip;
                Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = arrayCopy;
                for (int i = 0; i < array.Length; i++)
                {
                    object item = CopyValue(array.GetValue(i), map, engine);
                    arrayCopy.SetValue(item == Skip ? null : item, i);
                }
                return arrayCopy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList listCopy = (IList)Activator.CreateInstance(type);
                map[value] = listCopy;
                foreach (object element in (IList)value)
                {
                    object item = CopyValue(element, map, engine);
                    if (item != Skip && !(element is Delegate))
                        listCopy.Add(item);
                }
                return listCopy;
            }
            if (type.Assembly == Engine || (type.IsSerializable && type.Assembly != typeof(object).Assembly))
            {
                object copy = CreateInstance(type);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return engine ? value : Skip;
        }
    }
}

// Stand-in for the engine's object copying behind Instantiate (engine absent): serialized fields copied, references inside the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name);
            map[source] = clone;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.activeSelfValue = source.activeSelfValue;
            if (source.transform is RectTransform)
            {
                clone.AddComponent(typeof(RectTransform));
            }
            Transform from = source.transform;
            Transform to = clone.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform fromRect && to is RectTransform toRect)
            {
                toRect.sizeDelta = fromRect.sizeDelta;
                toRect.pivot = fromRect.pivot;
                toRect.anchorMin = fromRect.anchorMin;
                toRect.anchorMax = fromRect.anchorMax;
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectValue = clone;
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledValue = b.enabledValue;
                }
                clone.components.Add(copy);
                map[c] = copy;
                Engine.ComponentAdded(copy);
            }
            foreach (Transform child in from.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.parentValue = to;
                to.children.Add(childClone.transform);
            }
            return clone;
        }

        static bool IsEngineType(Type type)
        {
            string ns = type.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro") || ns.StartsWith("DG.");
        }

        /// <summary>
        /// The fields the engine serializes: public or [SerializeField] instance fields of game types
        /// (not [NonSerialized], not readonly); every instance field of the engine's own stand-in types.
        /// </summary>
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
                {
                    continue;
                }
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !engine)
                    {
                        continue;
                    }
                    if (engine || (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))))
                    {
                        fields.Add(f);
                    }
                }
            }
            FieldInfo[] result = fields.ToArray();
            fieldCache[type] = result;
            return result;
        }

        /// <summary>
        /// The engine's serializer never leaves a serialized field of a game type null: strings read
        /// as empty, arrays and lists as empty, serializable classes and events as new instances.
        /// </summary>
        internal static void InitSerialized(object target, int depth)
        {
            if (depth > 7 || IsEngineType(target.GetType()))
            {
                return;
            }
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null)
                {
                    continue;
                }
                Type type = f.FieldType;
                if (type == typeof(string))
                {
                    f.SetValue(target, "");
                }
                else if (type.IsArray && type.GetArrayRank() == 1)
                {
                    f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(target, Activator.CreateInstance(type));
                }
                else if (typeof(Events.UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    f.SetValue(target, Activator.CreateInstance(type));
                }
                else if (type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type)
                    && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null
                    && !(type.Namespace ?? "").StartsWith("System"))
                {
                    object value = Activator.CreateInstance(type);
                    InitSerialized(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            // Delegates are passed over by reference, so a public or [SerializeField] delegate
            // field in the copy calls the same target; Unity does not serialize delegates, so its
            // clone keeps whatever the constructor set.
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate || type.IsPointer)
            {
                return value;
            }
            if (type.IsValueType)
            {
                if (!type.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(type) || type.Namespace == "System")
                {
                    return value;
                }
                object boxed = value;
                CopyFields(value, boxed, map);
                return boxed;
            }
            if (map.TryGetValue(value, out object done))
            {
                return done;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            // List matches Unity, but HashSet here and Dictionary below are deep-copied too; Unity
            // serializes neither, so in its clone such fields keep the values the constructor set.
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(HashSet<>)))
            {
                object copy = Activator.CreateInstance(type);
                map[value] = copy;
                MethodInfo add = type.GetMethod("Add");
                foreach (object item in (IEnumerable)value)
                {
                    add.Invoke(copy, new[] { CopyValue(item, map) });
                }
                return copy;
            }
            if (value is IDictionary dictionary && type.IsGenericType)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (DictionaryEntry entry in dictionary)
                {
                    copy[CopyValue(entry.Key, map)] = CopyValue(entry.Value, map);
                }
                return copy;
            }
            // The copy takes the value's runtime type, so a derived instance stays derived; Unity,
            // without [SerializeReference], serializes a field by its declared type and keeps only
            // the base part.
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.Namespace.StartsWith("System"))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}

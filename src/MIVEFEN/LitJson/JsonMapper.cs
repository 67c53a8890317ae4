/*
 * Converts between JSON text and .NET objects. ToObject has the LitJson package parse the text
 * into its JsonData tree, and ReadValue then walks that tree against the target type. ToJson walks
 * the object with WriteValue and emits tokens through a package writer. Both directions share one
 * member table per type, which GetTypeEntry builds by reflection and keeps in a static cache under
 * a lock, so reflection runs once per type. That table decides which fields and properties are
 * mapped and under which JSON names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using JsonException = global::LitJson.JsonException;
using PackageData = global::LitJson.JsonData;
using PackageMapper = global::LitJson.JsonMapper;
using PackageWriter = global::LitJson.JsonWriter;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Maps objects to and from JSON text. The LitJson package reads and writes the text;
    /// the objects are filled and read here, so that public fields and properties are mapped,
    /// [JsonInclude] members also when they are not public, [JsonIgnore] members never,
    /// and a [JsonAlias] member under its alias (and its own name too if it accepts the original).
    /// </summary>
    public class JsonMapper
    {
        /// <summary>
        /// One mapped field or property. Name is the JSON name (the alias, if one is set) and Type
        /// is the declared type that read values are converted to. Only one of Field or Property is
        /// filled in.
        /// </summary>
        private class MemberEntry
        {
            public string Name;
            public Type Type;
            public FieldInfo Field;
            public PropertyInfo Property;
            public bool CanRead;
            public bool CanWrite;

            public object GetValue(object obj)
            {
                // GetTypeEntry leaves Field null only for properties, so Property is set whenever
                // this branch is taken.
                return Field != null ? Field.GetValue(obj) : Property.GetValue(obj, null);
            }

            public void SetValue(object obj, object value)
            {
                if (Field != null)
                    Field.SetValue(obj, value);
                else
                    Property.SetValue(obj, value, null);
            }
        }

        /// <summary>
        /// Members keeps members in the order they are found, from the most derived type up to its
        /// bases, and writing uses that order. ByJsonName may hold two keys for one member: the
        /// alias and the original name.
        /// </summary>
        private class TypeEntry
        {
            public List<MemberEntry> Members = new List<MemberEntry>();
            public Dictionary<string, MemberEntry> ByJsonName = new Dictionary<string, MemberEntry>();
        }

        /// <summary>
        /// Keyed by the exact type being read or written. Entries are added and never removed.
        /// </summary>
        private static readonly Dictionary<Type, TypeEntry> types = new Dictionary<Type, TypeEntry>();
        /// <summary>
        /// One lock covers both the lookup and the build, so two threads asking for the same new
        /// type do not build it twice.
        /// </summary>
        private static readonly object typesLock = new object();

        public static T ToObject<T>(string json)
        {
            // The package parses the text into its own tree, and ReadValue converts that tree into
            // T.
            return (T)ReadValue(typeof(T), PackageMapper.ToObject(json));
        }

        public static string ToJson(object obj)
        {
            var sb = new StringBuilder();
            // The MIVEFEN JsonWriter derives from the package writer, so it is accepted wherever
            // WriteValue expects a PackageWriter.
            ToJson(obj, new JsonWriter(sb));
            return sb.ToString();
        }

        public static void ToJson(object obj, JsonWriter writer)
        {
            WriteValue(obj, writer);
        }

        #region Reading
        private static object ReadValue(Type type, PackageData data)
        {
            // The null check below runs before Nullable<T> is unwrapped. So int? accepts JSON
            // null, while int throws.
            Type underlying = Nullable.GetUnderlyingType(type);

            if (data == null)
            {
                if (type.IsValueType && underlying == null)
                    throw new JsonException("Can't assign null to an instance of type " + type);
                return null;
            }

            if (underlying != null)
                type = underlying;

            // An object target gets plain values from ToPlainValue instead of a typed conversion.
            if (type == typeof(object))
                return ToPlainValue(data);

            if (data.IsString)
            {
                var text = (string)data;
                if (type == typeof(string))
                    return text;
                // RoundtripKind matches the "o" format that WriteValue uses, so a value written
                // with a trailing Z reads back with Utc kind.
                if (type == typeof(DateTime))
                    return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                throw CantAssign(type, "a string");
            }

            if (data.IsBoolean)
            {
                if (type == typeof(bool))
                    return (bool)data;
                throw CantAssign(type, "a boolean");
            }

            if (data.IsInt || data.IsLong || data.IsDouble)
            {
                // The number is boxed as the kind the package reported: int, long or double.
                object number = data.IsInt ? (object)(int)data : data.IsLong ? (object)(long)data : (double)data;
                // Enums are built only from integral numbers. A double such as 1.5 falls through
                // to the throw, because an enum type is not primitive.
                if (type.IsEnum && !data.IsDouble)
                    return Enum.ToObject(type, number);
                // Convert.ChangeType fits the number to the numeric target. For example, 3 into
                // float gives 3f, and 2.7 into int rounds to 3. Values out of the target's range
                // throw OverflowException.
                if ((type.IsPrimitive && type != typeof(bool) && type != typeof(char)) || type == typeof(decimal))
                    return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
                throw CantAssign(type, "a number");
            }

            if (data.IsArray)
            {
                if (type.IsArray)
                {
                    Type elementType = type.GetElementType();
                    // The array is created with exactly as many elements as the JSON array has,
                    // and each element is read recursively.
                    Array array = Array.CreateInstance(elementType, data.Count);
                    for (int i = 0; i < data.Count; i++)
                        array.SetValue(ReadValue(elementType, data[i]), i);
                    return array;
                }
                if (typeof(IList).IsAssignableFrom(type))
                {
                    // The element type is the first generic argument. A non-generic IList such as
                    // ArrayList gets its elements as plain object values.
                    Type elementType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                    // The list type needs a public parameterless constructor, which
                    // Activator.CreateInstance(type) requires.
                    var list = (IList)Activator.CreateInstance(type);
                    for (int i = 0; i < data.Count; i++)
                        list.Add(ReadValue(elementType, data[i]));
                    return list;
                }
                throw CantAssign(type, "an array");
            }

            if (data.IsObject)
            {
                if (typeof(IDictionary).IsAssignableFrom(type))
                {
                    // The value type is the second generic argument, for example int in
                    // Dictionary<string, int>. Keys are always stored as the JSON key strings.
                    Type valueType = type.IsGenericType ? type.GetGenericArguments()[1] : typeof(object);
                    var dictionary = (IDictionary)Activator.CreateInstance(type);
                    foreach (string key in data.Keys)
                        dictionary[key] = ReadValue(valueType, data[key]);
                    return dictionary;
                }

                // Scalars, strings, dates, enums and arrays cannot be built from a JSON object.
                if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type.IsEnum || type.IsArray)
                    throw CantAssign(type, "an object");

                // The true argument allows a non-public parameterless constructor. Members that
                // are absent from the JSON keep whatever values the constructor gave them.
                object instance = Activator.CreateInstance(type, true);
                TypeEntry entry = GetTypeEntry(type);
                // Each key is looked up by JSON name, so an alias and an accepted original name
                // fill the same member. If both keys are present, the one read last wins. Members
                // without a setter are never filled.
                foreach (string key in data.Keys)
                {
                    MemberEntry member;
                    // Keys the type has no member for are skipped.
                    if (entry.ByJsonName.TryGetValue(key, out member) && member.CanWrite)
                        member.SetValue(instance, ReadValue(member.Type, data[key]));
                }
                return instance;
            }

            // Data of no recognised kind reads as null.
            return null;
        }

        /// <summary>
        /// Recursively turns the tree into strings, bools, int, long or double, List&lt;object&gt;
        /// and Dictionary&lt;string, object&gt;. ReadValue uses it for object targets.
        /// </summary>
        private static object ToPlainValue(PackageData data)
        {
            if (data == null)
                return null;
            if (data.IsString)
                return (string)data;
            if (data.IsBoolean)
                return (bool)data;
            if (data.IsInt)
                return (int)data;
            if (data.IsLong)
                return (long)data;
            if (data.IsDouble)
                return (double)data;
            if (data.IsArray)
            {
                var list = new List<object>();
                for (int i = 0; i < data.Count; i++)
                    list.Add(ToPlainValue(data[i]));
                return list;
            }
            if (data.IsObject)
            {
                var dictionary = new Dictionary<string, object>();
                foreach (string key in data.Keys)
                    dictionary[key] = ToPlainValue(data[key]);
                return dictionary;
            }
            return null;
        }

        private static JsonException CantAssign(Type type, string what)
        {
            // Only builds the exception; the callers in ReadValue throw it.
            return new JsonException(string.Format("Can't assign {0} to an instance of type {1}", what, type));
        }
        #endregion

        #region Writing
        private static void WriteValue(object obj, PackageWriter writer)
        {
            // The checks run in order: scalars first, then IDictionary, then IList, then any other
            // object through its member table. A type that is both a dictionary and a list is
            // therefore written as a JSON object.
            if (obj == null)
            {
                writer.Write((string)null);
                return;
            }

            if (obj is string)
            {
                writer.Write((string)obj);
                return;
            }
            if (obj is bool)
            {
                writer.Write((bool)obj);
                return;
            }
            if (obj is int)
            {
                writer.Write((int)obj);
                return;
            }
            if (obj is long)
            {
                writer.Write((long)obj);
                return;
            }
            if (obj is float)
            {
                writer.Write((float)obj);
                return;
            }
            if (obj is double)
            {
                writer.Write((double)obj);
                return;
            }
            if (obj is decimal)
            {
                writer.Write((decimal)obj);
                return;
            }
            if (obj is ulong)
            {
                writer.Write((ulong)obj);
                return;
            }
            if (obj is char)
            {
                // A char is written as a one-character string.
                writer.Write(obj.ToString());
                return;
            }
            if (obj is Enum || obj is byte || obj is sbyte || obj is short || obj is ushort || obj is uint)
            {
                // Enums and the smaller integer types are widened to long. Enums therefore appear
                // as their numeric value, which ReadValue turns back with Enum.ToObject.
                writer.Write(Convert.ToInt64(obj, CultureInfo.InvariantCulture));
                return;
            }
            if (obj is DateTime)
            {
                // The "o" round-trip format keeps the kind and fractional seconds for reading
                // back.
                writer.Write(((DateTime)obj).ToString("o", CultureInfo.InvariantCulture));
                return;
            }

            var dictionary = obj as IDictionary;
            if (dictionary != null)
            {
                writer.WriteObjectStart();
                foreach (DictionaryEntry item in dictionary)
                {
                    // Keys are turned into strings with the invariant culture, so an int key 5
                    // becomes the property name "5".
                    writer.WritePropertyName(Convert.ToString(item.Key, CultureInfo.InvariantCulture));
                    WriteValue(item.Value, writer);
                }
                writer.WriteObjectEnd();
                return;
            }

            var list = obj as IList;
            if (list != null)
            {
                writer.WriteArrayStart();
                foreach (object item in list)
                    WriteValue(item, writer);
                writer.WriteArrayEnd();
                return;
            }

            writer.WriteObjectStart();
            // Members are written in table order under their JSON name. Properties without a
            // getter are skipped.
            foreach (MemberEntry member in GetTypeEntry(obj.GetType()).Members)
            {
                if (!member.CanRead)
                    continue;
                writer.WritePropertyName(member.Name);
                WriteValue(member.GetValue(obj), writer);
            }
            writer.WriteObjectEnd();
        }
        #endregion

        #region Members
        /// <summary>
        /// Walks from the type up through its base types, stopping before object, and reads each
        /// level's own members. Because the seen set keeps only the first occurrence of a name, a
        /// derived member hides a base member with the same name. At each level, fields are taken
        /// before properties.
        /// </summary>
        private static TypeEntry GetTypeEntry(Type type)
        {
            lock (typesLock)
            {
                TypeEntry entry;
                if (types.TryGetValue(type, out entry))
                    return entry;

                entry = new TypeEntry();
                var seen = new HashSet<string>();
                // NonPublic is included so that [JsonInclude] members can be found; IsMapped drops
                // the non-public ones that lack it.
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(flags))
                    {
                        if (!IsMapped(field, field.IsPublic) || !seen.Add(field.Name))
                            continue;
                        // Fields are always treated as both readable and writable.
                        AddMember(entry, new MemberEntry { Name = field.Name, Type = field.FieldType, Field = field, CanRead = true, CanWrite = true }, field);
                    }

                    foreach (PropertyInfo property in t.GetProperties(flags))
                    {
                        // Indexers cannot be mapped to a single JSON value.
                        if (property.GetIndexParameters().Length > 0)
                            continue;
                        bool included = property.IsDefined(typeof(JsonIncludeAttribute), true);
                        // Non-public accessors are looked up only for [JsonInclude] properties.
                        // Otherwise a public getter with a private setter gives CanWrite false, so
                        // such a property is written but never read.
                        MethodInfo getter = property.GetGetMethod(included);
                        MethodInfo setter = property.GetSetMethod(included);
                        // A property counts as public when either of its accessors is public.
                        if (!IsMapped(property, getter != null && getter.IsPublic || setter != null && setter.IsPublic) || !seen.Add(property.Name))
                            continue;
                        AddMember(entry, new MemberEntry { Name = property.Name, Type = property.PropertyType, Property = property, CanRead = getter != null, CanWrite = setter != null }, property);
                    }
                }

                types[type] = entry;
                return entry;
            }
        }

        private static bool IsMapped(MemberInfo member, bool isPublic)
        {
            // [JsonIgnore] takes precedence over [JsonInclude] and over being public.
            if (member.IsDefined(typeof(JsonIgnoreAttribute), true))
                return false;
            return isPublic || member.IsDefined(typeof(JsonIncludeAttribute), true);
        }

        private static void AddMember(TypeEntry entry, MemberEntry member, MemberInfo info)
        {
            // The original name is registered before Name is replaced by the alias. Reading can
            // then accept both names, while writing uses only the alias. If two members share a
            // JSON name, the later one takes that name in ByJsonName, but both remain in Members.
            var alias = (JsonAlias)Attribute.GetCustomAttribute(info, typeof(JsonAlias), true);
            if (alias != null)
            {
                if (alias.AcceptOriginal)
                    entry.ByJsonName[member.Name] = member;
                member.Name = alias.Alias;
            }
            entry.ByJsonName[member.Name] = member;
            entry.Members.Add(member);
        }
        #endregion
    }
}

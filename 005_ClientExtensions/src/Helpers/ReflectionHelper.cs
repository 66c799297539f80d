/*
 * Reflection utilities that walk object graphs, classify types as collections or custom types,
 * read and set properties by name, and copy or patch values. GetPublicProperties turns an object
 * into (owner, property) pairs, depth-first. GetValuesFormPropertyInfos turns such pairs into a
 * flat list of values. Both use IsEnumerable2 to choose the collection branch and IsCustomTypeV2
 * to decide which class-typed values to enter. Other walkers, such as GetDeepProperties,
 * GetAllPropertyInfos and SanitizeObject, recurse on their own, each with its own rules for nulls
 * and repeated types.
 */
using Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace ClientExtensions.Helpers
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// Type.GetProperties() with no flags returns public properties, static ones included, and
        /// any marked with the nested SkipPropertyAttribute are dropped. Example: a type with
        /// public Id and [SkipProperty] Cache yields only Id.
        /// </summary>
        public static PropertyInfo[] GetFilteredProperties(this Type type)
        {
            return type.GetProperties().Where(pi => !Attribute.IsDefined(pi, typeof(SkipPropertyAttribute))).ToArray();
        }

        /// <summary>
        /// Works in depth-first preorder: each property's pair is added before the pairs found
        /// inside its value. Example: an Order with Items holding two Line objects gives (order,
        /// Items), then each Line's pairs, then Order's next property. The flags filter only the
        /// top level; nested calls always use Public | Instance.
        /// </summary>
        public static IList<(object @object, PropertyInfo property_info)> GetPublicProperties(object obj, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance)
        {
            List<(object @object, PropertyInfo property_info)> properties = new List<(object @object, PropertyInfo property_info)>();
            // Indexers are excluded because GetValue(obj, null) cannot supply their arguments.
            // Write-only properties are excluded because they cannot be read.
            foreach(PropertyInfo prop in obj.GetType().GetProperties(flags).Where(prop => prop.GetIndexParameters().Length == 0 && prop.CanRead && prop.Name != "SyncRoot"))
            {
                properties.Add((obj,prop));
                // Collection elements are entered whatever their assembly, but null elements and a
                // null collection are skipped. Strings are never treated as collections.
                if (IsEnumerable2(prop.PropertyType))
                {
                    var value = prop.GetValue(obj, null);
                    if (value != null)
                    {
                        var collection = (IEnumerable)value;
                        foreach (var element in collection)
                        {
                            if (element != null)
                                properties.AddRange(GetPublicProperties(element, BindingFlags.Instance | BindingFlags.Public));
                        }
                    }
                }
                else if ((prop.PropertyType != typeof(string)) && IsCustomTypeV2(obj.GetType(), prop.PropertyType))
                {
                    // Reached only for class types other than string that live in the same
                    // assembly as the owner's runtime type. Value types and classes from other
                    // assemblies remain leaf pairs.
                    var value = prop.GetValue(obj, null);
                    if (value != null)
                    {
                        properties.AddRange(GetPublicProperties(value, BindingFlags.Instance | BindingFlags.Public));
                    }
                }
            }
            return properties;
        }

        /// <summary>
        /// Follows a dotted path: "Address.City" reads Address, then City on that result. A missing
        /// property yields null, and so does a null value with segments remaining.
        /// </summary>
        public static object GetPropertyValue(object src, string prop_name)
        {
            // Both checks throw ArgumentException, not ArgumentNullException. Only the outermost
            // src can hit this, because a null intermediate value returns null before recursing.
            if (src == null) throw new ArgumentException("Value cannot be null.", "src");
            if (prop_name == null) throw new ArgumentException("Value cannot be null.", "prop_name");

            if (prop_name.Contains("."))
            {
                // A count of 2 splits at the first dot only, so "A.B.C" reads A and then resolves
                // "B.C" on it, one segment at a time.
                string[] path_parts = prop_name.Split(new char[] { '.' }, 2);
                object obj = GetPropertyValue(src, path_parts[0]);
                return obj == null ? null : GetPropertyValue(obj, path_parts[1]);
            }
            else
            {
                // GetProperty(string) matches public properties by exact, case-sensitive name. It
                // throws AmbiguousMatchException if more than one property has that name.
                PropertyInfo prop = src.GetType().GetProperty(prop_name);
                return prop != null ? prop.GetValue(src, null) : null;
            }
        }

        /// <summary>
        /// Turns (owner, property) pairs into a flat list of values. Collections contribute their
        /// non-null elements, and same-assembly class values contribute themselves plus their
        /// nested values. Everything else contributes its value, null included. When the pairs come
        /// from GetPublicProperties, the nested objects' pairs are already in the input and are
        /// walked again here, so the same value can appear more than once.
        /// </summary>
        public static IList<object> GetValuesFormPropertyInfos(IEnumerable<(object @object, PropertyInfo property_info)> props)
        {
            List<object> objects_to_add = new List<object>();

            foreach (var instance_to_property_tuple in props)
            {
                bool is_enumerable = false;

                Type prop_type = instance_to_property_tuple.property_info.PropertyType;
                is_enumerable = IsEnumerable2(prop_type);

                if (is_enumerable)
                {
                    var value = instance_to_property_tuple.property_info.GetValue(instance_to_property_tuple.@object, null);
                    if (value != null)
                    {
                        var collection = (IEnumerable)value;
                        foreach (var element in collection)
                        { 
                            if (element == null)
                                continue;
                            // Elements whose runtime type is in the System namespace, such as int,
                            // string or DateTime, are added as they are. Any other element,
                            // including a List<T> from System.Collections.Generic, is expanded
                            // first, and its nested values come before the element itself.
                            if(element.GetType().Namespace != "System")
                            {
                                objects_to_add.AddRange(GetValuesFormPropertyInfos(GetPublicProperties(element, BindingFlags.Instance | BindingFlags.Public)));
                            }
                            objects_to_add.Add(element);
                        }
                    }
                }
                else if (instance_to_property_tuple.property_info.PropertyType != typeof(string) && IsCustomTypeV2(instance_to_property_tuple.@object.GetType(), instance_to_property_tuple.property_info.PropertyType))
                {
                    var value = instance_to_property_tuple.property_info.GetValue(instance_to_property_tuple.@object, null);
                    if (value != null)
                    {
                        // Unlike collection elements, a class value is added before its nested
                        // values.
                        objects_to_add.Add(value);
                        objects_to_add.AddRange(GetValuesFormPropertyInfos(GetPublicProperties(value, BindingFlags.Instance | BindingFlags.Public)));
                    }
                }
                else
                {
                    // Leaf branch: value types, strings and classes from other assemblies are read
                    // and added directly.
                    objects_to_add.Add(instance_to_property_tuple.property_info.GetValue(instance_to_property_tuple.@object, null));
                }
            }
            return objects_to_add;
        }

        /// <summary>
        /// Compares the assembly full names of the property type and of the owner type passed
        /// first. Interfaces and structs return false because IsClass is false for them.
        /// </summary>
        public static bool IsCustomTypeV2(Type type, Type property_info_type)
        {
            return property_info_type.IsClass && (property_info_type.Assembly.FullName == type.Assembly.FullName);
        }

        /// <summary>
        /// Accepts the non-generic IList or any constructed IList&lt;T&gt; among the implemented
        /// interfaces. GetInterfaces does not list a type itself, so the interface IList&lt;int&gt;
        /// returns false, while List&lt;int&gt; returns true.
        /// </summary>
        public static bool IsList(Type type)
        {
            if (null == type) throw new ArgumentNullException("type");
            if (typeof(IList).IsAssignableFrom(type)) return true;
            foreach (Type interface_type in type.GetInterfaces())
                if (interface_type.IsGenericType && typeof(IList<>) == interface_type.GetGenericTypeDefinition()) return true;
            return false;
        }

        /// <summary>
        /// Checks in this order: a generic IEnumerable&lt;T&gt; interface, a non-generic
        /// IDictionary, a typed int indexer named Item on an IList, a typed single-argument Add on
        /// an ICollection, then plain IEnumerable. Example: string gives char through
        /// IEnumerable&lt;char&gt;. Dictionary&lt;string,int&gt; stops at the first step with
        /// KeyValuePair&lt;string,int&gt;, so only non-generic dictionaries such as Hashtable reach
        /// DictionaryEntry. ArrayList has only object-typed Item and Add and ends as object. A
        /// non-enumerable type gives null.
        /// </summary>
        public static Type GetCollectionElementType(Type type)
        {
            if (null == type) throw new ArgumentNullException("type");
            Type collection_type = typeof(IEnumerable<>);
            foreach (Type interface_type in type.GetInterfaces())
                if (interface_type.IsGenericType && interface_type.GetGenericTypeDefinition() == collection_type) return interface_type.GetGenericArguments()[0];
            if (typeof(IDictionary).IsAssignableFrom(type)) return typeof(DictionaryEntry);
            if (typeof(IList).IsAssignableFrom(type))
            {
                foreach (PropertyInfo property_info in type.GetProperties())
                {
                    if ("Item" == property_info.Name && typeof(object) != property_info.PropertyType)
                    {
                        ParameterInfo[] arguments = property_info.GetIndexParameters();
                        if (1 == arguments.Length && typeof(Int32) == arguments[0].ParameterType)
                        {
                            return property_info.PropertyType;
                        }
                    }
                }
            }
            if (typeof(ICollection).IsAssignableFrom(type))
            {
                foreach (MethodInfo method_info in type.GetMethods())
                {
                    if ("Add" == method_info.Name)
                    {
                        ParameterInfo[] parameters = method_info.GetParameters();
                        if (1 == parameters.Length && typeof(object) != parameters[0].ParameterType) return parameters[0].ParameterType;
                    }
                }
            }
            if (typeof(IEnumerable).IsAssignableFrom(type)) return typeof(object);
            return null;
        }

        /// <summary>
        /// True for the non-generic ICollection or any ICollection&lt;T&gt;; o must not be null.
        /// </summary>
        public static bool IsCollection(object o)
        {
            return typeof(ICollection).IsAssignableFrom(o.GetType()) || o.GetType().GetInterfaces().Any(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ICollection<>));
        }

        /// <summary>
        /// Looks the interface up by its metadata name, so it finds IEnumerable&lt;T&gt; for any T,
        /// strings included. Type.GetInterface throws AmbiguousMatchException when a type
        /// implements IEnumerable&lt;T&gt; for more than one T.
        /// </summary>
        public static bool IsEnumerable(object obj)
        {
            Type type = obj.GetType().GetInterface("IEnumerable`1");
            return type != null;
        }

        /// <summary>
        /// Recurses depth-first through public instance reference-type properties, skipping strings
        /// and null values; value-type properties are never read. A property with index parameters
        /// throws when GetValue is called without arguments.
        /// </summary>
        public static void SanitizeObject(object some)
        {
            var properties = some.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(prop => !prop.PropertyType.IsValueType);

            foreach (var property in properties)
            {
                if (property.PropertyType == typeof(String))
                {
                    continue;
                }
                else
                {
                    var declared_properties = property.DeclaringType.GetProperties(BindingFlags.DeclaredOnly
                        | BindingFlags.Public | BindingFlags.Instance);

                    if (declared_properties != null && declared_properties.Length > 0)
                    {
                        var value = property.GetValue(some);
                        if (value != null)
                            SanitizeObject(value);
                    }
                }
            }
        }

        /// <summary>
        /// Reads every public property. It recurses into non-null values whose declared type
        /// IsCustomType accepts, and for the other properties it gathers the properties of the
        /// value's runtime type.
        /// </summary>
        public static void GetMyProperties(object obj)
        {
            List<PropertyInfo> objects_to_add = new List<PropertyInfo>();
            foreach (PropertyInfo property in obj.GetType().GetProperties())
            {
                if (!IsCustomType(property.PropertyType))
                {
                    object value = property.GetValue(obj, null);
                    if (value != null)
                        objects_to_add.AddRange(value.GetType().GetProperties());
                }
                else
                {
                    object o = property.GetValue(obj, null);
                    if (o != null)
                        GetMyProperties(o);
                }
            }
        }

        /// <summary>
        /// True for any type outside the module whose scope name is CommonLanguageRuntimeLibrary.
        /// Types from other framework assemblies, such as System.dll or the WPF assemblies,
        /// therefore also count as custom.
        /// </summary>
        public static bool IsCustomType(Type type)
        {
            return type.Module.ScopeName != "CommonLanguageRuntimeLibrary";
        }

        /// <summary>
        /// Lazily yields each property, then the properties found by recursing into its value. For
        /// a null value, only the declared type's properties are yielded, one level deep. A value
        /// equal to its owner, such as DateTime.Date of a midnight date, is not entered.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetDeepProperties(object obj, BindingFlags flags)
        {
            foreach (var property in obj.GetType().GetProperties(flags))
            {
                yield return property;

                // Indexers are still yielded above, but they are never read or entered, because
                // their getter needs arguments.
                if (property.GetIndexParameters().Length > 0)
                    continue;

                var property_value = property.GetValue(obj, null);
                // Sub-properties found here through the declared type are yielded as they are,
                // with no further recursion.
                if (property_value == null)
                {
                    foreach (var sub_property in property.PropertyType.GetProperties(flags))
                    {
                        yield return sub_property;
                    }
                }
                else if (!property_value.Equals(obj))
                {
                    // The sequence is lazy, so getter exceptions surface while the caller
                    // enumerates, not when the method is called.
                    foreach (var sub_property in GetDeepProperties(property_value, flags))
                    {
                        yield return sub_property;
                    }
                }
            }
        }

        /// <summary>
        /// Works on types only and reads no values: each public property is listed, followed by all
        /// the properties of its property type. Example: for Node { Node Next; int Value } the
        /// result holds only Next and Value, because Node is already on the path when Next is
        /// expanded and int has no public properties.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetAllPropertyInfos(Type type)
        {
            return GetAllPropertyInfos(type, new HashSet<Type>());
        }

        private static List<PropertyInfo> GetAllPropertyInfos(Type type, HashSet<Type> path)
        {
            List<PropertyInfo> property_infos = new List<PropertyInfo>();
            // path holds the types on the current recursion chain. A type already on it adds
            // nothing, which stops self-referencing types.
            if (!path.Add(type))
                return property_infos;
            foreach (var prop_info in type.GetProperties())
            {
                property_infos.Add(prop_info);
                property_infos.AddRange(GetAllPropertyInfos(prop_info.PropertyType, path));
            }
            // Removing the type on the way out lets it be expanded again under sibling properties.
            // A type reachable along several branches therefore contributes its properties once
            // per branch.
            path.Remove(type);
            return property_infos;
        }

        /// <summary>
        /// Uses T's public instance properties rather than each item's runtime type, and replaces
        /// null or empty string values with replacement; whitespace-only strings are kept. Example:
        /// with replacement "-", an item whose Name is "" gets Name "-".
        /// </summary>
        public static void ReplaceEmptyStrings<T>(List<T> list, string replacement)
        {
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public);

            foreach (PropertyInfo property_info in properties)
            {
                if (property_info.PropertyType != typeof(string))
                    continue;

                if (!property_info.CanWrite || !property_info.CanRead)
                    continue;

                // CanRead and CanWrite are also true for non-public accessors. GetGetMethod(false)
                // and GetSetMethod(false) return null for those, so only properties with a public
                // getter and setter are changed.
                MethodInfo getter = property_info.GetGetMethod(false);
                MethodInfo setter = property_info.GetSetMethod(false);

                if (getter == null)
                    continue;

                if (setter == null)
                    continue;

                // A null item in the list makes GetValue throw TargetException.
                foreach (T value in list)
                {
                    if (string.IsNullOrEmpty((string)property_info.GetValue(value, null)))
                    {
                        property_info.SetValue(value, replacement, null);
                    }
                }
            }
        }

            /// <summary>
            /// Builds a new target_type instance through its parameterless constructor and fills
            /// its properties by matching name. Value types and strings are copied directly. IList
            /// properties get a new target list, filled with copies typed by the target list's
            /// first generic argument. Other class values are copied recursively, and a null source
            /// yields null.
            /// </summary>
            private static object DeepCopy(object obj, Type target_type)
            {
                if (obj != null)
                {
                    Type source_type = obj.GetType();
                    object cloned_obj = Activator.CreateInstance(target_type);
                    Type target_obj_type = target_type;
                    foreach (PropertyInfo property_info in source_type.GetProperties())
                    {
                        // First() throws InvalidOperationException when target_type has no
                        // property with the source property's name. Target properties marked
                        // XmlIgnore are left as the constructor set them.
                        PropertyInfo target_property_info = target_obj_type.GetProperties().Where(x => x.Name == property_info.Name).First();
                        if (target_property_info.GetCustomAttributes(typeof(System.Xml.Serialization.XmlIgnoreAttribute), false).Length > 0)
                            continue;
                        if (property_info.PropertyType.IsClass)
                        {
                            if (property_info.PropertyType.GetInterface("IList", true) != null)
                            {
                                IList list = (IList)Activator.CreateInstance(target_property_info.PropertyType);
                                target_property_info.SetValue(cloned_obj, list);
                                IList source_list = property_info.GetValue(obj) as IList;
                                foreach (object item in source_list)
                                {
                                    list.Add(DeepCopy(item, target_property_info.PropertyType.UnderlyingSystemType.GenericTypeArguments[0]));
                                }
                            }
                            else if (property_info.PropertyType == typeof(string))
                            {
                                target_property_info.SetValue(cloned_obj, property_info.GetValue(obj));
                            }
                            else
                            {
                                target_property_info.SetValue(cloned_obj, DeepCopy(property_info.GetValue(obj), target_property_info.PropertyType));
                            }
                        }
                        else
                        {
                            target_property_info.SetValue(cloned_obj, property_info.GetValue(obj));
                        }
                    }
                    return cloned_obj;
                }
                return null;
            }

        /// <summary>
        /// Asks the same question as IsEnumerableObject but scans all interfaces, so a type
        /// implementing IEnumerable&lt;T&gt; for several T returns true instead of throwing.
        /// </summary>
        public static bool IsGenericEnumerable(object obj)
        {
            return obj.GetType().GetInterfaces().Any(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>));
        }

        /// <summary>
        /// Excludes any type named String, whatever its namespace. It accepts types whose
        /// interfaces include one named IEnumerable, so arrays and non-generic collections count.
        /// </summary>
        public static bool IsEnumerableType(Type type)
        {
            return (type.Name != "String" && type.GetInterface("IEnumerable") != null);
        }

        public static bool IsEnumerableObject(object obj)
        {
            Type type = obj.GetType().GetInterface("IEnumerable`1");
            return type != null;
        }

        /// <summary>
        /// Performs the same lookup as IsEnumerableObject, on a Type. The catch rethrows, so
        /// AmbiguousMatchException still reaches the caller.
        /// </summary>
        public static bool IsEnumerableTypeV2(Type type)
        {
            try
            {
                Type type2 = type.GetInterface("IEnumerable`1");
                return type2 != null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Chooses the collection branch in GetPublicProperties and GetValuesFormPropertyInfos.
        /// String is excluded, and anything assignable to the non-generic IEnumerable counts, as
        /// does a type assignable to IEnumerable&lt;X&gt; for one of its own generic arguments X.
        /// Arrays and List&lt;T&gt; return true; int and string return false.
        /// </summary>
        public static bool IsEnumerable2(Type type)
        {
            return type != typeof(string) && (typeof(IEnumerable).IsAssignableFrom(type)
                         || type.GetGenericArguments().Select(arg => typeof(IEnumerable<>).MakeGenericType(arg)).Any(i_enum => i_enum.IsAssignableFrom(type)));
        }

        /// <summary>
        /// Matches the namespace exactly: int, string and DateTime return true, while
        /// List&lt;int&gt;, in System.Collections.Generic, returns false.
        /// </summary>
        public static bool IsBuiltInType(Type type)
        {
            return type.Namespace == "System";
        }

        /// <summary>
        /// Assigns a new empty List&lt;&gt; built from the property's generic arguments. Example: a
        /// property typed IList&lt;string&gt; or IEnumerable&lt;string&gt; receives a new
        /// List&lt;string&gt;. A non-generic property type, or one with two arguments, makes
        /// MakeGenericType throw ArgumentException. An unknown name leaves prop null, so its next
        /// use throws NullReferenceException.
        /// </summary>
        public static void AssignListProperty(object obj, string prop_name)
        {
            PropertyInfo prop = obj.GetType().GetProperty(prop_name);
            
            Type generic_list = typeof(List<>);
            
            var type_args = prop.PropertyType.GetGenericArguments();

            //Finally, you need to populated your concrete list:
            Type populated_list = generic_list.MakeGenericType(type_args);

            //Now in order to create an instance of your class you need to do the following:
            object o = Activator.CreateInstance(populated_list);
            prop.SetValue(obj, o);
        }

        /// <summary>
        /// Sets TheValue to "new" on every item of the object's TheList property. The item property
        /// is looked up on TheList's first generic argument, so TheList must be declared with a
        /// generic type and its items need a writable string TheValue.
        /// </summary>
        public static void IterateList(object obj)
        {
            PropertyInfo property_info = obj.GetType().GetProperty("TheList");

            IList list = property_info.GetValue(obj, null) as IList;

            PropertyInfo subItemProperty = property_info.PropertyType.GetGenericArguments()[0].GetProperty("TheValue");
            foreach (object o in list)
            {
                var value = subItemProperty.GetValue(o, null);

                subItemProperty.SetValue(o, "new", null);
            }
        }

        /// <summary>
        /// Serializes obj through GeneralClass.BinarySerializationAsync. It returns true when
        /// GeneralClass.IndexOf, searching from offset 0, does not return -1 for bytes in the
        /// result.
        /// </summary>
        public static async Task<bool> ContainsBytesAsync<T>(T obj, byte[] bytes)
        {
            // In an async method these argument exceptions are placed in the returned task, so
            // they surface when the task is awaited rather than at the call.
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            if (bytes == null)
                throw new ArgumentNullException(nameof(bytes));

            var obj_bytes = await GeneralClass.BinarySerializationAsync(obj);

            return (GeneralClass.IndexOf(obj_bytes, bytes, 0) == -1) ? false : true;
        }

        /// <summary>
        /// Marker read by GetFilteredProperties. Because it is nested, code outside this class
        /// writes it as ReflectionHelper.SkipPropertyAttribute.
        /// </summary>
        public class SkipPropertyAttribute : Attribute
        {

        }

        /// <summary>
        /// Maps a sequence type to its element type, or falls back to the type itself. Example:
        /// int[] gives int and List&lt;string&gt; gives string, while string gives string because
        /// FindIEnumerable returns null for it.
        /// </summary>
        public static class TypeSystem
        {
            internal static Type GetElementType(Type seq_type)
            {
                var enumerable_type = FindIEnumerable(seq_type);
                if (enumerable_type == null) return seq_type;
                return enumerable_type.GetGenericArguments()[0];
            }

            /// <summary>
            /// Search order: arrays by element type, then IEnumerable&lt;X&gt; for each of the
            /// type's own generic arguments, then each implemented interface recursively, then the
            /// base class chain up to but not including object. For Dictionary&lt;string,int&gt;
            /// both arguments fail, and an interface such as
            /// ICollection&lt;KeyValuePair&lt;string,int&gt;&gt; yields
            /// KeyValuePair&lt;string,int&gt;.
            /// </summary>
            private static Type FindIEnumerable(Type seq_type)
            {
                if (seq_type == null || seq_type == typeof(string))
                    return null;
                if (seq_type.IsArray)
                    return typeof(IEnumerable<>).MakeGenericType(seq_type.GetElementType());
                if (seq_type.IsGenericType)
                {
                    foreach (Type arg in seq_type.GetGenericArguments())
                    {
                        Type enumerable = typeof(IEnumerable<>).MakeGenericType(arg);
                        if (enumerable.IsAssignableFrom(seq_type))
                        {
                            return enumerable;
                        }
                    }
                }
                Type[] interfaces = seq_type.GetInterfaces();
                if (interfaces != null && interfaces.Length > 0)
                {
                    foreach (Type inter in interfaces)
                    {
                        Type by_inter = FindIEnumerable(inter);
                        if (by_inter != null) return by_inter;
                    }
                }
                if (seq_type.BaseType != null && seq_type.BaseType != typeof(object))
                {
                    return FindIEnumerable(seq_type.BaseType);
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Holds copies of IsList and GetCollectionElementType, with the same checks in the same order
    /// as those in ReflectionHelper. Being internal, it is usable only inside this assembly.
    /// </summary>
    internal static class ReflectionUtility
    {
        public static bool IsList(Type type)
        {
            if (null == type) throw new ArgumentNullException("type");
            if (typeof(IList).IsAssignableFrom(type)) return true;
            foreach (Type interface_type in type.GetInterfaces())
                if (interface_type.IsGenericType && typeof(IList<>) == interface_type.GetGenericTypeDefinition()) return true;
            return false;
        }

        public static Type GetCollectionElementType(Type type)
        {
            if (null == type) throw new ArgumentNullException("type");
            Type collection_type = typeof(IEnumerable<>);
            foreach (Type interface_type in type.GetInterfaces())
                if (interface_type.IsGenericType && interface_type.GetGenericTypeDefinition() == collection_type) return interface_type.GetGenericArguments()[0];
            if (typeof(IDictionary).IsAssignableFrom(type)) return typeof(DictionaryEntry);
            if (typeof(IList).IsAssignableFrom(type))
            {
                foreach (PropertyInfo property_info in type.GetProperties())
                {
                    if ("Item" == property_info.Name && typeof(object) != property_info.PropertyType)
                    {
                        ParameterInfo[] arguments = property_info.GetIndexParameters();
                        if (1 == arguments.Length && typeof(Int32) == arguments[0].ParameterType)
                        {
                            return property_info.PropertyType;
                        }
                    }
                }
            }
            if (typeof(ICollection).IsAssignableFrom(type))
            {
                foreach (MethodInfo method_info in type.GetMethods())
                {
                    if ("Add" == method_info.Name)
                    {
                        ParameterInfo[] parameters = method_info.GetParameters();
                        if (1 == parameters.Length && typeof(object) != parameters[0].ParameterType) return parameters[0].ParameterType;
                    }
                }
            }
            if (typeof(IEnumerable).IsAssignableFrom(type)) return typeof(object);
            return null;
        }
    }
}

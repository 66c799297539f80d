/*
 * Compares two objects by value through reflection. Strings and primitives are compared with
 * Equals, and other objects are compared property by property. AreObjectsEqual picks a rule for
 * each public instance property by its declared type and recurses into class values that are not
 * collections. CompareEnumerables walks two collections in step and sends each element pair back
 * to AreObjectsEqual, so nested objects and collections of objects are compared to any depth.
 */
namespace ClientExtensions.Helpers.Objects
{
    using System.Collections;

    public static class ObjectComparer
    {
        /// <summary>
        /// <para>Рекурсивно сравнивает 2 объекта.</para>
        /// <para><paramref name="object1"><inheritdoc cref="object1" path="/summary"/></paramref></para>
        /// <para><paramref name="object2"><inheritdoc cref="object2" path="/summary"/></paramref></para>
        /// </summary>
        /// <typeparam name="T">Тип объекта для сравнения.</typeparam>
        /// <param name="object1">Объект первый.</param>
        /// <param name="object2">Объект второй.</param>
        /// <returns bool='true'>Если объекты равны; false - иначе.</returns>
        public static bool AreObjectsEqual<T>(T object1, T object2)
        {
            // Two nulls count as equal. One null, or differing runtime types, count as unequal
            // before any property is read.
            if (object1 == null && object2 == null)
                return true;
            else if (object1 == null || object2 == null)
                return false;
            else if (object1.GetType() != object2.GetType())
                return false;
            else
            {
                // Strings and primitives are compared as values, so boxed ints 5 and 5 give true.
                if (object1 is string || object1.GetType().IsPrimitive)
                    return Equals(object1, object2);

                System.Reflection.PropertyInfo[] properties = object1.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

                foreach (var property in properties)
                {
                    object val1 = property.GetValue(object1);
                    object val2 = property.GetValue(object2);

                    if (property.PropertyType.IsPrimitive || property.PropertyType == typeof(string))
                    {
                        if (!Equals(val1, val2))
                            return false;
                    }
                    else if (property.PropertyType.IsClass && !typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
                    {
                        // Class-typed properties that are not collections recurse, so their
                        // runtime types and own properties are compared, and a null on both sides
                        // counts as equal.
                        if (!AreObjectsEqual(val1, val2))
                            return false;
                    }
                    else if (typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
                    {
                        // Collections, including arrays and lists, are compared element by element
                        // in order rather than by reference.
                        var enumerable1 = (IEnumerable)val1;
                        var enumerable2 = (IEnumerable)val2;
                        if (!CompareEnumerables(enumerable1, enumerable2))
                            return false;
                    }
                    else
                    {
                        // Remaining property types, such as structs that are not primitives, fall
                        // back to Equals.
                        if (!Equals(val1, val2))
                            return false;
                    }
                }

                return true;
            }
        }

        private static bool CompareEnumerables(IEnumerable enumerable1, IEnumerable enumerable2)
        {
            if (enumerable1 == null && enumerable2 == null)
                return true;
            if (enumerable1 == null || enumerable2 == null)
                return false;

            var enumerator1 = enumerable1.GetEnumerator();
            var enumerator2 = enumerable2.GetEnumerator();

            // Сравнение элементов в коллекциях
            while (enumerator1.MoveNext())
            {
                // Returns false as soon as the second collection runs out first or a pair differs,
                // with each pair compared through AreObjectsEqual.
                if (!enumerator2.MoveNext() || !AreObjectsEqual(enumerator1.Current, enumerator2.Current))
                    return false;
            }

            // Проверка, что обе коллекции закончились одновременно
            if (enumerator2.MoveNext())
                return false;

            // For [1, 2] against [1, 2, 3], the loop ends after two matching pairs, then the extra
            // MoveNext finds 3 and returns false. Only equal lengths with every pair equal reach
            // here.
            return true;
        }
    }
}

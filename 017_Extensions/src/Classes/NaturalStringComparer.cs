using System;
using System.Collections;
using System.Collections.Generic;

namespace Extensions.Classes
{
    public sealed class NaturalStringComparer : IComparer, IComparer<string>
    {
        /// <summary>
        /// Сравнивает 2 класса по имени свойства.
        /// Использует отражение.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="property_name">Имя свойства</param>
        /// <returns> </returns>
        public int Compare(object x, object y, string property_name = null)
        {
            if (x == null && y == null)
                return 0;
            if (x == null)
                return 1;
            if (y == null)
                return -1;

            Type type_x = x.GetType();
            Type type_y = y.GetType();
            if (type_x != type_y)
                throw new ArgumentException($"Сравниваются объекты разного типа({type_x} и {type_y})");

            if (property_name == null)
            {
                return Compare(x.ToString(), y.ToString());
            }
            else
            {
                string str1 = "";
                string str2 = "";
                var prop = x.GetType().GetProperty(property_name);
                if (prop != null)
                    str1 = prop.GetValue(x)?.ToString() ?? "";
                // The property is looked up on x's type, which equals y's type after the earlier
                // check.
                var prop_y = x.GetType().GetProperty(property_name);
                if (prop_y != null)
                    str2 = prop_y.GetValue(y)?.ToString() ?? "";
                return Compare(str1, str2);
            }
        }

        /// <summary>
        /// Non-generic entry point: nulls go last, and anything else is compared by its ToString
        /// text.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x == null && y == null)
                return 0;
            if (x == null)
                return 1;
            if (y == null)
                return -1;

            return Compare(x.ToString(), y.ToString());
        }

        /// <summary>
        /// Natural order: runs of digits compare by numeric value, and other characters compare
        /// case-insensitively by their upper-case form. For example "file2" &lt; "file10" and "a"
        /// == "A". A null argument throws.
        /// </summary>
        public int Compare(string str1, string str2)
        {
            var str_len1 = str1.Length;
            var str_len2 = str2.Length;
            var str_index1 = 0;
            var str_index2 = 0;
            while (true)
            {
                // If we reached the end of both strings then they
                // are equal
                // *** Если мы достигли конца обоих строк, то они равны
                if (str_index1 == str_len1 && str_index2 == str_len2)
                {
                    return 0;
                }

                // If we reached the end of str1 then str1 is less than
                // str2
                // *** Если мы достигли конца str1, то str1 меньше чем str2
                if (str_index1 == str_len1)
                {
                    return -1;
                }

                // If we reached the end of str2 then str1 is greater
                // than str2
                // *** Если мы достигли конца str2, то str1 больше чем str2
                if (str_index2 == str_len2)
                {
                    return 1;
                }

                // Get the next character from each string
                // *** Получите следующий символ из каждой строки.
                var char1 = str1[str_index1];
                var char2 = str2[str_index2];

                // If they are both numbers then we read and compare
                // the whole numbers as opposed to character by character.
                // *** Если они оба числа, то мы читаем и сравниваем
                // * весь номер в отличие от цифры.
                if (char.IsDigit(char1) && char.IsDigit(char2))
                {
                    // Get the complete number from str1
                    // *** Получить полный номер из str1
                    while (str_index1 < str1.Length && str1[str_index1] == '0')
                        str_index1++;
                    while (str_index2 < str2.Length && str2[str_index2] == '0')
                        str_index2++;
                    var num_end1 = str_index1;
                    var num_end2 = str_index2;
                    while (num_end1 < str1.Length && char.IsDigit(str1[num_end1]))
                        num_end1++;
                    while (num_end2 < str2.Length && char.IsDigit(str2[num_end2]))
                        num_end2++;
                    int num_len1 = num_end1 - str_index1;
                    int num_len2 = num_end2 - str_index2;
                    // After zeros are stripped, the longer digit run is the larger number. For
                    // example "123" vs "45" returns 3 - 2 = 1. The result is a length difference,
                    // not -1 or 1.
                    if (num_len1 != num_len2)
                        return num_len1 - num_len2;
                    // The runs have equal length, so comparing digit by digit from the left orders
                    // them by value, and both indices stay in bounds.
                    while (str_index1 < num_end1)
                    {
                        if (str1[str_index1] != str2[str_index2])
                            return str1[str_index1] - str2[str_index2];
                        str_index1++;
                        str_index2++;
                    }
                }
                else
                {
                    // *** If the characters are not both numbers then just
                    // * do a normal compare.
                    // *** Если символы не являются оба числа, то просто
                    // *  делать обычные сравнить.
                    var uc = char.ToUpperInvariant(char1).CompareTo(char.ToUpperInvariant(char2));
                    if (uc != 0)
                    {
                        return uc;
                    }
                    str_index1++;
                    str_index2++;
                }


            }
        }
    }
}

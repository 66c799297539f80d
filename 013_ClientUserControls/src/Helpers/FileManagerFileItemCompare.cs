using ClientUserControls.ViewModels.FileManager;
using Extensions.Classes;

namespace ClientUserControls.Helpers
{
    /// <summary>
    /// Контейнер с методами расширения для
    /// сравнения <see cref="FileManagerFilesListItemViewModel"/>
    /// </summary>
    public static class FileManagerFileItemCompare
    {
        /// <summary>
        /// Сортирует первую модель <see cref="FileManagerFilesListItemViewModel"/>
        /// относительно второй - по имено - по возрастанию
        /// </summary>
        /// <param name="first">Первая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="second">Вторая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <returns>
        /// Положительное значение - если первая модель <see cref="FileManagerFilesListItemViewModel"/>
        /// должна находиться глубже в колекции чем второй
        /// <para>- отрицательное - если вторая должны быть глубже - указав
        /// отндсительно пименования - по алфавыту</para>
        /// - если схожи - то 0
        /// </returns>
        public static int CompareToNameAscending(this FileManagerFilesListItemViewModel first,
            FileManagerFilesListItemViewModel second)
            => CompareToName(first, second, false);

        /// <summary>
        /// Сортирует первую модель <see cref="FileManagerFilesListItemViewModel"/>
        /// относительно второй - по имено - по убыванию
        /// </summary>
        /// <param name="first">Первая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="second">Вторая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <returns>
        /// Положительное значение - если первая модель <see cref="FileManagerFilesListItemViewModel"/>
        /// должна находиться глубже в колекции чем второй
        /// <para>- отрицательное - если вторая должны быть глубже - указав
        /// отндсительно пименования - по алфавыту</para>
        /// - если схожи - то 0
        /// </returns>
        public static int CompareToNameDescending(this FileManagerFilesListItemViewModel first,
            FileManagerFilesListItemViewModel second)
            => CompareToName(first, second, true);

        /// <summary>
        /// Сортирует первую модель <see cref="FileManagerFilesListItemViewModel"/>
        /// относительно второй - по имени
        /// </summary>
        /// <param name="first">Первая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="second">Вторая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="is_descending">true - по убывани, false - по возрастанию</param>
        /// <returns>
        /// Положительное значение - если первая модель <see cref="FileManagerFilesListItemViewModel"/>
        /// должна находиться глубже в колекции чем второй
        /// <para>- отрицательное - если вторая должны быть глубже - указав
        /// отндсительно пименования - по алфавыту</para>
        /// - если схожи - то 0
        /// </returns>
        private static int CompareToName(FileManagerFilesListItemViewModel first,
            FileManagerFilesListItemViewModel second, bool is_descending)
        {
            //первый null - ждвигаем его дальше - возвращаем отрицательное значение
            if (first == null)
                return -1;

            //второй равень null - первый должен быть более выше в колекции - возвращаем 1
            if (second == null)
                return 1;

            //элементы схожи - вернем 0
            if (first == second)
                return 0;

            //если сравниваемые элементы - папки и файлы - первым будем ставить папки
            int compare_default_value = second.CommonEntry.IsDirectory.CompareTo(first.CommonEntry.IsDirectory);

            //если папки и файлы сранвиваются - просто вернем результат
            if (compare_default_value != 0)
                return compare_default_value;

            //если Id первого отрицательный - мы буем выводить его первым - возвращаем отрицательное значение
            if (first.CommonEntry.Id < 0)
                return second.CommonEntry.Id < 0 ? 0 : -1;

            //если Id второго отрицательный - выводим его первым
            if (second.CommonEntry.Id < 0)
                return 1;

            //сравнение внтури с помощью натурального компоратора
            int result = new NaturalStringComparer().Compare(first.CommonEntry.Name, second.CommonEntry.Name);

            //если сравниваем по убыванию - то знак поменяем
            if(is_descending)
            return -result;
            // In descending order only the name result is negated. Folders still come first, and a
            // negative Id still gives -1, whatever the direction.
            return result;
        }

        /// <summary>
        /// Сортирует первую модель <see cref="FileManagerFilesListItemViewModel"/>
        /// относительно второй - по дате - по возрастыванию
        /// </summary>
        /// <param name="first">Первая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="second">Вторая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <returns>
        /// Положительное значение - если первая модель <see cref="FileManagerFilesListItemViewModel"/>
        /// должна находиться глубже в колекции чем второй
        /// <para>- отрицательное - если вторая должны быть глубже - указав
        /// отндсительно даты - по возрастанию</para>
        /// - если схожи - то 0
        /// </returns>
        public static int CompareToDateAscending(this FileManagerFilesListItemViewModel first,
            FileManagerFilesListItemViewModel second)
            => CompareToDate(first, second, false);

        /// <summary>
        /// Сортирует первую модель <see cref="FileManagerFilesListItemViewModel"/>
        /// относительно второй - по дате - по убыванию
        /// </summary>
        /// <param name="first">Первая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="second">Вторая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <returns>
        /// Положительное значение - если первая модель <see cref="FileManagerFilesListItemViewModel"/>
        /// должна находиться глубже в колекции чем второй
        /// <para>- отрицательное - если вторая должны быть глубже - указав
        /// отндсительно даты - по убыванию</para>
        /// - если схожи - то 0
        /// </returns>
        public static int CompareToDateDescending(this FileManagerFilesListItemViewModel first,
            FileManagerFilesListItemViewModel second)
            => CompareToDate(first, second, true);

        /// <summary>
        /// Сортирует первую модель <see cref="FileManagerFilesListItemViewModel"/>
        /// относительно второй - по дате и времени правок
        /// </summary>
        /// <param name="first">Первая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="second">Вторая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="is_descending">true - по убытанию, false - по возростыванию</param>
        /// <returns>
        /// Положительное значение - если первая модель <see cref="FileManagerFilesListItemViewModel"/>
        /// должна находиться глубже в колекции чем второй
        /// <para>- отрицательное - если вторая должны быть глубже - указав
        /// отндсительно</para>
        /// - если схожи - то 0
        /// </returns>
        private static int CompareToDate(FileManagerFilesListItemViewModel first,
            FileManagerFilesListItemViewModel second, bool is_descending)
        {
            //первый null - ждвигаем его дальше - возвращаем отрицательное значение
            if (first == null)
                return -1;

            //второй равень null - первый должен быть более выше в колекции - возвращаем 1
            if (second == null)
                return 1;

            //элементы схожи - вернем 0
            if (first == second)
                return 0;

            //если сравниваемые элементы - папки и файлы - первым будем ставить папки
            int compare_default_value = second.CommonEntry.IsDirectory.CompareTo(first.CommonEntry.IsDirectory);

            //если папки и файлы сранвиваются - просто вернем результат
            if (compare_default_value != 0)
                return compare_default_value;

            //если Id первого отрицательный - мы буем выводить его первым - возвращаем отрицательное значение
            if (first.CommonEntry.Id < 0)
                return second.CommonEntry.Id < 0 ? 0 : -1;

            //если Id второго отрицательный - выводим его первым
            if (second.CommonEntry.Id < 0)
                return 1;

            //сравнение внтури
            //условия в тч:
            //<0 - если должен быть выше по колекции
            //0 - равны
            //>0 - если должен быть ниже по колекции
            int result = first.CommonEntry.EditDateTimeLocal.CompareTo(second.CommonEntry.EditDateTimeLocal);

            //если сравниваем по убыванию - то знак поменяем
            if (is_descending)
                return -result;
            // Dates are compared as EditDateTimeLocal values. When the dates are equal this
            // returns 0, with no fallback to the name, so the relative order of such items depends
            // on the sort algorithm.
            return result;
        }

        /// <summary>
        /// Сортирует первую модель <see cref="FileManagerFilesListItemViewModel"/>
        /// относительно второй - по размеру - по возрастанию
        /// </summary>
        /// <param name="first">Первая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="second">Вторая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <returns>
        /// Положительное значение - если первая модель <see cref="FileManagerFilesListItemViewModel"/>
        /// должна находиться глубже в колекции чем второй
        /// <para>- отрицательное - если вторая должны быть глубже - указав
        /// отндсительно размера - по возрастанию</para>
        /// - если схожи - то 0
        /// </returns>
        public static int CompareToSizeAscending(this FileManagerFilesListItemViewModel first,
            FileManagerFilesListItemViewModel second)
            => CompareToSize(first, second, false);

        /// <summary>
        /// Сортирует первую модель <see cref="FileManagerFilesListItemViewModel"/>
        /// относительно второй - по размеру - по убыванию
        /// </summary>
        /// <param name="first">Первая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="second">Вторая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <returns>
        /// Положительное значение - если первая модель <see cref="FileManagerFilesListItemViewModel"/>
        /// должна находиться глубже в колекции чем второй
        /// <para>- отрицательное - если вторая должны быть глубже - указав
        /// отндсительно размера - по убыванию</para>
        /// - если схожи - то 0
        /// </returns>
        public static int CompareToSizeDescending(this FileManagerFilesListItemViewModel first,
            FileManagerFilesListItemViewModel second)
            => CompareToSize(first, second, true);

        /// <summary>
        /// Сортирует первую модель <see cref="FileManagerFilesListItemViewModel"/>
        /// относительно второй - по размеру
        /// </summary>
        /// <param name="first">Первая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="second">Вторая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="is_descending">true - по убыванию, false - по возрастанию</param>
        /// <returns>
        /// Положительное значение - если первая модель <see cref="FileManagerFilesListItemViewModel"/>
        /// должна находиться глубже в колекции чем второй
        /// <para>- отрицательное - если вторая должны быть глубже - указав
        /// отндсительно размера</para>
        /// - если схожи - то 0
        /// </returns>
        private static int CompareToSize(FileManagerFilesListItemViewModel first,
                    FileManagerFilesListItemViewModel second, bool is_descending)
        {
            //первый null - ждвигаем его дальше - возвращаем отрицательное значение
            if (first == null)
                return -1;

            //второй равень null - первый должен быть более выше в колекции - возвращаем 1
            if (second == null)
                return 1;

            //элементы схожи - вернем 0
            if (first == second)
                return 0;

            //если сравниваемые элементы - папки и файлы - первым будем ставить папки
            int compare_default_value = second.CommonEntry.IsDirectory.CompareTo(first.CommonEntry.IsDirectory);

            //если папки и файлы сранвиваются - просто вернем результат
            if (compare_default_value != 0)
                return compare_default_value;

            //если Id первого отрицательный - мы буем выводить его первым - возвращаем отрицательное значение
            if (first.CommonEntry.Id < 0)
                return second.CommonEntry.Id < 0 ? 0 : -1;

            //если Id второго отрицательный - выводим его первым
            if (second.CommonEntry.Id < 0)
                return 1;

            //если сравниваемые эелменты - папки - сравниваем внутри по имени
            if (first.CommonEntry.IsDirectory)
                return new NaturalStringComparer().Compare(first.CommonEntry.Name, second.CommonEntry.Name);

            //сравнение внтури
            //условия в тч:
            //<0 - если должен быть выше по колекции
            //0 - равны
            //>0 - если должен быть ниже по колекции
            int result = first.CommonEntry.FileSize.CompareTo(second.CommonEntry.FileSize);

            //если сравниваем по убыванию - то знак поменяем
            if (is_descending)
                return -result;
            // For two folders the method has already returned the name order without negation, so
            // is_descending affects only the order of files by size.
            return result;
        }

        /// <summary>
        /// Сортирует первую модель <see cref="FileManagerFilesListItemViewModel"/>
        /// относительно второй - по типу - по возрастанию
        /// </summary>
        /// <param name="first">Первая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="second">Вторая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <returns>
        /// Положительное значение - если первая модель <see cref="FileManagerFilesListItemViewModel"/>
        /// должна находиться глубже в колекции чем второй
        /// <para>- отрицательное - если вторая должны быть глубже - указав
        /// отндсительно типа - по возрастанию</para>
        /// - если схожи - то 0
        /// </returns>
        public static int CompareToTypeAscending(this FileManagerFilesListItemViewModel first,
            FileManagerFilesListItemViewModel second)
            => CompareToType(first, second, false);

        /// <summary>
        /// Сортирует первую модель <see cref="FileManagerFilesListItemViewModel"/>
        /// относительно второй - по типу - по убыванию
        /// </summary>
        /// <param name="first">Первая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="second">Вторая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <returns>
        /// Положительное значение - если первая модель <see cref="FileManagerFilesListItemViewModel"/>
        /// должна находиться глубже в колекции чем второй
        /// <para>- отрицательное - если вторая должны быть глубже - указав
        /// отндсительно типа - по убыванию</para>
        /// - если схожи - то 0
        /// </returns>
        public static int CompareToTypeDescending(this FileManagerFilesListItemViewModel first,
            FileManagerFilesListItemViewModel second)
            => CompareToType(first, second, true);

        /// <summary>
        /// Сортирует первую модель <see cref="FileManagerFilesListItemViewModel"/>
        /// относительно второй - по типу
        /// </summary>
        /// <param name="first">Первая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="second">Вторая модель <see cref="FileManagerFilesListItemViewModel"/></param>
        /// <param name="is_descending">true - по убыванию, false - по возрастанию</param>
        /// <returns>
        /// Положительное значение - если первая модель <see cref="FileManagerFilesListItemViewModel"/>
        /// должна находиться глубже в колекции чем второй
        /// <para>- отрицательное - если вторая должны быть глубже - указав
        /// отндсительно типа</para>
        /// - если схожи - то 0
        /// </returns>
        private static int CompareToType(FileManagerFilesListItemViewModel first,
            FileManagerFilesListItemViewModel second, bool is_descending)
        {
            //первый null - ждвигаем его дальше - возвращаем отрицательное значение
            if (first == null)
                return -1;

            //второй равень null - первый должен быть более выше в колекции - возвращаем 1
            if (second == null)
                return 1;

            //элементы схожи - вернем 0
            if (first == second)
                return 0;

            //если сравниваемые элементы - папки и файлы - первым будем ставить папки
            int compare_default_value = second.CommonEntry.IsDirectory.CompareTo(first.CommonEntry.IsDirectory);

            //если папки и файлы сранвиваются - просто вернем результат
            if (compare_default_value != 0)
                return compare_default_value;

            //если Id первого отрицательный - мы буем выводить его первым - возвращаем отрицательное значение
            if (first.CommonEntry.Id < 0)
                return second.CommonEntry.Id < 0 ? 0 : -1;

            //если Id второго отрицательный - выводим его первым
            if (second.CommonEntry.Id < 0)
                return 1;

            //если сравниваемые эелменты - папки - сравниваем внутри по имени
            if (first.CommonEntry.IsDirectory)
                return new NaturalStringComparer().Compare(first.CommonEntry.Name, second.CommonEntry.Name);

            //сравнение внтури с помощью натурального компоратора
            int result = new NaturalStringComparer().Compare(first.FileType, second.FileType);

            //если после сравнения типов результат <0 или >0 возвращаем его
            if (result != 0)
            {
                //если сравниваем по убыванию - то знак поменяем
                if (is_descending)
                    return -result;
                // Only the type comparison is flipped for descending order. Items of the same type
                // fall through to an ascending name comparison, and the same is true for two
                // folders.
                return result;
            }

            //если тип равны - то сравниваем по имени
            return new NaturalStringComparer().Compare(first.CommonEntry.Name, second.CommonEntry.Name);
        }
    }
}

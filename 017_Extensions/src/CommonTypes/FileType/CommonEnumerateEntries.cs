/*
 * Describes one enumerated path with a directory flag and a data size, all fixed at construction,
 * and orders entries by path. CompareTo compares paths by ordinal character codes, so sorting a
 * list of these gives a case-sensitive order.
 */
using System;

namespace Extensions.CommonTypes.FileType
{
    [Serializable]
    public class CommonEnumerateEntries : IComparable<CommonEnumerateEntries>
    {
        private readonly string path;

        private readonly bool is_directory;

        private readonly long size;

        public CommonEnumerateEntries(string path, bool is_directory, long size)
        {
            this.path = path ?? throw new ArgumentNullException(nameof(path));
            this.is_directory = is_directory;
            this.size = size;
        }

        /// <summary>
        ///     Путь
        /// </summary>
        public string Path => path;

        /// <summary>
        ///     Директория или нет
        /// </summary>
        public bool IsDirectory => is_directory;

        /// <summary>
        ///     Размер данных по пути
        /// </summary>
        public long Size => size;

        /// <summary>
        /// Any entry sorts after null, because comparing with null returns 1. For example, "Dir"
        /// comes before "dir" because 'D' is code 68 and 'd' is code 100.
        /// </summary>
        public int CompareTo(CommonEnumerateEntries other)
        {
            if (ReferenceEquals(this, other)) return 0;
            return other == null ? 1 : string.Compare(path, other.path, StringComparison.Ordinal);
        }
    }
}

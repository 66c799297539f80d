/*
 * Provides extension and helper methods for strings, byte arrays, collections, enums, dates and
 * tasks, plus Windows-only queries of hardware, OS and session state. Copying, serialization and
 * equality (DeepCopy, Compare, RemoveSameElements) all go through BinaryFormatter and a
 * MemoryStream, so they need serializable object graphs and compare objects by their serialized
 * bytes. Each hardware and OS helper runs its own WMI query, and most of them return a fixed error
 * marker instead of throwing, so GetUniqueIdComputer and GetSystemInfo can still build their
 * strings when a query fails. Fire-and-forget work goes through ForgetSafely, which logs faults,
 * and ForgetSafelyLimit also holds a slot of one process-wide SemaphoreSlim sized from the
 * processor count. IsWorkstationLocked reports a locked session whenever its native session query
 * fails, and GetLastInputTime relies on it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Extensions.Logger;

namespace Extensions
{
    public static class GeneralClass
    {
        // ограничение для выполнения параллельных операций глобально
        // 1. избегаем ситуаций потерь операций
        // 2. избегаем неожиданных перегрузок процессора, памяти и дисков
        private static readonly SemaphoreSlim semaphore_slim_global_limit = new SemaphoreSlim(GetProcessCountForParallelOperations());

        /// <summary>
        /// Exposes the same semaphore that ForgetSafelyLimit waits on; its initial count comes from
        /// GetProcessCountForParallelOperations when the class is first used, so code that acquires
        /// it here shares those slots and must call Release once for each successful wait.
        /// </summary>
        public static SemaphoreSlim SemaphoreSlimGlobalLimit => semaphore_slim_global_limit;

        #region Common methods

        /// <summary>
        /// Удаляет запрещенные в имени файла символы
        /// </summary>
        /// <param name="file_name">Имя файла</param>
        /// <param name="substitute_value">Если не задано, запрещенные символы будут пустыми. Если задано, то на указанный символ      будет происходить замена всех недопустимых символов в имени файла</param>
        /// <returns>Строка с допустимыми символами для имени файла</returns>
        public static string RemoveInvalidChars(this string file_name, string substitute_value = null)
        {
            // Replaces each invalid character in turn with the whole substitute string; with the
            // default null substitute, string.Replace removes the character instead. For example,
            // on Windows "a:b?c" with "_" becomes "a_b_c".
            return Path.GetInvalidFileNameChars()
                .Aggregate(file_name, (current, invalid_char) => current.Replace(invalid_char.ToString(), substitute_value));
        }

        /// <summary>
        /// Преобразует список в строку с разделителем
        /// </summary>
        /// <param name="list">Список</param>
        /// <param name="separator">Разделитель</param>
        /// <returns>Строку с разделителями</returns>
        public static string ToStringExt<T>(this IEnumerable<T> list, string separator = "\r\n")
        {
            // Each item is turned into text with its own ToString, so a null item throws
            // NullReferenceException; the default separator puts each item on its own line.
            var list_string = list.Select(item => item.ToString());

            return string.Join(separator, list_string.ToArray());
        }

        /// <summary>
        /// Обрезать строку по левой границе, если строка длиннее max_len
        /// </summary>
        /// <param name="orig_str_s">Строка, которую требуется изменить</param>
        /// <param name="max_len">Необходимая длина</param>
        /// <param name="prefix_s">Добавляемый символ в начало строки</param>
        /// <returns>Обрезанная строка</returns>
        public static string TruncateLeft(this string orig_str_s, int max_len = 50, string prefix_s = @"...")
        {
            // Null and empty strings come back as they are, and a string no longer than max_len is
            // returned unchanged and without a prefix.
            if (string.IsNullOrEmpty(orig_str_s))
                return orig_str_s;

            if (orig_str_s.Length <= max_len)
                return orig_str_s;

            // Cuts enough leading characters that the prefix plus the kept tail total exactly
            // max_len: for "abcdefghij", max_len 6 and "...", strip_len is 10 - 6 + 3 = 7, which
            // leaves "hij" and gives "...hij".
            var strip_len = orig_str_s.Length - max_len + prefix_s.Length;
            var need_str_s = orig_str_s.Remove(0, strip_len);

            return prefix_s + need_str_s;
        }

        /// <summary>
        /// Обрезать строку по правой границе, если строка длиннее max_len
        /// </summary>
        /// <param name="orig_str_s">Строка, которую требуется изменить</param>
        /// <param name="max_len">Необходимая длина</param>
        /// <param name="postfix_s">Добавляемый символ в конец строки</param>
        /// <returns>Обрезанная строка</returns>
        public static string TruncateRight(this string orig_str_s, int max_len = 50, string postfix_s = @"...")
        {
            if (string.IsNullOrEmpty(orig_str_s))
                return orig_str_s;

            if (orig_str_s.Length <= max_len)
                return orig_str_s;

            // Keeps max_len minus the postfix length, so the result is exactly max_len long:
            // "abcdefghij" with max_len 6 keeps "abc" and returns "abc...". When max_len is
            // smaller than the postfix length, the count goes negative and Remove throws
            // ArgumentOutOfRangeException.
            var strip_len = max_len - postfix_s.Length;
            var need_str_s = orig_str_s.Remove(strip_len);

            return need_str_s + postfix_s;
        }

        /// <summary>
        /// ПОиск первого вхождения массива байт в другой массив
        /// </summary>
        public static int IndexOf(this byte[] search_in, byte[] search_bytes, int start = 0)
        {
            // Result is the first index at or after start where the whole search_bytes sequence
            // appears, or -1. For search_in {1,2,3,2,3} and search_bytes {2,3}, start 0 gives 1
            // and start 2 gives 3.
            var ind = -1;

            // Empty arrays, a start that leaves too little room for the pattern, and a pattern
            // longer than the source all give -1 before scanning. A negative start passes this
            // check, and the first array access then throws IndexOutOfRangeException.
            if (search_in.Length <= 0 || search_bytes.Length <= 0 || start > search_in.Length - search_bytes.Length || search_in.Length < search_bytes.Length)
                return ind;

            // The last candidate is Length - search_bytes.Length, so search_in[i + j] below never
            // reads past the end.
            for (var i = start; i <= search_in.Length - search_bytes.Length; i++)
            {
                if (search_in[i] != search_bytes[0]) continue;

                // A one-byte search_in forces a one-byte pattern, so the first-byte match is
                // already complete and control falls through to take i; with a one-byte pattern
                // the inner loop runs zero times and line_flag stays true.
                if (search_in.Length > 1)
                {
                    var line_flag = true;
                    // Compares the remaining pattern bytes; the first mismatch abandons this start
                    // position, and i moves on by one.
                    for (var j = 1; j <= search_bytes.Length - 1; j++)
                    {
                        if (search_in[i + j] != search_bytes[j])
                        {
                            line_flag = false;
                            break;
                        }
                    }

                    if (!line_flag) continue;

                    ind = i;
                    break;
                }

                ind = i;
                break;
            }

            return ind;
        }

        #endregion

        /// <summary>
        /// Смена раскладки клавиатуры (русско-английская)
        /// </summary>
        /// <param name="text">Текст для смены раскладки</param>
        /// <returns>Текст со сменой раскладки</returns>
        private const string KeymapEngKeys = "~`!#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:ZXCVBNM<>qwertyuiop[]asdfghjkl;'zxcvbnm,./?\"@";
        /// <summary>
        /// Both tables are aligned by position, so a character's index in one gives its counterpart
        /// in the other: 'Q' is at index 14 in the Latin table and 'Й' at index 14 here. Some
        /// characters, such as '!', '%' and '*', sit at the same index in both and map to
        /// themselves.
        /// </summary>
        private const string KeymapRusKeys = "Ёё!№;%:?*()_+/ЙЦУКЕНГШЩЗХЪФЫВАПРОЛДЖЯЧСМИТЬБЮйцукенгшщзхъфывапролджэячсмитьбю.,Э\"";

        public static string KeymapConverter(this string text)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));

            // Picks the direction from the text itself: text judged Latin by
            // KeymapConverterCheckIsLatin is mapped to Cyrillic, and anything else is mapped to
            // Latin.
            return KeymapConverter(text, text.KeymapConverterCheckIsLatin());
        }

        public static bool KeymapConverterCheckIsLatin(this string text)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));

            // Counts the characters found in each table; characters present in both, such as '!'
            // or '(', add to both counts. A tie, including empty text, returns false, so
            // KeymapConverter then converts from Cyrillic to Latin.
            var eng_symbols = text.Where(char_local => KeymapEngKeys.Any(char_in_sequence =>
            {
                if (char_local == char_in_sequence)
                    return true;

                return false;
            }));

            var ru_symbols = text.Where(char_local => KeymapRusKeys.Any(char_in_sequence =>
            {
                if (char_local == char_in_sequence)
                    return true;

                return false;
            }));

            return eng_symbols.Count() > ru_symbols.Count();
        }

        public static string KeymapConverter(this string text, bool is_latin)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));

            var keymap_str = string.Empty;

            // is_latin chooses which table is searched. IndexOf takes the first occurrence, and
            // characters in neither table, such as digits, are copied unchanged. For example,
            // "ghbdtn" with is_latin true becomes "привет".
            if (is_latin)
            {
                foreach (var item in text)
                {
                    var ind = KeymapEngKeys.IndexOf(item);
                    if (ind != -1)
                    {
                        keymap_str += KeymapRusKeys[ind].ToString();
                        continue;
                    }

                    keymap_str += item.ToString();
                }
            }
            else
            {
                foreach (var item in text)
                {
                    var ind = KeymapRusKeys.IndexOf(item);
                    if (ind != -1)
                    {
                        keymap_str += KeymapEngKeys[ind].ToString();
                        continue;
                    }

                    //вернуть назад имя (без конвертации)
                    keymap_str += item.ToString();
                }
            }

            return keymap_str;
        }

        /// <summary>
		/// Создает глубокую копию объекта
		/// </summary>
		/// <param name="obj">Объект</param>
		/// <returns>Глубокая копия объекта</returns>
        public static async Task<T> DeepCopyAsync<T>(this T obj)
        {
            // A null argument throws ArgumentNullException without a parameter name. The whole
            // object graph must be serializable by BinaryFormatter, otherwise Serialize throws
            // SerializationException.
            if (obj == null) throw new ArgumentNullException();

            T new_obj = default;
            var formatter = new BinaryFormatter();

            using (var mem_stream = new MemoryStream())
            {
                // Serialization and deserialization run on a thread-pool thread. new_obj is
                // written inside the lambda and read only after the await, when the task has
                // finished; ConfigureAwait(false) lets the method resume without the caller's
                // synchronization context.
                await Task.Run(() =>
                {
                    formatter.Serialize(mem_stream, obj);
                    mem_stream.Flush();
                    // Rewinding is needed because Serialize leaves the stream at its end, where
                    // Deserialize would find no data.
                    mem_stream.Seek(0, SeekOrigin.Begin);
                    new_obj = (T)formatter.Deserialize(mem_stream);
                }).ConfigureAwait(false);

                return new_obj;
            }
        }

        /// <summary>
        /// Synchronous counterpart of DeepCopyAsync: serializes obj into a memory stream, rewinds
        /// it, and deserializes a new, independent object graph on the calling thread.
        /// </summary>
        public static T DeepCopy<T>(this T obj)
        {
            if (obj == null) throw new ArgumentNullException();

            using (var mem_stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();

                formatter.Serialize(mem_stream, obj);
                mem_stream.Flush();
                mem_stream.Seek(0, SeekOrigin.Begin);
                var new_obj = (T)formatter.Deserialize(mem_stream);

                return new_obj;
            }
        }

        /// <summary>
        /// Сериализация объекта (упаковка в массив байт)
        /// </summary>
        /// <typeparam name="T">Тип объекта для упаковки</typeparam>
        /// <param name="input_object">Объект</param>
        /// <returns>Массив байт (упакованный объект)</returns>
        public static async Task<byte[]> BinarySerializationAsync<T>(this T input_object)
        {
            if (input_object == null) throw new ArgumentNullException();

            var formatter = new BinaryFormatter();

            using (var mem_stream = new MemoryStream())
            {
                await Task.Run(() =>
                {
                    formatter.Serialize(mem_stream, input_object);
                }).ConfigureAwait(false);

                // ToArray copies the whole written buffer whatever the stream position, so no
                // rewind is needed before taking the bytes.
                return mem_stream.ToArray();
            }
        }

        /// <summary>
        /// Десериализация объекта (распаковка из массива байт)
        /// </summary>
        /// <typeparam name="T">Тип объекта для распаковки</typeparam>
        /// <param name="input_buf">Буфер (упакованный объект в массиве байт)</param>
        /// <returns>Объект</returns>
        public static async Task<T> BinaryDeSerializationAsync<T>(this byte[] input_buf)
        {
            if (input_buf == null) throw new ArgumentNullException();

            T new_obj = default;
            var formatter = new BinaryFormatter();

            using (var mem_stream = new MemoryStream(input_buf))
            {
                await Task.Run(() =>
                {
                    // The bytes must hold a BinaryFormatter stream, such as one from
                    // BinarySerializationAsync; the cast throws InvalidCastException when the
                    // stored object is of another type than T.
                    new_obj = (T)formatter.Deserialize(mem_stream);
                }).ConfigureAwait(false);

                return new_obj;
            }
        }

        /// <summary>
        /// Two objects count as equal when their BinaryFormatter serializations are byte-for-byte
        /// identical, so the type and every serialized field take part, while reference identity
        /// and any Equals override are not used. Both objects must be serializable.
        /// </summary>
        public static bool Compare<T>(this T first_object, T second_object)
        {
            using (var first_mem_stream = new MemoryStream())
            {
                var first_formatter = new BinaryFormatter();
                first_formatter.Serialize(first_mem_stream, first_object);

                using (var second_mem_stream = new MemoryStream())
                {
                    var second_formatter = new BinaryFormatter();
                    second_formatter.Serialize(second_mem_stream, second_object);

                    var first_array = first_mem_stream.ToArray();
                    var second_array = second_mem_stream.ToArray();

                    return first_array.SequenceEqual(second_array);
                }
            }
        }

        /// <summary>
        /// Does the same byte comparison as Compare, with each serialization and the final
        /// SequenceEqual run on a thread-pool thread in turn; the second serialization starts only
        /// after the first has finished.
        /// </summary>
        public static async Task<bool> CompareAsync<T>(this T first_object, T second_object)
        {
            using (var first_mem_stream = new MemoryStream())
            {
                var first_formatter = new BinaryFormatter();
                await Task.Run(() => first_formatter.Serialize(first_mem_stream, first_object)).ConfigureAwait(false);

                using (var second_mem_stream = new MemoryStream())
                {
                    var second_formatter = new BinaryFormatter();
                    await Task.Run(() => second_formatter.Serialize(second_mem_stream, second_object)).ConfigureAwait(false);

                    var first_array = first_mem_stream.ToArray();
                    var second_array = second_mem_stream.ToArray();

                    var result = false;
                    await Task.Run(() => result = first_array.SequenceEqual(second_array)).ConfigureAwait(false);

                    return result;
                }
            }
        }

        /// <summary>
        /// Проверка текущего ЦПУ на виртуальность
        /// </summary>
        public static bool DetectVirtualMachine()
        {
            // Queries WMI for the computer system and returns true on the first instance whose
            // lower-cased Manufacturer or Model contains one of the listed vendor words; Model is
            // checked only when present. There is no try block, so WMI errors or a null
            // Manufacturer propagate as exceptions.
            using (var searcher = new ManagementObjectSearcher("Select * from Win32_ComputerSystem"))
            {
                foreach (var manage_object in searcher.Get())
                {
                    var manufacturer = manage_object["Manufacturer"].ToString().ToLower();
                    if ((manufacturer.Contains("microsoft corporation") || manufacturer.Contains("vmware")) || manufacturer.Contains("oracle"))
                    {
                        return true;
                    }

                    if (manage_object["Model"] != null)
                    {
                        var model = manage_object["Model"].ToString().ToLower();
                        if ((model.Contains("microsoft corporation") || model.Contains("vmware") || model.Contains("oracle")) || model.Contains("virtualbox"))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Get unique identifier of current computer (unique for any different main board\computer). Get MD5 hash summ of core computer parameters
        /// </summary>
        public static string GetUniqueIdComputer(string entropy = "")
        {
            // get unique hardware guid
            return CryptographicClass.GetMD5Hash(GetSerialNumber() + entropy +
                                             GetProcessorID() + GetBoardProductName() + GetUUID());
        }

        /// <summary>
        /// Reads SerialNumber from the first CIM_Card instance only. Any failure, including a null
        /// property whose ToString throws, is caught and turned into the fixed marker, as is an
        /// empty result; the other WMI string getters below follow the same pattern, each with its
        /// own marker.
        /// </summary>
        internal static string GetSerialNumber()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM CIM_Card"))
                {
                    foreach (var manag in searcher.Get())
                    {
                        var obj = (ManagementObject)manag;
                        return obj["SerialNumber"].ToString();
                    }

                    return "ErrorSN";
                }
            }
            catch
            {
                return "ErrorSN";
            }
        }

        /// <summary>
        /// Only the first Win32_Processor instance is read; further processor entries are ignored.
        /// </summary>
        internal static string GetProcessorID()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_Processor"))
                {
                    foreach (var manag in searcher.Get())
                    {
                        var obj = (ManagementObject)manag;
                        return obj["ProcessorId"].ToString();
                    }

                    return "ErrorId";
                }
            }
            catch
            {
                return "ErrorId";
            }
        }

        internal static string GetBoardProductName()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_BaseBoard"))
                {
                    foreach (var manag in searcher.Get())
                    {
                        var obj = (ManagementObject)manag;
                        return obj["Product"].ToString();
                    }

                    return "ErrorProduct";
                }
            }
            catch
            {
                return "ErrorProduct";
            }
        }

        /// <summary>
        /// Reads only the UUID column. Together with the three getters above it feeds
        /// GetUniqueIdComputer, where a failed query contributes its marker text instead of
        /// stopping the hash.
        /// </summary>
        internal static string GetUUID()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT UUID FROM Win32_ComputerSystemProduct"))
                {
                    foreach (var manag in searcher.Get())
                    {
                        var obj = (ManagementObject)manag;
                        return obj["UUID"].ToString();
                    }

                    return "ErrorUUID";
                }
            }
            catch
            {
                return "ErrorUUID";
            }
        }

        #region Utils and Extensions
        /// <summary>
        /// Обратная связь для отлова ошибок в задачах
        /// </summary>
        /// <param name="forget_task">Задача</param>
        public static void ForgetSafely(this Task forget_task)
        {
            // The continuation runs whatever the outcome, but Exception is set only for a faulted
            // task, so cancelled and successful tasks pass silently. The base exception is logged,
            // and Debug.Assert reports it in DEBUG builds only. Nothing waits on the continuation,
            // so the caller returns at once.
            forget_task.ContinueWith((task) =>
            {
                if (task.Exception != null)
                {
                    Log.Instance.For(MethodBase.GetCurrentMethod()?.DeclaringType).Error(@"Одна из не ожидаемых операций была завершена с ошибкой", task.Exception.GetBaseException());
                    Debug.Assert(false, "Одна из не ожидаемых операций была завершена с ошибкой", task.Exception.GetBaseException().ToString());
                }
            });
        }

        /// <summary>
        /// Runs action while holding semaphore: at once when it is free, otherwise once its holder
        /// releases it, without blocking the calling thread.
        /// </summary>
        public static void RunWhenFree(this SemaphoreSlim semaphore, Action action)
        {
            // run wraps action so that the semaphore is released even when action throws; each
            // path below releases exactly the one slot it acquired.
            Action run = () =>
            {
                try
                {
                    action();
                }
                finally
                {
                    semaphore.Release();
                }
            };
            // Wait(0) takes a slot only if one is free right now and never blocks. On success,
            // action runs synchronously on the calling thread and its exceptions reach the caller;
            // otherwise WaitAsync queues for the next release, and run executes in a continuation.
            if (semaphore.Wait(0))
                run();
            else
                semaphore.WaitAsync().ContinueWith(_ => run());
        }

        /// <summary>
        /// Fire-and-forget with a concurrency cap: func runs only while holding a slot of the
        /// global semaphore, so at most GetProcessCountForParallelOperations() such calls run at
        /// once, unless other code also takes or releases SemaphoreSlimGlobalLimit.
        /// </summary>
        public static void ForgetSafelyLimit(Func<Task> func, bool continue_on_captured_context = true)
        {
            // When a slot is free, WaitAsync completes at once and func starts synchronously on
            // the caller's thread up to its first incomplete await; otherwise this call returns
            // immediately and func starts later.
            ForgetSafely(ForgetSafelyTask(func, continue_on_captured_context));

            async Task ForgetSafelyTask(Func<Task> func, bool on_captured_context)
            {
                // With continue_on_captured_context true, each await resumes on the caller's
                // synchronization context, if there is one; with false, the rest may run on a
                // thread-pool thread.
                await semaphore_slim_global_limit.WaitAsync().ConfigureAwait(on_captured_context);
                try
                {
                    await func().ConfigureAwait(on_captured_context);
                }
                catch (Exception exception)
                {
                    // Exceptions from func are logged and swallowed here, so the task handed to
                    // ForgetSafely completes normally; the finally block then returns the slot,
                    // which keeps a failing func from shrinking the limit.
                    Log.Instance.For(MethodBase.GetCurrentMethod()?.DeclaringType).Error(@"Одна из не ожидаемых лимитных операций была завершена с ошибкой", exception);
                    Debug.Assert(false, "Одна из не ожидаемых операций лимитных была завершена с ошибкой", exception.ToString());
                }
                finally
                {
                    semaphore_slim_global_limit.Release();
                }
            }
        }

        /// <summary>
        /// Derives the slot count from the logical processor count: 3 to 8 processors give one
        /// fewer (4 gives 3), counts above 9 are capped at 8 (16 gives 8), and every other count
        /// gives 1.
        /// </summary>
        public static int GetProcessCountForParallelOperations()
        {
            switch (Environment.ProcessorCount)
            {
                case var _ when Environment.ProcessorCount > 2 && Environment.ProcessorCount < 9:
                    return Environment.ProcessorCount - 1;
                case var _ when Environment.ProcessorCount > 9:
                    return 8;
                default:
                    return 1;
            }
        }


        /// <summary>
        /// The task passed in was already created by the caller, so Task.Run moves only the await
        /// onto a thread-pool thread, not the task's own work.
        /// </summary>
        [Obsolete]
        public static async Task ExecuteOtherThreadAsync(this Task task)
        {
            await Task.Run(async () =>
            {
                await task.ConfigureAwait(false);
            }).ConfigureAwait(false);
        }

        public static void InvokeSyncContext<T>(this EventHandler<T> handler, object sender, T e)
        {
            // Post queues the call on the shared SyncContext and returns without waiting; handler
            // is captured now, and a null handler does nothing when the callback runs.
            GlobalVariables.ThreadVar.SyncContext.Post(_ => { handler?.Invoke(sender, e); }, null);
        }

        public static void InvokeSyncContext(this EventHandler handler, object sender, EventArgs e)
        {
            GlobalVariables.ThreadVar.SyncContext.Post(_ => { handler?.Invoke(sender, e); }, null);
        }

        public static void InvokeAsyncContext<T>(this EventHandler<T> handler, object sender, T e)
        {
            // Runs the handler on a thread-pool thread; an exception it throws faults that task
            // and is logged by ForgetSafely.
            Task.Run(() => { handler?.Invoke(sender, e); }).ForgetSafely();
        }

        public static string MethodSignature(params object[] parameters_o)
        {
            // Frame 1 is the method that called MethodSignature. When that frame is named
            // MoveNext, the code reads frame 3 instead and takes that method's name and
            // parameters.
            var current_method_info = new StackFrame(1).GetMethod();

            if (current_method_info == null)
                return string.Empty;

            if (current_method_info.Name.ToLower().Contains("movenext"))
            {
                current_method_info = new StackFrame(3).GetMethod();
            }

            var parameters = current_method_info.GetParameters();

            // A count mismatch is logged and asserted but does not stop the method: extra values
            // are ignored, while too few values make parameters_o[i] throw
            // IndexOutOfRangeException when the list below is built.
            if (parameters.Length != parameters_o.Length)
            {
                Log.Instance.ForMethod().Error("Количество переданных параметров не соответствует реальному количеству параметров в методе");
                Debug.Assert(false, "Количество переданных параметров не соответствует реальному количеству параметров в методе");
            }

            // Pairs each declared parameter with the value at the same position. For Foo(int a,
            // string b) called as MethodSignature(5, "x"), the result is "Foo(a=[5], b=[x])", and
            // a null value prints as empty brackets.
            var method_parameters = parameters.Select((t, i) => $"{t.Name}=[{parameters_o[i]}]").ToList();

            return current_method_info.Name + "(" + method_parameters.ToStringExt(", ") + ")";
        }
        #endregion

        /// <summary>
        /// Выполняет задачу в отдельном потоке и возвращает ее результат
        /// ВНИМАНИЕ - Вызывающий код будет ожидать, не пренебрегая сигнатурой
        /// </summary>
        public static async Task<IEnumerable<T>> ExecuteLinqAsync<T>(this IEnumerable<Task<T>> linq_tasks)
        {
            // WhenAll enumerates linq_tasks once, so a lazy Select creates and starts every task
            // at that point. Results come back in input order, and if any task faults, the await
            // rethrows its first exception.
            return await Task.WhenAll(linq_tasks).ConfigureAwait(false);
        }
        public static Task ExecuteLinqAsync(this IEnumerable<Task> linq_tasks)
        {
            return Task.WhenAll(linq_tasks);
        }
        public static Task ExecuteWithDelay(this Task task, TimeSpan? delay = null)
        {
            // Completes only when both the task and the delay have finished, so the call lasts at
            // least the delay (500 ms by default): a 100 ms task completes at about 500 ms, and an
            // 800 ms task at about 800 ms.
            return Task.WhenAll(task, Task.Delay(delay ?? TimeSpan.FromMilliseconds(500)));
        }
        public static async Task<T> ExecuteWithDelayAsync<T>(this Task<T> task, TimeSpan? delay = null)
        {
            var custom_delay = Task.Delay(delay ?? TimeSpan.FromMilliseconds(500));
            // Applies the same minimum duration as ExecuteWithDelay while keeping the result. If
            // the task wins the race, the delay is awaited too, and the final await returns the
            // value or rethrows the task's exception only after the delay has passed.
            var result = await Task.WhenAny(task, custom_delay).ConfigureAwait(false);
            if (result == task)
                await custom_delay.ConfigureAwait(false);

            return await task.ConfigureAwait(false);
        }
        public static async Task<bool> WithTimeoutAsync(this Task task, TimeSpan timeout)
        {
            // True when the task reaches any final state, including faulted or cancelled, before
            // timeout elapses. On false the task keeps running and is not cancelled, and its
            // exception is not observed here.
            return await Task.WhenAny(task, Task.Delay(timeout)).ConfigureAwait(false) == task;
        }

        /// <summary>
        /// Время с последнего действия пользователя в секундах
        /// </summary>
        public static int GetLastInputTime()
        {
            // A locked session is reported as int.MaxValue seconds, so it compares greater than
            // any idle threshold.
            if (IsWorkstationLocked())
                return int.MaxValue;

            var idle_time = 0;

            // cbSize has to hold the structure size before the call, as GetLastInputInfo requires.
            var last_input_info = new NativeMethods.Lastinputinfo
            {
                cbSize = NativeMethods.Lastinputinfo.SizeOf,
                dwTime = 0
            };

            // Both values are milliseconds from the same 32-bit tick counter, so casting dwTime to
            // int keeps them comparable. Example: TickCount 125000 and dwTime 95000 give 30000 ms,
            // returned as 30 seconds.
            var envTicks = Environment.TickCount;
            if (NativeMethods.GetLastInputInfo(ref last_input_info))
            {
                var lastInputTick = (int)last_input_info.dwTime;

                idle_time = envTicks - lastInputTick;
            }

            // A failed native call leaves idle_time at 0, and a non-positive difference is also
            // reported as 0; integer division drops partial seconds.
            return (idle_time > 0) ? (idle_time / 1000) : 0;
        }

        /// <summary>
        /// Проверяет физически заблокирована сессия пользователя или нет
        /// </summary>
        public static bool IsWorkstationLocked()
        {
            // Every check that cannot confirm an unlocked session returns true, so
            // GetLastInputTime then falls back to its locked result.
            var processId = (uint)Process.GetCurrentProcess().Id;
            {
                if (!NativeMethods.ProcessIdToSessionId(processId, out var sessionId))
                {
                    return true; // Доступ в сессию запрещен
                }

                // IntPtr.Zero selects the local server, and a zero return means the query failed.
                var fromProcessResult = NativeMethods.WTSQuerySessionInformation(IntPtr.Zero, sessionId, NativeMethods.WTS_INFO_CLASS.WTSSessionInfoEx, out var sessionInfoPtr, out _);
                if (fromProcessResult == 0)
                {
                    return true; // Ошибка - работает по умолчанию как для заблокированной сессии
                }

                int sessionFlags;
                try
                {
                    // The try block makes WTSFreeMemory run on every path out of it, including the
                    // early return for an unexpected level, so the native buffer is released.
                    var sessionInfo = (NativeMethods.WTSINFOEX)Marshal.PtrToStructure(sessionInfoPtr, typeof(NativeMethods.WTSINFOEX));

                    // Only the level-1 layout is read, and SessionFlags lives in the level-1 part
                    // of the returned data.
                    if (sessionInfo.Level != 1)
                    {
                        return true; // Что-то пошло не так. Было запрошены данные уровня 1, но что-то другое утверждает, что результат другого уровня. По умолчанию он будет работать как для заблокированной сессии
                    }

                    sessionFlags = sessionInfo.Data.WTSInfoExLevel1.SessionFlags;
                }
                finally
                {
                    NativeMethods.WTSFreeMemory(sessionInfoPtr);
                }

                // Unknown flag values count as locked on every OS version; IsWindows7 runs a fresh
                // WMI query on each call.
                return IsWindows7()
                    ? sessionFlags switch
                    {
                        NativeMethods.WtsConnectedSessionLockState.Locked => false,
                        NativeMethods.WtsConnectedSessionLockState.Unlocked => true,
                        _ => true, // unknown
                    }
                    : sessionFlags switch
                    {
                        NativeMethods.WtsConnectedSessionLockState.Locked => true,
                        NativeMethods.WtsConnectedSessionLockState.Unlocked => false,
                        _ => true, // unknown
                    }; // В Windows 7 значение 'Locked' означает, что сессия разблокирована, а 'Unlocked' - что сеанс заблокирован
            }
        }

        /// <summary>
        /// Проверяет, что операционная система - Windows 7 (версия 6.1)
        /// </summary>
        internal static bool IsWindows7()
        {
            var os_version = GetOsVersion();
            // WMI reports versions such as "6.1.7601", which parse to Major 6 and Minor 1.
            return os_version.Major == 6 && os_version.Minor == 1;
        }
        #region Utilits

        /// <summary>
        /// Выполнение кода функции только на сервере
        /// </summary>
        /// <param name="name">Имя вызывающего метода</param>
        [Conditional("DEBUG")]
        public static void ForServerExecute([CallerMemberName] string name = null)
        {
            // [Conditional("DEBUG")] removes calls to this method, together with their argument
            // evaluation, from builds without the DEBUG symbol; in DEBUG builds the check is
            // further gated by GlobalVariables.General.ServerCheck.
            if (!GlobalVariables.General.ServerCheck) return;
            var all_assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // Only assemblies already loaded into the current AppDomain are inspected, by a
            // case-insensitive substring of their full names.
            var is_server = all_assemblies.Any(assembly => assembly.FullName.ToLower().Contains("corenets"));

            if (!is_server)
            {
                Log.Instance.ForMethod().Warn("Использование метода помеченного как серверный не в контексте сервера: " + name);
            }

            Debug.Assert(is_server, "Использование метода помеченного как серверный не в контексте сервера: " + name);
        }

        /// <summary>
        /// Получения информации об операционной системе, процессоре и памяти
        /// </summary>
        /// <returns>Информации об ОС, процессоре и памяти</returns>
        public static string GetSystemInfo()
        {
            // Each getter runs its own WMI query, and a failed query shows its error marker in
            // place of a value; PhysicalMemorySize is TotalVisibleMemorySize, which WMI reports in
            // kilobytes.
            return
                $"SystemInfo:{Environment.NewLine}" +
                $"{Environment.NewLine}" +
                $"OSName: {GetOperationSystemName()}{Environment.NewLine}" +
                $"OSArchitecture: {GetOperationSystemArchitecture()}{Environment.NewLine}" +
                $"OSVersion: {GetOperationSystemVersion()}{Environment.NewLine}" +
                $"ProcessorName: {GetProcessorName()}{Environment.NewLine}" +
                $"ProcessorCount: {Environment.ProcessorCount}{Environment.NewLine}" +
                $"PhysicalMemorySize: {GetOperationSystemMemorySize()}{Environment.NewLine}";
        }

        /// <summary>
        /// Takes the Name of the first Win32_Processor instance, with the same catch-all fallback
        /// as the other getters.
        /// </summary>
        internal static string GetProcessorName()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_Processor"))
                {
                    foreach (var manag in searcher.Get())
                    {
                        var obj = (ManagementObject)manag;
                        return obj["Name"].ToString();
                    }

                    return "ErrorProcName";
                }
            }
            catch
            {
                return "ErrorProcName";
            }
        }

        internal static string GetOperationSystemName()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_OperatingSystem"))
                {
                    foreach (var manag in searcher.Get())
                    {
                        var obj = (ManagementObject)manag;
                        return obj["Caption"].ToString();
                    }

                    return "ErrorOSName";
                }
            }
            catch
            {
                return "ErrorOSName";
            }
        }

        internal static string GetOperationSystemArchitecture()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_OperatingSystem"))
                {
                    foreach (var manag in searcher.Get())
                    {
                        var obj = (ManagementObject)manag;
                        return obj["OSArchitecture"].ToString();
                    }

                    return "ErrorOSArchitecture";
                }
            }
            catch
            {
                return "ErrorOSArchitecture";
            }
        }

        internal static string GetOperationSystemVersion()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_OperatingSystem"))
                {
                    foreach (var manag in searcher.Get())
                    {
                        var obj = (ManagementObject)manag;
                        return obj["Version"].ToString();
                    }

                    return "ErrorOSVersion";
                }
            }
            catch
            {
                return "ErrorOSVersion";
            }
        }

        /// <summary>
        /// The number is returned as WMI's text, with no unit added.
        /// </summary>
        internal static string GetOperationSystemMemorySize()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_OperatingSystem"))
                {
                    foreach (var manag in searcher.Get())
                    {
                        var obj = (ManagementObject)manag;
                        return obj["TotalVisibleMemorySize"].ToString();
                    }

                    return "ErrorMemorySize";
                }
            }
            catch
            {
                return "ErrorMemorySize";
            }
        }


        /// <summary>
        /// Определение версии операционной системы
        /// </summary>
        public static Version GetOsVersion()
        {
            // Unlike the getters above, this has no try block, so WMI errors and a version string
            // that Version cannot parse propagate; an empty result yields version 0.0, which
            // IsWindows7 treats as not Windows 7.
            var search = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_OperatingSystem");
            foreach (var manag in search.Get())
            {
                var obj = (ManagementObject)manag;
                var os_version = obj["Version"].ToString();
                return new Version(os_version);
            }

            return new Version();
        }

        /// <summary>
        /// Определение платформы операционной системы
        /// </summary>
        /// <returns>Выяснить наличие установленной операционной системы x64 или x32</returns>
        public static bool Is64Bit()
        {
            // The loop keeps the last instance's OSArchitecture. The result is true when that text
            // contains "64", as in "64-bit", and false when no instance is returned.
            var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_OperatingSystem");
            var result_data = string.Empty;
            foreach (var manag in searcher.Get())
            {
                var obj = (ManagementObject)manag;
                result_data = obj["OSArchitecture"].ToString();
            }

            return result_data.IndexOf("64", StringComparison.InvariantCultureIgnoreCase) != -1;
        }

        /// <summary>
        /// Проверка на установку в домене
        /// </summary>
        /// <returns>True - в домене, false если нет </returns>
        public static bool PartOfDomain()
        {
            var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_ComputerSystem");
            var result_data = false;
            foreach (var manag in searcher.Get())
            {
                // Only the first instance is read, and Convert.ToBoolean turns a null property
                // value into false.
                result_data = Convert.ToBoolean(manag["PartOfDomain"]);
                break;
            }

            return result_data;
        }

        /// <summary>
        /// Получить все команды запуска из переменных окружения
        /// </summary>
        public static Dictionary<string, string> GetCommandString()
        {
            // Environment.CommandLine starts with the program path, which ends up in the first
            // segment that GetCommandStringFromStr skips.
            var com_line_args = Environment.CommandLine;
            var dictionary = GetCommandStringFromStr(com_line_args);

            return dictionary;
        }

        public static Dictionary<string, string> GetCommandStringFromStr(string command_line)
        {
            // Splits on "--" and on a custom URI scheme prefix, so parameters can come from
            // ordinary switches or from a protocol link; a "--" inside a value splits it as well.
            var args = command_line.Split(new[] { @"--", @"taldanex://" }, StringSplitOptions.RemoveEmptyEntries);

            var com_line_args = new Dictionary<string, string>();

            // Index 0 holds whatever precedes the first separator, such as the program path, and
            // is never parsed as a parameter.
            for (var i = 1; i < args.Length; i++)
            {
                // Trailing slashes, as left by a link, are cut before trimming. The name is
                // everything up to the first whitespace, lower-cased, and the value is the trimmed
                // rest with its case kept: "app.exe --Mode Fast --debug" gives mode=Fast and debug
                // with an empty value.
                var current_arg = args[i].TrimEnd('/').Trim();
                var parameter_name = Regex.Match(current_arg, "^\\S*").Value.ToLower();
                var parameter_value = Regex.Match(current_arg, @"\s.*").Value.Trim();

                // Add throws ArgumentException when the same name appears twice, compared after
                // lower-casing.
                com_line_args.Add(parameter_name, parameter_value);
            }

            return com_line_args;
        }

        /// <summary>
        /// NewItems are the items found only in new_items and DeletedItems those found only in
        /// exist_items, by default equality, and Except also drops duplicates. Example: exist
        /// {1,2,3} and new {2,3,4} give NewItems {4} and DeletedItems {1}.
        /// </summary>
        public static (List<T> NewItems, List<T> DeletedItems) CalculateDifference<T>(IEnumerable<T> exist_items, IEnumerable<T> new_items)
        {
            // Arrays are used as they are and other sequences are materialised once, so each input
            // is enumerated a single time.
            var exist_array = exist_items as T[] ?? exist_items.ToArray();

            var new_array = new_items as T[] ?? new_items.ToArray();
            var except_old_item = exist_array.Except(new_array).ToList();
            var except_new_item = new_array.Except(exist_array).ToList();

            return (except_new_item, except_old_item);
        }

        public static bool IsEqualTo<T>(this T[] first_array, params T[][] arrays_to_compare)
        {
            if (first_array == null) throw new ArgumentNullException(nameof(first_array));
            if (arrays_to_compare == null) throw new ArgumentNullException(nameof(arrays_to_compare));

            var result = false;

            foreach (var second_array in arrays_to_compare)
            {
                // Sorting both sides ignores order but not counts: {3,1,2} equals {1,2,3} but not
                // {1,2,2}. The result is true as soon as any array matches and false when none are
                // given; sorting uses the default comparer, so element types must be comparable.
                result = first_array.OrderBy(i => i).SequenceEqual(second_array.OrderBy(i => i));

                if (result) break;
            }

            return result;
        }
        public static bool IsEqualTo<T>(this T[] first_array, IEqualityComparer<T> comparer, params T[][] arrays_to_compare)
        {
            if (first_array == null) throw new ArgumentNullException(nameof(first_array));
            if (arrays_to_compare == null) throw new ArgumentNullException(nameof(arrays_to_compare));

            var result = false;

            foreach (var second_array in arrays_to_compare)
            {
                // comparer is used only for the element-by-element equality after sorting; the
                // order itself still comes from the default comparer.
                result = first_array.OrderBy(i => i).SequenceEqual(second_array.OrderBy(i => i), comparer);

                if (result) break;
            }

            return result;
        }

        public static void Move<T>(this IList<T> list, int old_index, int new_index)
        {
            var item = list[old_index];

            // new_index applies after the removal: for {a,b,c,d}, Move(0, 2) removes a to get
            // {b,c,d}, then inserts it at 2, giving {b,c,a,d}.
            list.RemoveAt(old_index);
            list.Insert(new_index, item);
        }

        /// <summary>
        /// Добавляет элементы по порядку и возвращает ту же коллекцию
        /// </summary>
        public static ICollection<T> AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            // ToList snapshots items first, so passing the collection itself as items appends a
            // copy of its contents instead of changing it while it is enumerated.
            foreach (var item in items.ToList())
                collection.Add(item);

            return collection;
        }

        /// <summary>
        /// Выполняет действие для каждого элемента по порядку
        /// </summary>
        public static void Foreach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        /// <summary>
        /// Делит элементы по порядку: Item1 - первый из каждой группы равных, Item2 - его повторы
        /// </summary>
        public static (List<T>, List<T>) GetSameAndUniqueItems<T>(this IEnumerable<T> items, IEqualityComparer<T> comparer)
        {
            var unique = new List<T>();
            var same = new List<T>();
            // Each item is checked against the unique list with comparer, so the cost grows
            // quadratically. With a case-insensitive comparer, {"a","A","b"} gives unique
            // {"a","b"} and same {"A"}.
            foreach (var item in items)
                (unique.Contains(item, comparer) ? same : unique).Add(item);
            return (unique, same);
        }

        public static void Swap<T>(this IList<T> list, int old_index, int new_index)
        {
            // Both items are read before either is written, so equal indexes leave the list
            // unchanged.
            var item1 = list[old_index];
            var item2 = list[new_index];

            list[old_index] = item2;
            list[new_index] = item1;
        }

        public static string FirstLetterIsCapital(this string word)
        {
            if (string.IsNullOrWhiteSpace(word))
                return word;

            // Only the first character is upper-cased, with invariant rules; the rest is kept as
            // is, and null, empty or whitespace-only input is returned untouched.
            var first_letter = word.Substring(0, 1).ToUpperInvariant();
            return first_letter + word.Substring(1);
        }

        public static T[] ExtractEnums<T>(this T enumerable, bool remove_enum_zero = false) where T : Enum
        {
            var enum_values = (T[])Enum.GetValues(typeof(T));

            // HasFlag is tested against every defined member, so a member with value 0 always
            // matches, and composite members match when all their bits are set. For None=0, A=1,
            // B=2, C=4 and value A|C, the list is {None, A, C}.
            var enums = enum_values.Where(value => enumerable.HasFlag(value)).ToList();

            if (remove_enum_zero)
            {
                // The zero member is dropped only when something else also matched, so value None
                // still yields {None}; SingleOrDefault throws InvalidOperationException if two
                // members share the value 0.
                if (enums.Count > 1)
                {
                    var zero_element = enums.SingleOrDefault(element => Convert.ToInt64(element) == 0);
                    if (zero_element != null)
                    {
                        enums.Remove(zero_element);
                    }
                }
            }

            return enums.ToArray();
        }

        public static string GetEnumDescription<T>(this T enumeration_value) where T : Enum
        {
            var type = enumeration_value.GetType();
            // The member is looked up by the value's ToString name, so a combined flags value such
            // as "A, C" or an undefined number finds no member and its text is returned, as
            // happens when there is no DescriptionAttribute.
            var memInfo = type.GetMember(enumeration_value.ToString());
            if (memInfo.Length > 0)
            {
                var attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs.Length > 0)
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            return enumeration_value.ToString();
        }

        public static string GetDeclension(int number, string nominativ, string genetiv, string plural)
        {
            var declensions = new[] { nominativ, genetiv, plural };
            // Picks the Russian noun form for a count: cases maps last digits 0 and 5-9 to plural,
            // 1 to nominativ and 2-4 to genetiv, while 5 to 19 modulo 100 always take plural.
            // Examples: 1 and 21 give nominativ, 3 and 22 give genetiv, and 5, 12 and 111 give
            // plural. A negative number produces a negative index and throws.
            var cases = new[] { 2, 0, 1, 1, 1, 2 };
            return declensions[(number % 100 > 4 && number % 100 < 20) ? 2 : cases[(number % 10 < 5) ? number % 10 : 5]];
        }

        /// <summary>
        /// The result has DateTimeKind.Unspecified and no time of day, whatever the input's kind.
        /// </summary>
        public static DateTime FirstDayInMonth(this DateTime date) => new DateTime(date.Year, date.Month, 1);

        public static IEnumerable<DateTime> GetLastDaysOfMonths(DateTime start_date, DateTime end_date)
        {
            // Each step adds a month to the previous last day and recomputes that month's last
            // day; without the recomputation, the end of a 28-day month would move to the 28th in
            // later months. Only dates are compared, so end_date's own month is included only when
            // end_date is its last day.
            for (var day = GetLastDaysOfMonths(start_date); day.Date <= end_date.Date; day = GetLastDaysOfMonths(day.AddMonths(1)))
                yield return day;
        }

        public static DateTime GetLastDaysOfMonths(this DateTime date_time) => new DateTime(date_time.Year, date_time.Month, DateTime.DaysInMonth(date_time.Year, date_time.Month));

        /// <summary>
        /// Treats the input as UTC+3: subtracting 3 hours gives UTC, and ToLocalTime converts that
        /// to the machine's zone. ToLocalTime treats Utc and Unspecified values as UTC but returns
        /// Local values unchanged, so the input must not be of Local kind.
        /// </summary>
        public static DateTime MSKToLocalTime(this DateTime date_time_msk) => date_time_msk.AddHours(-3).ToLocalTime();

        /// <summary>
        /// Any starts an enumeration, so a sequence that can be read only once loses its first
        /// element to this check.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source) => source == null || !source.Any();

        public static (IEnumerable<T> satisfying, IEnumerable<T> others) Partition<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            var satisfying = new List<T>();
            var others = new List<T>();
            // Both lists are filled eagerly in one pass, calling predicate once per element, so
            // later changes to source do not affect the result.
            foreach (var t in source)
                if (predicate(t))
                    satisfying.Add(t);
                else
                    others.Add(t);

            return (satisfying, others);
        }

        public static DateTime[] GetAllDatesBetween(DateTime start_date, DateTime end_date)
        {
            if (start_date > end_date)
            {
                return Array.Empty<DateTime>();
            }

            // Days counts whole days and drops the remainder, and every date keeps start_date's
            // time of day. Start on day 1 at 10:00 and end on day 3 at 09:00 differ by 1 day 23
            // hours, so two dates are returned, day 1 and day 2 at 10:00; equal dates give one
            // element.
            var all_days = Enumerable.Range(0, 1 + end_date.Subtract(start_date).Days)
                .Select(i => start_date.AddDays(i))
                .ToArray();

            return all_days;
        }

        /// <summary>
        /// Добавляет значения к текущему словарю, если его еще нет или перезаписывает существующим
        /// </summary>
        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
            where TKey : IEquatable<TKey>
        {
            // The indexer setter adds a missing key and overwrites an existing one.
            dictionary[key] = value;
        }

        /// <summary>
        /// Поиск строки
        /// </summary>
        /// <typeparam name="T">Тип</typeparam>
        /// <param name="source">Исходный список</param>
        /// <param name="match">Объект к которому применяем слово для выборки</param>
        /// <param name="request">Строка поиска</param>
        /// <returns>Выборку из списка</returns>
        public static IEnumerable<T> Search<T>(this IEnumerable<T> source, Func<T, string> match, string request)
        {
            // Words come from SplitSeparate without quote handling and are lower-cased once. A
            // null, empty or separator-only request yields no words, and the method then returns
            // null, not an empty sequence.
            var words = SplitSeparate(request).Select(x => x.ToLower()).ToArray();
            return words == null || words.Length <= 0 ? null : source.Where(x =>
            {
                var m = match(x);
                // Filtering is deferred. For each element, the matched text passes when it
                // contains the whole lower-cased request or every word in any order, so "red car"
                // matches "the car is red"; an element whose match returns null is skipped.
                return m != null && Search(m.ToLower(), request.ToLower(), words);
            });
        }

        /// <summary>
        /// Поиск строки 100% совпадения фразы или совпадения всех отдельных слов в запросе
        /// </summary>
        /// <param name="source">Исходная строка</param>
        /// <param name="request">Поисковое слово</param>
        /// <param name="words">Список слов составляющих поисковый запрос</param>
        /// <returns>Вернет TRUE если совпадет выборка</returns>
        public static bool Search(this string source, string request, string[] words = null)
        {
            // Contains is ordinal and case-sensitive, so Search<T> lower-cases both sides first.
            // With an empty words array, the word test counts zero of zero and succeeds.
            return !string.IsNullOrEmpty(source) && !string.IsNullOrEmpty(request) && (source.Contains(request) || (words != null && words.Count(source.Contains) == words.Length));
        }

        /// <summary>
        /// Разделяет строку поиска по пробелам
        /// </summary>
        /// <param name="source">Строка поиска</param>
        /// <param name="respecting_quotes">True - не обрабатывать слова заключенные в двойные кавыки</param>
        public static IEnumerable<string> SplitSeparate(this string source, bool respecting_quotes = false)
        {
            var words = new List<string>();
            var word = "";
            var parse_quote_on = false;

            if (!string.IsNullOrEmpty(source))
            {
                foreach (var c in source)
                {
                    // With respecting_quotes, each quote character is dropped and toggles a mode
                    // in which separators stay inside the word: a "b c" d gives {a, b c, d}, and
                    // an unbalanced quote keeps the rest as one word. Without it, the quotes stay
                    // in the words.
                    if (respecting_quotes && c == '"')
                    {
                        parse_quote_on = !parse_quote_on;
                        continue;
                    }

                    // char.IsSeparator matches Unicode space, line and paragraph separators but
                    // not tabs or newlines, which stay inside words; runs of separators produce no
                    // empty words.
                    if (!parse_quote_on && char.IsSeparator(c))
                    {
                        if (string.IsNullOrEmpty(word)) continue;
                        words.Add(word);
                        word = "";
                    }
                    else
                    {
                        word += c;
                    }
                }
            }

            // Adds the final word, which has no separator after it.
            if (!string.IsNullOrEmpty(word))
            {
                words.Add(word);
            }

            return words;
        }

        public static (IEnumerable<T> FirstResult, IEnumerable<T> SecondResult) RemoveSameElements<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            // A null input gives (null, null), not empty sequences.
            if (first == null || second == null)
            {
                return (null, null);
            }

            // Uses the serialization-based Compare, so every pair is serialized and elements must
            // be serializable. Example: first {1,2,3} and second {2,4} give ({1,3}, {4}).
            var result1 = first.Where(x => second.All(arg => !arg.Compare(x))).ToList();
            var result2 = second.Where(y => first.All(arg => !arg.Compare(y))).ToList();

            return (result1, result2);
        }
        #endregion
    }
}

/*
 * Gathers the files a given process has open from three sources and merges them into one array.
 * The sources are the shared dictionary passed in by the caller, handle names returned by
 * GetHandle.exe through a memory-mapped region, and an XML report written by OFV32 or OFV64. All
 * of this runs inside one global atomic block with the Files scope. A missing helper executable
 * ends the application, while any other failure is only logged, so later steps still run and
 * earlier results are kept.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Extensions;
using Extensions.Classes;
using static Extensions.CryptographicClass;
using static Extensions.Logger.Log;

namespace GarleRos.BLL;

/// <summary>
///     Класс для работы с открытыми файлами клиента
/// </summary>
internal sealed class WorkingWithFilesBll
{
    /// <summary>
    /// Each external helper is waited for at most 10 seconds; after that its output is read as it
    /// stands and the process is not killed.
    /// </summary>
    private const int ProcessWaitMilliseconds = 10000;
    /// <summary>
    /// Supplied by the caller and only read here; entries that other code adds concurrently may or
    /// may not appear in a given query.
    /// </summary>
    private readonly ConcurrentDictionary<int, (int id_process, string full_path, long file_size)> open_files_dictionary;
    private readonly SessionProcessing session_processing;

    /// <summary>
    ///     Конструктор
    /// </summary>
    /// <param name="session_processing">Объект сессии клиента</param>
    /// <param name="open_files_dictionary">Коллекция с открытыми файлами клиента (от драйвера)</param>
    public WorkingWithFilesBll(SessionProcessing session_processing,
        ConcurrentDictionary<int, (int id_process, string full_path, long file_size)> open_files_dictionary)
    {
        this.session_processing = session_processing;
        this.open_files_dictionary = open_files_dictionary;
    }

    /// <summary>
    ///     Получить список открытых файлов процесса определенного пользователя
    /// </summary>
    /// <param name="id_process">Id процесса</param>
    /// <returns>Список открытых файлов процесса</returns>
    public async Task<(string path, long size)[]> GetOpenFilesByIdProcessAsync(int id_process)
    {
        var files = new List<(string path, long size)>();
        // The list is filled only inside this atomic block with the Files scope, and is converted
        // to the returned array after the block completes.
        await AtomicAgent.ExecuteGlobalAtomicAsync(async () =>
        {
            // Returns the same list instance it is given, so this assignment keeps the reference
            // unchanged.
            files = OpenFilesThroughTALDANEX(id_process, files);

            //Использование GetHandle
            try
            {
                // A fresh GUID gives the map a unique name, which the helper receives on its
                // command line.
                var new_guid = Guid.NewGuid();
                // If the entry assembly has no location, InvalidOperationException is thrown,
                // caught by the general catch below and logged.
                var get_handle_path = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location) ?? throw new InvalidOperationException(),
                    "GetHandle.exe");
                if (!File.Exists(get_handle_path))
                {
                    // Caught below, logged as fatal, and the application exits with code 1.
                    throw new InvalidProgramException($"Файл {get_handle_path} не найден. Нарушена целостность приложения.");
                }

                // The map is 1048576 bytes (1 MiB); the helper's length prefix and payload must
                // fit inside it.
                using (var memory_mapped_file = MemoryMappedFile.CreateNew(new_guid.ToString(), 1048576)) //1 мегабайт
                {
                    //Заполняем Memory
                    await Task.Run(() =>
                    {
                        var proc = Process.Start(get_handle_path, $"--map_name {new_guid} --process_id {id_process}");
                        proc?.WaitForExit(ProcessWaitMilliseconds);
                    });

                    //Получение результата из Memory
                    IEnumerable<string> handles_name_for_process;
                    using (var memory_mapped_view_accessor = memory_mapped_file.CreateViewAccessor(0, 1048576, MemoryMappedFileAccess.Read))
                    {
                        // The layout is a 4-byte Int32 length n at offset 0 followed by n payload
                        // bytes from offset 4; for n = 200 this reads bytes 4 to 203.
                        var buffer_size = memory_mapped_view_accessor.ReadInt32(0); //Чтение из memory записанного байтового массива
                        var buffer = new byte[buffer_size];
                        memory_mapped_view_accessor.ReadArray(4, buffer, 0, buffer_size);
                        // A payload that fails to deserialize throws here; the general catch logs
                        // it, and the OFV step still runs.
                        handles_name_for_process = await buffer.SecureDeSerializationAsync<IEnumerable<string>>(ProtectionScope.LocalMachine, "handles");
                    }
                    foreach (var handle in handles_name_for_process)
                    {
                        // Only handles containing \Device\Mup\ (case-insensitive) are kept; all
                        // others are skipped.
                        var match = Regex.Match(handle, @"\\Device\\Mup\\", RegexOptions.IgnoreCase);
                        if (!match.Success)
                        {
                            continue;
                        }

                        // Example: "\Device\Mup\server\share\a.txt" becomes
                        // "\\server\share\a.txt".
                        var path = Regex.Replace(handle, @"\\Device\\Mup\\", @"\\", RegexOptions.IgnoreCase);
                        // Size is -1 because the handle name carries no size.
                        files.Add((path, -1));
                    }
                }
            }
            catch (InvalidProgramException program_exception)
            {
                Instance.ForMethod().Fatal(program_exception.Message, program_exception);
                Environment.Exit(1);
            }
            catch (Exception exception)
            {
                // Logged and swallowed, so files already collected are kept and the OFV step still
                // runs.
                Instance.ForMethod().Error("Поглощена, не может быть причиной вылета", exception);
            }

            //Использование OFV
            var temp_file_name = Path.GetTempFileName();
            // The temp file is created before the try, so the finally always has a name to delete.
            try
            {
                var native_tools_path = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location) ?? throw new InvalidOperationException(),
                    "NativeTools");
                // IntPtr.Size of 4 selects the 32-bit tool; any other size selects the 64-bit one.
                var ofv_path = IntPtr.Size == 4 ? Path.Combine(native_tools_path, "OFV32.exe") : Path.Combine(native_tools_path, "OFV64.exe");
                if (!File.Exists(ofv_path))
                {
                    throw new InvalidProgramException($"Файл {ofv_path} не найден. Нарушена целостность приложения.");
                }

                await Task.Run(() =>
                {
                    // Throws if no process with this id exists; the general catch logs it.
                    var process = Process.GetProcessById(id_process);
                    var process_file_name = process.MainModule?.ModuleName;
                    var proc = Process.Start(ofv_path, $"/processfilter \"{process_file_name}\" /sxml \"{temp_file_name}\"");
                    proc?.WaitForExit(ProcessWaitMilliseconds);
                    // Removes every "%_" sequence and every U+FFFF character from the report
                    // before it is parsed as XML.
                    var result = File.ReadAllText(temp_file_name).Replace("%_", "").Replace(char.ConvertFromUtf32(0xFFFF), "");
                    var xml_file = XDocument.Parse(result);
                    // Each full_path element is paired with its sibling file_size, with spaces and
                    // non-breaking spaces removed, so "1 024" becomes 1024. A missing sibling
                    // yields null, which Convert.ToInt64 turns into 0.
                    files.AddRange(from x_element in xml_file.Descendants("full_path")
                        let file_path = x_element.Value
                        let size = Convert.ToInt64(x_element.Parent?.Element("file_size")?.Value.Replace("\u00A0", "").Replace(" ", ""))
                        select (file_path, size));
                });
            }
            catch (InvalidProgramException program_exception)
            {
                Instance.ForMethod().Fatal(program_exception.Message, program_exception);
                Environment.Exit(1);
            }
            catch (Exception exception)
            {
                Instance.ForMethod().Error("Поглощена, не может быть причиной вылета", exception);
            }
            finally
            {
                // Removes the temp file whether the OFV step succeeds or fails.
                File.Delete(temp_file_name);
            }
        }, AtomicAgent.AtomicScope.Files, nameof(GetOpenFilesByIdProcessAsync));
        // Results appear in collection order, driver entries first; duplicates across sources are
        // not removed.
        return files.ToArray();
    }

    /// <summary>
    ///     Получить открытые файлы для процесса через драйвер
    /// </summary>
    /// <param name="id_process">Id процесса</param>
    /// <param name="files">Коллекция названий файлов открытых процессом</param>
    /// <returns>Коллекция названий файлов открытых процессом</returns>
    public List<(string path, long size)> OpenFilesThroughTALDANEX(int id_process, List<(string path, long size)> files)
    {
        // ToArray snapshots the matching values, so later changes to the dictionary do not affect
        // this loop.
        var tuple_array = open_files_dictionary.Values.Where(tuple => tuple.id_process == id_process).ToArray();
        foreach (var (_, full_path, file_size) in tuple_array)
        {
            // The entry is the mount label, a colon, then the full path, e.g. "X:\dir\a.txt".
            var path = $"{session_processing.MountLabel}:{full_path}";
            files.Add((path, file_size));
        }
        // The list passed in is mutated and returned; no new list is created.
        return files;
    }
}

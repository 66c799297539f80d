/*
 * Enforces a server-side remote-work policy on each periodic tick. The server's condition decides
 * the branch. When its domain name matches the current user's domain, the class fetches a list of
 * process signatures and runs three scans in sequence: by process name, by signing certificate
 * common name and by icon hash. It kills every match and reports each kill or failed kill to the
 * server as a user violation. When the domain differs, it asks the pipe callback to re-login the
 * user during the working window. Failures are logged per process inside the scans and per tick in
 * TickAsync, so one bad process or failed call does not end the loop.
 */
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes;
using Extensions.Logger;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using GarleRos.PipeServer;
using GarleRos.Proxy;

namespace GarleRos.BLL
{
    internal class RemoteWorkControllerBll : BaseClassPeriodicEvent
    {
        #region Поля и константы

        private readonly FileServerProxy file_server_proxy;
        private readonly IPipeCallback pipe_callback;

        /// <summary>
        /// Violation kinds sent with each report, one per scan, so the server can tell which rule
        /// stopped the process.
        /// </summary>
        private const string ProcessStopByName = "ProcessStopByName";
        private const string ProcessStopByCn = "ProcessStopByCN";
        private const string ProcessStopByMd5 = "ProcessStopByMd5";

        #endregion

        #region Конструкторы

        /// <summary>
        /// The delay is handed to the base periodic-event class; the proxy and callback are kept
        /// for every tick.
        /// </summary>
        public RemoteWorkControllerBll(TimeSpan delay, FileServerProxy file_server_proxy, IPipeCallback pipe_callback)
            : base(delay)
        {
            this.file_server_proxy = file_server_proxy;
            this.pipe_callback = pipe_callback;
        }

        #endregion

        #region Методы

        protected override async Task TickAsync()
        {
            try
            {
                var condition = await file_server_proxy.GetRemoteConditionAsync(CancellationToken.None);
                // A blank domain name means no policy applies, and the tick does nothing.
                if (!string.IsNullOrWhiteSpace(condition.RemoteDomainName))
                {
                    if (string.Equals(condition.RemoteDomainName, Environment.UserDomainName, StringComparison.OrdinalIgnoreCase))
                    {
                        var pe_signs = await file_server_proxy.GetPeSignAsync(CancellationToken.None);

                        await FindProcessByNameAsync(pe_signs);
                        await FindProcessByCnAsync(pe_signs);
                        await FindProcessByIconMd5Async(pe_signs);
                    }
                    else
                    {
                        var (start, stop, _, _) = condition.WorkTime;
                        // The window opens three hours before the configured start and closes at
                        // stop. For start 09:00 and stop 18:00 a re-login is requested between
                        // 06:00 and 18:00, and at 19:00 nothing happens. A start earlier than
                        // 03:00 gives a negative lower bound, so only the stop bound matters.
                        var new_start = start - TimeSpan.FromHours(3);
                        if (new_start < DateTime.Now.TimeOfDay && DateTime.Now.TimeOfDay < stop)
                        {
                            pipe_callback.DoReLogin();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure, including a failed proxy call, ends this tick only; the next tick
                // starts afresh.
                Log.Instance.ForMethod().Error(exception);
            }
        }

        private async Task FindProcessByNameAsync(PeSign[] pe_signs)
        {
            foreach (var pe_sign in pe_signs)
            {
                // GetProcessesByName takes the name without its .exe extension, so signature names
                // only match when stored that way.
                var processes_by_name = Process.GetProcessesByName(pe_sign.Name);
                foreach (var process in processes_by_name)
                {
                    try
                    {
                        // The name is read before Kill because an exited process no longer reports
                        // it.
                        var process_name = process.ProcessName;
                        process.Kill();
                        // Waits up to 10 seconds; the report text differs between an exit within
                        // that time and a timeout, but both are sent under the same violation
                        // kind.
                        if (process.WaitForExit(10000))
                        {
                            await file_server_proxy.SetUserViolationAsync(ProcessStopByName, $"Процесс {process_name} - {pe_sign} был завершён.", CancellationToken.None);
                        }
                        else
                        {
                            await file_server_proxy.SetUserViolationAsync(ProcessStopByName, $"Процесс {process_name} - {pe_sign} не удалось завершить, время ожидания истекло.", CancellationToken.None);
                        }
                    }
                    catch (Exception exception)
                    {
                        // Errors are logged per process, so a failure on one process does not stop
                        // the rest.
                        Log.Instance.ForMethod().Error(exception);
                    }
                }
            }
        }

        private async Task FindProcessByCnAsync(PeSign[] pe_signs)
        {
            var processes = Process.GetProcesses();
            foreach (var process in processes)
            {
                // Processes whose executable path cannot be read are skipped.
                var process_path = TryGetProcessPath(process);
                if (!string.IsNullOrWhiteSpace(process_path))
                {
                    try
                    {
                        // An unsigned executable makes this throw; the outer catch then skips the
                        // process silently, unlike kill failures, which are logged.
                        var publisher_common_name_from_file = GetPublisherCommonNameFromFile(process_path);
                        foreach (var pe_sign in pe_signs)
                        {
                            if (string.Equals(publisher_common_name_from_file, pe_sign.Cn, StringComparison.OrdinalIgnoreCase))
                            {
                                try
                                {
                                    var process_name = process.ProcessName;
                                    process.Kill();
                                    if (process.WaitForExit(10000))
                                    {
                                        await file_server_proxy.SetUserViolationAsync(ProcessStopByCn, $"Процесс {process_name} - {pe_sign} был завершён.", CancellationToken.None);
                                    }
                                    else
                                    {
                                        await file_server_proxy.SetUserViolationAsync(ProcessStopByCn, $"Процесс {process_name} - {pe_sign} не удалось завершить, время ожидания истекло.", CancellationToken.None);
                                    }
                                }
                                catch (Exception exception)
                                {
                                    Log.Instance.ForMethod().Error(exception);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        /// <summary>
        /// Matches the MD5 of the executable's associated icon rendered as BMP, not the MD5 of the
        /// file itself.
        /// </summary>
        private async Task FindProcessByIconMd5Async(PeSign[] pe_signs)
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                var process_path = TryGetProcessPath(process);
                if (!string.IsNullOrWhiteSpace(process_path))
                {
                    try
                    {
                        // ExtractAssociatedIcon may yield null, and the null-conditional then
                        // leaves bmp null, so the process is skipped.
                        using (var icon = System.Drawing.Icon.ExtractAssociatedIcon(process_path))
                        using (var bmp = icon?.ToBitmap())
                        if (bmp != null)
                        {
                            using (var ms = new MemoryStream())
                            {
                                // The icon is re-encoded as BMP, so the hash depends on the
                                // rendered image rather than on how the icon is stored inside the
                                // file.
                                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                                var md5_hash = CryptographicClass.GetMD5Hash(ms);
                                foreach (var pe_sign in pe_signs)
                                {
                                    if (string.Equals(pe_sign.Md5, md5_hash, StringComparison.OrdinalIgnoreCase))
                                    {
                                        try
                                        {
                                            var process_name = process.ProcessName;
                                            process.Kill();
                                            if (process.WaitForExit(10000))
                                            {
                                                await file_server_proxy.SetUserViolationAsync(ProcessStopByMd5, $"Процесс {process_name} - {pe_sign} был завершён.", CancellationToken.None);
                                            }
                                            else
                                            {
                                                await file_server_proxy.SetUserViolationAsync(ProcessStopByMd5, $"Процесс {process_name} - {pe_sign} не удалось завершить, время ожидания истекло.", CancellationToken.None);
                                            }
                                        }
                                        catch (Exception exception)
                                        {
                                            Log.Instance.ForMethod().Error(exception);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        /// <summary>
        /// Returns the executable path or null; reading MainModule throws for processes that cannot
        /// be inspected, and those come back as null instead.
        /// </summary>
        private static string TryGetProcessPath(Process process)
        {
            try
            {
                return process.MainModule?.FileName;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the Authenticode signer certificate embedded in the file and returns the CN from
        /// its subject, or null when there is none. Throws when the file carries no signature.
        /// </summary>
        private static string GetPublisherCommonNameFromFile(string exe_path)
        {
            var cert = X509Certificate.CreateFromSignedFile(exe_path);
            var cert2 = new X509Certificate2(cert);
            var subject = cert2.Subject ?? string.Empty;
            return ParseCn(subject);
        }

        private static string ParseCn(string distinguishedName)
        {
            if (string.IsNullOrEmpty(distinguishedName))
                return null;

            // Splits the distinguished name on commas and returns the first CN value, trimmed. For
            // "CN=Example Ltd, O=Example, C=RU" the result is "Example Ltd".
            var parts = distinguishedName.Split(',');
            foreach (var part in parts)
            {
                var p = part.Trim();
                if (p.StartsWith("CN=", StringComparison.OrdinalIgnoreCase))
                    return p.Substring(3).Trim();
            }
            return null;
        }

        #endregion
    }
}

/*
 * Finds the client executable one directory above the entry assembly, falling back to a fixed
 * folder under Program Files (x86). The file is started only after three checks pass: the signer
 * thumbprint equals a fixed value, the certificate chain builds with no status entries, and
 * WinVerifyTrust accepts the file. Starting goes through the active user's session. The process
 * enables two privileges in its own token, takes the session user's token and duplicates it as a
 * primary token. It then loads that user's profile, builds the user's environment and calls
 * CreateProcessAsUser. Failures are logged rather than thrown, and the tick always returns a
 * completed task.
 */
using Extensions.AbstractClasses;
using Extensions.Logger;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

using Extensions;

namespace GarleRos.BLL
{
    /// <summary>
    /// Periodically relaunches ObvaLix in the active user's session when the machine is
    /// domain-joined and no ObvaLix process is running.
    /// </summary>
    internal class RestartObvaLixBll : BaseClassPeriodicEvent
    {
        #region Константы

        /// <summary>
        /// Prefix for the long-form argument; the launch passes --no_send_bug.
        /// </summary>
        private const string LongKey = "--";

        #endregion

        #region Конструкторы

        public RestartObvaLixBll(TimeSpan delay) : base(delay)
        {
        }

        #endregion

        #region Методы

        protected override Task TickAsync()
        {
            try
            {
                var part_of_domain = GeneralClass.PartOfDomain();
                if (part_of_domain)
                {
                    var processes = Process.GetProcessesByName("ObvaLix");
                    if (processes.Length == 0)
                    {
                        // exe лежит по относительному пути
                        var current_dir = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location);
                        // Goes one directory up from the entry assembly's folder. For
                        // C:\App\Svc\x.exe it looks for C:\App\ObvaLix.exe.
                        var exe_path_relative = Path.GetDirectoryName(current_dir?.TrimEnd(Path.DirectorySeparatorChar));

                        // If the entry assembly location is unavailable, the parent directory is
                        // null and Path.Combine throws; the outer catch logs it and the tick ends.
                        var dir_path = Path.Combine(exe_path_relative, "ObvaLix.exe");
                        if (!File.Exists(dir_path))
                        {
                            var root_ex = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

                            dir_path = Path.Combine(root_ex, "TALDANEX3.0", "ObvaLix.exe");
                            if (!File.Exists(dir_path))
                            {
                                Log.Instance.ForMethod().Warn("Клиент не найден по стандартным путям");
                                return Task.CompletedTask;
                            }
                        }

                        try
                        {
                            // Reads the signer certificate; an unsigned file throws here and is
                            // logged as not signed.
                            var cert = X509Certificate.CreateFromSignedFile(dir_path);
                            var cert2 = new X509Certificate2(cert);

                            // Compared case-insensitively against the signer certificate's
                            // thumbprint, so a file signed with any other certificate is refused
                            // even if its chain is valid.
                            const string our_thumbprint = "ab4d1ba373eb4989dbbf04582c038cb920c3e242";

                            // Смотрим хэш обновлённого сертификата
                            if (string.Equals(cert2.Thumbprint, our_thumbprint, StringComparison.OrdinalIgnoreCase))
                            {
                                // Проверяем действительность
                                var chain = new X509Chain();
                                // The launch is allowed only when chain building reports no status
                                // entries at all and the file is unchanged since it was signed. Any
                                // revocation, expiry, trust issue or altered file blocks it.
                                chain.Build(cert2);

                                if (chain.ChainStatus.Length == 0 && IsFileSignatureValid(dir_path))
                                {
                                    StartInActiveUserSession(dir_path, LongKey + "no_send_bug");
                                }
                                else
                                {
                                    Log.Instance.ForMethod().Warn($"Электронная не прошла проверку на действительность! {cert2}");
                                }
                            }
                            else
                            {
                                Log.Instance.ForMethod().Warn($"Электронная подпись подделана! {cert2}");
                            }
                        }
                        catch (Exception exception)
                        {
                            Log.Instance.ForMethod().Error("Клиент СДП не подписан.", exception);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Instance.ForMethod().Error(exception);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Launches the executable in the active interactive session using that session user's
        /// token. Each native step that fails is logged and ends the method. The finally block then
        /// releases whatever was acquired up to that point.
        /// </summary>
        private static void StartInActiveUserSession(string app_path, string arguments = "")
        {
            var session_id = GetActiveUserSessionId();
            // uint.MaxValue is the no-session value: GetActiveUserSessionId returns it when
            // enumeration fails, and WTSGetActiveConsoleSessionId returns it when no console
            // session is attached.
            if (session_id == uint.MaxValue)
            {
                Log.Instance.ForMethod().Info("Нет активного пользователя за компьютером");
                return;
            }

            try
            {
                // CreateProcessAsUser with a token other than the caller's needs these two
                // privileges enabled in the calling process's token.
                EnablePrivilege("SeAssignPrimaryTokenPrivilege");
                EnablePrivilege("SeIncreaseQuotaPrivilege");
            }
            catch (Win32Exception exception)
            {
                Log.Instance.ForMethod().Error(exception);
                return;
            }

            var h_user_token = IntPtr.Zero;
            var h_user_token_dup = IntPtr.Zero;
            var h_env = IntPtr.Zero;
            var profile_info = new NativeMethods.PROFILEINFO();
            var profile_loaded = false;

            try
            {
                // WTSQueryUserToken returns the logged-on user's token for the session and
                // requires the caller to run as LocalSystem.
                if (!NativeMethods.WTSQueryUserToken(session_id, ref h_user_token))
                {
                    Log.Instance.ForMethod().Error($"WTSQueryUserToken завершился со сбоем. Win Error {Marshal.GetLastWin32Error()}");
                    return;
                }

                var sa = new NativeMethods.SECURITY_ATTRIBUTES
                {
                    nLength = Marshal.SizeOf(typeof(NativeMethods.SECURITY_ATTRIBUTES))
                };

                // TOKEN_ASSIGN_PRIMARY | TOKEN_DUPLICATE | TOKEN_IMPERSONATE | TOKEN_QUERY | TOKEN_ADJUST_DEFAULT | TOKEN_ADJUST_SESSIONID
                const uint token_access = 0x0001 | 0x0002 | 0x0004 | 0x0008 | 0x0080 | 0x0100;

                // The session token is duplicated as a primary token, the kind CreateProcessAsUser
                // takes.
                if (!NativeMethods.DuplicateTokenEx(
                        h_user_token,
                        token_access,
                        ref sa,
                        1, // SecurityIdentification
                        1, // TokenPrimary
                        ref h_user_token_dup))
                {
                    Log.Instance.ForMethod().Error($"DuplicateTokenEx завершился со сбоем. Win Error {Marshal.GetLastWin32Error()}");
                    return;
                }

                var user_name = QuerySessionUserName(session_id);

                // The profile is loaded under the session's user name so the user's registry hive
                // is available to the new process; PI_NOUI keeps the load from showing any dialog.
                profile_info.dwSize = Marshal.SizeOf(typeof(NativeMethods.PROFILEINFO));
                profile_info.lpUserName = user_name;
                profile_info.dwFlags = NativeMethods.PI_NOUI;

                if (!NativeMethods.LoadUserProfile(h_user_token_dup, ref profile_info))
                {
                    Log.Instance.ForMethod().Error($"LoadUserProfile завершился со сбоем. Win Error {Marshal.GetLastWin32Error()}");
                    return;
                }

                // Set only after a successful load, so the finally block unloads the profile only
                // when one was loaded.
                profile_loaded = true;

                // The environment is built from the user's token, so the child sees the user's
                // variables; false leaves out this process's own environment.
                if (!NativeMethods.CreateEnvironmentBlock(ref h_env, h_user_token_dup, false))
                {
                    Log.Instance.ForMethod().Error($"CreateEnvironmentBlock завершился со сбоем. Win Error {Marshal.GetLastWin32Error()}");
                    return;
                }

                var si = new NativeMethods.STARTUPINFO();
                si.cb = Marshal.SizeOf(typeof(NativeMethods.STARTUPINFO));
                // Targets the interactive window station and default desktop so the process's
                // windows appear to the user.
                si.lpDesktop = @"winsta0\default";

                // For C:\Program Files (x86)\App\a.exe the command line becomes the quoted path, a
                // space and --no_send_bug; a path with no spaces is used bare.
                var cmdline = Quote(app_path);
                if (!string.IsNullOrWhiteSpace(arguments))
                    cmdline = cmdline + " " + arguments;


                var working_dir = Path.GetDirectoryName(app_path);

                // CREATE_UNICODE_ENVIRONMENT | CREATE_NEW_CONSOLE | CREATE_BREAKAWAY_FROM_JOB
                uint creation_flags = 0x00000400 | 0x00000010 | 0x01000000;

                var proc_info = new NativeMethods.PROCESS_INFORMATION();
                var ok = NativeMethods.CreateProcessAsUser(
                    h_user_token_dup,
                    null,
                    cmdline,
                    IntPtr.Zero,
                    IntPtr.Zero,
                    false,
                    creation_flags,
                    h_env,
                    working_dir,
                    ref si,
                    ref proc_info);

                if (!ok)
                {
                    Log.Instance.ForMethod().Error($"CreateProcessAsUser завершился со сбоем. Win Error {Marshal.GetLastWin32Error()}");
                    return;
                }

                // The returned handles are closed at once; the new process keeps running and is
                // simply no longer tracked here.
                if (proc_info.hThread != IntPtr.Zero) NativeMethods.CloseHandle(proc_info.hThread);
                if (proc_info.hProcess != IntPtr.Zero) NativeMethods.CloseHandle(proc_info.hProcess);
            }
            finally
            {
                // Cleanup runs in reverse order of acquisition and checks each handle, so an early
                // return at any step frees only what exists.
                if (h_env != IntPtr.Zero) NativeMethods.DestroyEnvironmentBlock(h_env);

                if (profile_loaded)
                {
                    try
                    {
                        // Uses the duplicate token that loaded the profile; errors during unload
                        // are swallowed so the token handles below are still closed.
                        NativeMethods.UnloadUserProfile(h_user_token_dup != IntPtr.Zero ? h_user_token_dup : h_user_token, profile_info.hProfile);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                if (h_user_token_dup != IntPtr.Zero) NativeMethods.CloseHandle(h_user_token_dup);
                if (h_user_token != IntPtr.Zero) NativeMethods.CloseHandle(h_user_token);
            }
        }

        /// <summary>
        /// CreateFromSignedFile only reads the certificate out of the signature block; WinVerifyTrust
        /// also checks that the signature covers the file's current content.
        /// </summary>
        private static bool IsFileSignatureValid(string file_path)
        {
            // WINTRUST_DATA refers to the file info by pointer, so the struct is copied into
            // unmanaged memory for the duration of the call.
            var file_info = new NativeMethods.WINTRUST_FILE_INFO
            {
                cbStruct = Marshal.SizeOf(typeof(NativeMethods.WINTRUST_FILE_INFO)),
                pcwszFilePath = file_path
            };
            var p_file_info = Marshal.AllocHGlobal(file_info.cbStruct);
            Marshal.StructureToPtr(file_info, p_file_info, false);

            try
            {
                var trust_data = new NativeMethods.WINTRUST_DATA
                {
                    cbStruct = Marshal.SizeOf(typeof(NativeMethods.WINTRUST_DATA)),
                    dwUIChoice = NativeMethods.WTD_UI_NONE,
                    dwUnionChoice = NativeMethods.WTD_CHOICE_FILE,
                    pFile = p_file_info
                };
                // Zero is the only result accepted; any nonzero status means the file is not
                // trusted.
                return NativeMethods.WinVerifyTrust(IntPtr.Zero, NativeMethods.WINTRUST_ACTION_GENERIC_VERIFY_V2, ref trust_data) == 0;
            }
            finally
            {
                // DestroyStructure releases the marshaled path string before the block itself is
                // freed.
                Marshal.DestroyStructure(p_file_info, typeof(NativeMethods.WINTRUST_FILE_INFO));
                Marshal.FreeHGlobal(p_file_info);
            }
        }

        /// <summary>
        /// Wraps the path in double quotes only when it contains a space, so the command line is
        /// not split at that space.
        /// </summary>
        private static string Quote(string path)
        {
            return path.Contains(" ") ? "\"" + path + "\"" : path;
        }

        /// <summary>
        /// Returns the first active session other than session 0, falling back to the console
        /// session id, or uint.MaxValue when enumeration fails.
        /// </summary>
        private static uint GetActiveUserSessionId()
        {
            var p_session_info = IntPtr.Zero;
            int count = 0;

            try
            {
                if (!NativeMethods.WTSEnumerateSessions(
                        IntPtr.Zero,
                        0,
                        1,
                        ref p_session_info,
                        ref count))
                    return uint.MaxValue;

                var data_size = Marshal.SizeOf(typeof(NativeMethods.WTS_SESSION_INFO));
                var current = p_session_info.ToInt64();

                // Walks the returned array by advancing a raw address one structure size per
                // entry.
                for (var i = 0; i < count; i++)
                {
                    var si = (NativeMethods.WTS_SESSION_INFO)Marshal.PtrToStructure(new IntPtr(current), typeof(NativeMethods.WTS_SESSION_INFO));
                    current += data_size;

                    // Session 0 is skipped because it hosts services, not an interactive user.
                    if (si.State == NativeMethods.WTS_CONNECTSTATE_CLASS.WTSActive && si.SessionID != 0)
                        return (uint)si.SessionID;
                }

                return NativeMethods.WTSGetActiveConsoleSessionId();
            }
            finally
            {
                if (p_session_info != IntPtr.Zero)
                    NativeMethods.WTSFreeMemory(p_session_info);
            }
        }

        /// <summary>
        /// Returns the session's user name, or null when the query fails; the native buffer is
        /// freed after it is copied to a managed string.
        /// </summary>
        private static string QuerySessionUserName(uint session_id)
        {
            if (NativeMethods.WTSQuerySessionInformation(
                    IntPtr.Zero,
                    (int)session_id,
                    NativeMethods.WTS_INFO_CLASS.WTSUserName,
                    out var buf,
                    out _)
                && buf != IntPtr.Zero)
            {
                try
                {
                    return Marshal.PtrToStringUni(buf);
                }
                finally
                {
                    NativeMethods.WTSFreeMemory(buf);
                }
            }
            return null;
        }

        /// <summary>
        /// Enables one named privilege in this process's own token. Throws Win32Exception when
        /// opening the token, looking up the privilege or adjusting it fails; the caller logs that
        /// and abandons the launch.
        /// </summary>
        private static void EnablePrivilege(string privilege_name)
        {
            var ok = NativeMethods.OpenProcessToken(
                NativeMethods.GetCurrentProcess(),
                NativeMethods.TOKEN_ADJUST_PRIVILEGES | NativeMethods.TOKEN_QUERY,
                out var h_token);
            if (!ok)
                throw new Win32Exception(Marshal.GetLastWin32Error(), "OpenProcessToken завершился со сбоем.");

            try
            {
                var tp = new NativeMethods.LUID();
                if (!NativeMethods.LookupPrivilegeValue(null, privilege_name, ref tp))
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "LookupPrivilegeValue завершился со сбоем.");

                var tkp = new NativeMethods.TOKEN_PRIVILEGES
                {
                    PrivilegeCount = 1,
                    Privileges = new NativeMethods.LUID_AND_ATTRIBUTES
                    {
                        Luid = tp,
                        Attributes = NativeMethods.SE_PRIVILEGE_ENABLED
                    }
                };

                if (!NativeMethods.AdjustTokenPrivileges(h_token, false, ref tkp, 0, IntPtr.Zero, IntPtr.Zero))
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "AdjustTokenPrivileges завершился со сбоем. Для " + privilege_name);
            }
            finally
            {
                // Closed in every case, including when a throw above reports a failure.
                NativeMethods.CloseHandle(h_token);
            }
        }

        #endregion
    }
}

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Extensions.CommonTypes.GeneralType;

namespace Extensions.Classes
{
	[SuppressMessage("ReSharper", "BadIncrementalOperatorUsage")]
    public static class ManagedShellNotifyIcon
    {
	    private const int WhMouseLl = 14;

		/// <summary>
		/// Held in a static field so the delegate passed to native code is never collected while
		/// the hook is installed.
		/// </summary>
		private static readonly NativeMethods.LowLevelMouseProc proc = HookCallback;
		private static IntPtr hook_id = IntPtr.Zero;
		public static Guid AddIcon(IntPtr hWnd, Icon icon, string tip)
        {
	        // The same command-line value always yields the same GUID, so a restarted client
	        // addresses its earlier icon.
	        var icon_guid = CreateIconGuid();
            var nid = new NativeMethods.NOTIFYICONDATA
            {
	            cbSize = Marshal.SizeOf(typeof(NativeMethods.NOTIFYICONDATA)),
                hWnd = hWnd,
                guidItem = icon_guid,
                uFlags = NativeMethods.NotifyFlags.NIF_GUID,
            };
	        // Removes any icon left under this GUID by an earlier process; without it the
	        // following add would fail for a GUID already in use.
	        NativeMethods.Shell_NotifyIcon(NativeMethods.NotifyCommand.NIM_DELETE, ref nid);

	        nid = new NativeMethods.NOTIFYICONDATA
	        {
		        cbSize = Marshal.SizeOf(typeof(NativeMethods.NOTIFYICONDATA)),
		        hWnd = hWnd,
		        guidItem = icon_guid,
		        uCallbackMessage = 32768,
		        hIcon = icon.Handle,
		        szTip = tip,
		        uFlags = NativeMethods.NotifyFlags.NIF_MESSAGE | NativeMethods.NotifyFlags.NIF_ICON |
				         NativeMethods.NotifyFlags.NIF_TIP | NativeMethods.NotifyFlags.NIF_GUID | NativeMethods.NotifyFlags.NIF_SHOWTIP
	        };

	        NativeMethods.Shell_NotifyIcon(NativeMethods.NotifyCommand.NIM_ADD, ref nid);
	        // Version 4 must be set after the add, through a separate call, to get the newer
	        // callback message format.
	        nid.uVersion = 4;
	        NativeMethods.Shell_NotifyIcon(NativeMethods.NotifyCommand.NIM_SETVERSION, ref nid);

			return icon_guid;
        }

        /// <summary>
        /// Hashes the section name plus the optional "adata" command-line value into a 16-byte MD5
        /// digest, which fits a Guid exactly; an empty or whitespace value is ignored.
        /// </summary>
        private static Guid CreateIconGuid()
        {
            const string section_name = "ObvaLix";
            const string user_data_var_name = "adata";
            var guid_source = section_name;

            var pars = GeneralClass.GetCommandString();
            if (pars.TryGetValue(user_data_var_name, out var val) && !string.IsNullOrWhiteSpace(val))
                guid_source += val;

            using var md5 = MD5.Create();
            return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(guid_source)));
        }

		/// <summary>
		/// The GUID must be the one AddIcon returned, or the shell finds no icon to modify.
		/// </summary>
		public static void ModifyIcon(IntPtr hWnd, Guid guid, Icon icon, string tip)
		{
			var nid = new NativeMethods.NOTIFYICONDATA
			{
				cbSize = Marshal.SizeOf(typeof(NativeMethods.NOTIFYICONDATA)),
				hWnd = hWnd,
				guidItem = guid,
				uCallbackMessage = 32768,
				hIcon = icon.Handle,
				szTip = tip,
				uVersion = 4,
				uFlags = NativeMethods.NotifyFlags.NIF_MESSAGE | NativeMethods.NotifyFlags.NIF_ICON |
				         NativeMethods.NotifyFlags.NIF_TIP | NativeMethods.NotifyFlags.NIF_GUID | NativeMethods.NotifyFlags.NIF_SHOWTIP
			};

			NativeMethods.Shell_NotifyIcon(NativeMethods.NotifyCommand.NIM_MODIFY, ref nid);
		}

		/// <summary>
		/// Returns the icon's screen rectangle; a failed call is not checked, so the result may be
		/// empty.
		/// </summary>
		public static Rectangle GetRectIcon(Guid guid)
		{
			var icon_ident = new NativeMethods.NOTIFYICONIDENTIFIER
			{
				cbSize = Marshal.SizeOf(typeof(NativeMethods.NOTIFYICONIDENTIFIER)),
				guidItem = guid
			};

			NativeMethods.Shell_NotifyIconGetRect(ref icon_ident, out var rect);

			return Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom);
		}

		public static void DeleteIcon(Guid guid)
        {
            var nData = new NativeMethods.NOTIFYICONDATA
            {
	            cbSize = Marshal.SizeOf(typeof(NativeMethods.NOTIFYICONDATA)),
	            uFlags = NativeMethods.NotifyFlags.NIF_GUID,
	            guidItem = guid
            };
            NativeMethods.Shell_NotifyIcon(NativeMethods.NotifyCommand.NIM_DELETE, ref nData);
        }

        #region Mouse hook


        /// <summary>
        /// Mouse messages
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
		private enum MouseMessages
		{
			WmLbuttondown = 0x0201,
			WmLbuttonup = 0x0202,
			WmMousemove = 0x0200,
			WmMousewheel = 0x020A,
			WmRbuttondown = 0x0204,
			WmRbuttonup = 0x0205,
		}

		public static event EventHandler<CommonEventArgs<int,int>> OnMouseClickHook;


		public static void StartMouseHook()
		{
			// A second start overwrites hook_id and the earlier hook can then never be removed.
			hook_id = SetHook(proc);
		}



		public static void StopMouseHook()
		{
			NativeMethods.UnhookWindowsHookEx(hook_id);
		}


		public static void ActivateMenu(IntPtr hwnd)
		{
			NativeMethods.SetForegroundWindow(hwnd);
		}

		private static IntPtr SetHook(NativeMethods.LowLevelMouseProc low_level_mouse_proc)
		{
		
				// A low-level hook needs no injection, so any loaded module handle with thread id
				// 0 hooks the whole desktop.
				IntPtr hook = NativeMethods.SetWindowsHookEx(WhMouseLl, low_level_mouse_proc, NativeMethods.GetModuleHandle("user32"), 0);
				if (hook == IntPtr.Zero) throw new Win32Exception();
				return hook;
		}
            

		/// <summary>
		/// Runs on the thread that installed the hook; that thread must pump messages or mouse
		/// input stalls system-wide.
		/// </summary>
		private static IntPtr HookCallback(int n_code, IntPtr w_param, IntPtr l_param)
		{
			// A negative code must be passed straight on without handling; only left button down
			// raises the event.
			if (n_code >= 0 && (int)MouseMessages.WmLbuttondown == (int)w_param)
			{
				var hook_struct = (NativeMethods.MSLLHOOKSTRUCT)Marshal.PtrToStructure(l_param, typeof(NativeMethods.MSLLHOOKSTRUCT));

			    // Passes screen coordinates; handlers should return quickly to keep mouse input
			    // responsive.
			    OnMouseClickHook?.Invoke(null, new CommonEventArgs<int, int>(hook_struct.pt.x, hook_struct.pt.y));

			    return NativeMethods.CallNextHookEx(hook_id, n_code, w_param, l_param);
			}
			return NativeMethods.CallNextHookEx(hook_id, n_code, w_param, l_param);
		}


        #endregion
    }
}

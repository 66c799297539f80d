/*
 * Keeps a tray icon in step with a set of active notification statuses, each held open by one or
 * more integer ids. AddStatus and RemoveStatus edit the per-status id lists and then call
 * UpdateStatus. UpdateStatus picks the active status with the highest NotificationType value and
 * animates the tray icon between that status's icon and the Empty icon. Initialize must run first:
 * it stores the icon set and creates the tray icon that the other methods drive.
 */
using ClientExtensions.Types;
using CoreLogicC;
using Extensions;
using Extensions.Interfaces.Logic;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ClientLogic.PrivateLogic.Notification
{
    internal sealed class TaskbarNotificationArea
    {
        /// <summary>
        /// Passed to AnimateAsync together with the frames each time the shown status changes.
        /// </summary>
        private readonly TimeSpan animation_delay = TimeSpan.FromMilliseconds(500);
        private NotificationType current_status;
        private Dictionary<NotificationType, Icon> icons = new Dictionary<NotificationType, Icon>();
        /// <summary>
        /// For each status, the ids that keep it active. A status stays as a key with an empty list
        /// after its last id is removed, and UpdateStatus skips such entries.
        /// </summary>
        private readonly Dictionary<NotificationType, List<int>> priorities = new Dictionary<NotificationType, List<int>>();
        private IShellNotifyIcon shell_notify_icon;

        public void Initialize(Dictionary<NotificationType, Icon> new_icons)
        {
            // Once icons holds any entry, a second call is ignored, so the tray icon is created
            // only once. The passed set must contain a NoErrors icon, or the indexer below throws
            // KeyNotFoundException.
            if (icons.Any()) return;
            if (new_icons == null || new_icons.Count == 0) throw new ArgumentNullException(nameof(new_icons));

            icons = new_icons;
            shell_notify_icon = CoreLogicFactory.Instance.ShellNotifyIcon;
            shell_notify_icon.CreateTrayIcon(icons[NotificationType.NoErrors], "СДП");
        }

        public void AddStatus(NotificationType status, int id)
        {
            if (priorities.ContainsKey(status))
            {
                // A duplicate id is ignored and triggers no update.
                if (priorities[status].Contains(id)) return;
                priorities[status].Add(id);
            }
            else
            {
                priorities.Add(status, new List<int>());
                priorities[status].Add(id);
            }

            UpdateStatus();
        }

        public void RemoveStatus(NotificationType status, int id)
        {
            if (!priorities.ContainsKey(status) || !priorities[status].Contains(id)) return;

            priorities[status].Remove(id);
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            // Active statuses are sorted ascending, so Last gives the highest enum value. For
            // example, with ids under statuses whose values are 2 and 5, status 5 is shown.
            var statuses_in_progress = priorities
                .Where(status => status.Value.Count != 0)
                .OrderBy(status => status.Key)
                .Select(status => status.Key)
                .ToArray();

            if (statuses_in_progress.Any())
            {
                var last_status = statuses_in_progress.Last();
                // Returning on an unchanged status keeps the running animation from being
                // restarted on every add or remove.
                if (current_status == last_status) return;
                current_status = last_status;
                shell_notify_icon.AnimateAsync(GetIconsForAnimation(last_status), animation_delay).ForgetSafely();
            }
            else
            {
                current_status = NotificationType.None;
                // current_status is reset here, so the next AddStatus restarts the animation even
                // for the status shown before.
                shell_notify_icon.StopAnimate();
            }
        }

        private IEnumerable<Icon> GetIconsForAnimation(NotificationType first_icon)
        {
            // Yields the icons stored under the given status and under Empty, whichever of the two
            // exist; if neither is present the sequence is empty.
            return icons
                .Where(icon => icon.Key == first_icon || icon.Key == NotificationType.Empty)
                .Select(icon => icon.Value);
        }
    }
}

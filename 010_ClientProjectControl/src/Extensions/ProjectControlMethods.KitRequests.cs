/*
 * Holds kit helpers and commands for the project-control client. Static predicates look up a user
 * by id in a kit's executor or matching list and read its selection flag. A recursive scan reports
 * whether any visible folder below an entry holds files, while a shared limiter caps concurrent
 * size queries. The remaining methods pass a kit's id to Model's kit logic, with each call wrapped
 * by the client exception handler.
 */
using ClientProjectControl.CommonItems;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.FileType;
using Extensions.Enums;
using static Extensions.GeneralClass;
using Extensions.Interfaces.Logic.MainServer;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ClientProjectControl.Extensions
{
    public partial class ProjectControlMethods
    {
        internal static bool IsExecutorNotSelected(ProjectControlKit kit, ProjectControlUser project_control_user)
        {
            // SingleOrDefault throws if the list holds the same user id twice; a user absent from
            // the list counts as not selected.
            ProjectControlUser executor = kit.AllExecutorUsers.SingleOrDefault(user => user.User.Id == project_control_user.User.Id);
            return executor == null || executor.IsSelected == false;
        }

        internal static bool IsMatchingUserSelected(ProjectControlKit kit, ProjectControlUser project_control_user)
        {
            ProjectControlUser matching_user = kit.AllMatchingUsers.SingleOrDefault(user => user.User.Id == project_control_user.User.Id);
            // The null-conditional turns a missing user into false instead of throwing.
            return matching_user?.IsSelected == true;
        }

        internal static bool IsMatchingUserNotSelected(ProjectControlKit kit, ProjectControlUser project_control_user)
        {
            ProjectControlUser matching_user = kit.AllMatchingUsers.SingleOrDefault(user => user.User.Id == project_control_user.User.Id);
            // This is the exact complement of IsMatchingUserSelected: true when the user is absent
            // or unselected.
            return matching_user == null || matching_user.IsSelected == false;
        }

        internal static bool IsSameActiveKit(ProjectControlKit controlKit, ProjectControlKit kit)
        {
            // Only controlKit's state is checked; kit may itself be empty or obsolete and still
            // match by id.
            return !controlKit.IsEmpty && !controlKit.IsObsolete && controlKit.Kit.Id == kit.Kit.Id;
        }

        public async Task<bool> CheckForAvailableNestings(IFileManagerLogic fm_logic, CommonFileSystemEntryFileManager parent_entry)
        {
            // Returning before WaitAsync means no slot is taken, so none has to be released.
            if (parent_entry == null)
            {
                return false;
            }

            // Every level of recursion takes the shared limiter before walking its children and
            // releases it in finally; it gives the slot back while a deeper level runs, so nesting
            // depth does not add to the number of slots held at once.
            await SemaphoreSlimGlobalLimit.WaitAsync();

            try
            {
                if (parent_entry.CommonFileSystemEntriesFileManager == null)
                {
                    return false;
                }
                // Entries with the System, Hidden or Temporary attribute bit, and one named "~",
                // are never scanned or counted.
                foreach (CommonFileSystemEntryFileManager child_entry in parent_entry.CommonFileSystemEntriesFileManager.Where(entry => 
                (entry.FileAttributes & FileAttributes.System) == 0 &&
                (entry.FileAttributes & FileAttributes.Hidden) == 0 && (entry.FileAttributes & FileAttributes.Temporary) == 0 && entry.Name != "~"))
                {
                    (long, long, long) result = await fm_logic.GetDirSize(child_entry.FullPath, default);
                    // Only the second tuple element is used as the file count. For example, a
                    // child with 0 files whose own child has 3 makes this level recurse once, and
                    // the nested call returns true.
                    long files_count = result.Item2;

                    if (files_count > 0)
                    {
                        // Returning from inside the loop still runs the outer finally, which gives
                        // back the slot this level holds.
                        return true;
                    }

                    SemaphoreSlimGlobalLimit.Release();
                    try
                    {
                        if (await CheckForAvailableNestings(fm_logic, child_entry))
                        {
                            return true;
                        }
                    }
                    finally
                    {
                        // Re-acquiring here, even when recursion throws, keeps exactly one slot
                        // held so the outer finally's Release stays balanced.
                        await SemaphoreSlimGlobalLimit.WaitAsync();
                    }
                }
                return false;
            }
            finally
            {
                SemaphoreSlimGlobalLimit.Release();
            }
        }

        public async Task ApproveKit(ProjectControlKit kit, bool is_matched, string comment)
        {
            // The kit id, match flag and comment are forwarded unchanged.
            await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.ApproveKitAsync(kit.Kit.Id, is_matched, comment, default));
        }

        public async Task EditKitCode(ProjectControlKit kit)
        {
            // Surrounding whitespace is trimmed before sending; the callback resets KitCode to the
            // stored Kit.Code.
            await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.EditKitCodeAsync(kit.Kit.Id, kit.KitCode.Trim(), default), async () => kit.KitCode = kit.Kit.Code);
        }

        public async Task EditPlannedTerm(ProjectControlKit kit)
        {
            // The date comes from RecentlySelectedDate, not from the kit, so it must be set first;
            // the callback in third position rewrites PlannedDate from the stored PlannedTerm.
            await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.EditPlannedTermAsync(kit.Kit.Id, RecentlySelectedDate, default), null, async () => kit.PlannedDate = kit.Kit.PlannedTerm.ToShortDateString());
        }

        public async Task SetStatusSuspended(ProjectControlKit kit)
        {
            await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.SetStatusSuspendedAsync(kit.Kit.Id, default));
        }

        public async Task ResumeKit(ProjectControlKit kit)
        {
            await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.ResumeKitAsync(kit.Kit.Id, default));
        }

        public async Task RollBackChanges(ProjectControlKit kit)
        {
            await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.RollBackChangesAsync(kit.Kit.Id, default));
        }

        public async Task DeleteKit(ProjectControlKit deleted_kit)
        {
            await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(
                Model.kit_logic.DeleteKitAsync(deleted_kit.Kit.Id, default));
        }

        public async Task DeleteKits()
        {
            // Kits still checking are skipped, and the loop enumerates this copy rather than the
            // selection itself.
            ObservableCollection<ProjectControlKit> deleted_kits = new ObservableCollection<ProjectControlKit>(GetSelectedKits().Where(kit => !kit.IsChecking));

            foreach (ProjectControlKit deleted_kit in deleted_kits)
            {
                // Deletions run one at a time, each awaited before the next kit is sent.
                await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(
                    Model.kit_logic.DeleteKitAsync(deleted_kit.Kit.Id, default));
            }
        }
    }
}

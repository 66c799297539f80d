using System.Threading;
using System.Threading.Tasks;
using Extensions.AbstractClasses;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// Every member passes its arguments unchanged to CoreLogicFactory.Main and returns that task.
    /// The class holds no state, so an instance carries nothing between calls.
    /// </summary>
    public sealed class FileRightsCheckLogic : IFileRightsCheckLogic
    {
        public Task<BasePermissionUnion[]> GetPermissionByIdFileAsync(int id_file, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetPermissionByIdFileAsync(id_file, local_cancel_token);

        public Task<bool> IsInheritanceEnabledAsync(int id_file, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.IsInheritanceEnabledAsync(id_file, local_cancel_token);

        public Task<BasePermissionUnion[]> EnabledInheritanceAsync(int id_file, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EnabledInheritanceAsync(id_file, local_cancel_token);

        public Task<bool> CanSetFilePermissionsAsync(int id_file, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CanSetFilePermissionsAsync(id_file, local_cancel_token);

        public Task<BasePermissionUnion[]> SetPermissionByIdFileAsync(int id_file, BasePermissionUnion[] permission_unions, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SetPermissionByIdFileAsync(id_file, permission_unions, local_cancel_token);
    }
}

using Extensions.AbstractClasses;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Access rights to a single file, keyed by id. GetPermissionByIdFileAsync and
    /// IsInheritanceEnabledAsync only read. EnabledInheritanceAsync and SetPermissionByIdFileAsync
    /// change rights and return the resulting set. CanSetFilePermissionsAsync tells whether the
    /// current user may make such changes.
    /// </summary>
    public interface IFileRightsCheckLogic
    {
        /// <summary>
        /// получает список прав доступа к файлу
        /// </summary>
        /// <param name="id_file">id файла</param>
        /// <param name="local_cancel_token"></param>
        /// <returns>список прав доступа</returns>
        Task<BasePermissionUnion[]> GetPermissionByIdFileAsync(int id_file, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Проверяет, включено ли наследование по которому задаются роли
        /// </summary>
        /// <param name="id_file">id файла</param>
        /// <param name="local_cancel_token"></param>
        /// <returns></returns>
        Task<bool> IsInheritanceEnabledAsync(int id_file, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Включает наследование и возвращает наследованные роли
        /// </summary>
        /// <param name="id_file">id файла</param>
        /// <param name="local_cancel_token"></param>
        /// <returns></returns>
        Task<BasePermissionUnion[]> EnabledInheritanceAsync(int id_file, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        /// Проверяет права логического пользователя на распоряжение файлом
        /// </summary>
        /// <param name="id_file">id файла</param>
        /// <param name="local_cancel_token"></param>
        /// <returns></returns>
        Task<bool> CanSetFilePermissionsAsync(int id_file, System.Threading.CancellationToken local_cancel_token);
        /// <summary>
        ///  Устанавливает права на файл
        /// </summary>
        /// <param name="id_file">id файла</param>
        /// <param name="permission_unions">роли</param>
        /// <param name="local_cancel_token"></param>
        /// <returns>возвращает изменённые права</returns>
        Task<BasePermissionUnion[]> SetPermissionByIdFileAsync(int id_file, 
            BasePermissionUnion[] permission_unions,
            System.Threading.CancellationToken local_cancel_token);
    }
}

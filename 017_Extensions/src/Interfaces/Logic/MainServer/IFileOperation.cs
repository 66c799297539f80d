using Extensions.Enums.BackEnd;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Handle to a running file operation, obtained through IFileManagerLogic.GetFileOperationById.
    /// Resume takes a ResumptionProcess, so the caller supplies the decision on how to continue.
    /// </summary>
    public interface IFileOperation
    {
        /// <summary>
        ///     Продолжает операцию
        /// </summary>
        /// <param name="resumption_process">подтверждение операции</param>
        void Resume(ResumptionProcess resumption_process);
        /// <summary>
        /// Приостанавливает операцию
        /// </summary>
        void Pause();
    }
}

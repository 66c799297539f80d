/*
 * Defines a session-based WCF contract between a client and a server process. The client opens a
 * session with LoginAsync, calls the other operations inside that session, and closes it with
 * LogOffAsync. During the session the server can call back into the client through IPipeCallback.
 */
namespace GarleRos.PipeServer {
    /// <summary>
    /// SessionMode.Required rejects bindings that cannot carry a session. CallbackContract makes
    /// this a duplex contract, so the client must supply an IPipeCallback instance when it
    /// connects.
    /// </summary>
    [System.ServiceModel.ServiceContract(CallbackContract=typeof(IPipeCallback), SessionMode=System.ServiceModel.SessionMode.Required)]
    internal interface IPipeServer {
        
        /// <summary>
        /// IsInitiating=true makes this the only operation that can start a session, so it must be
        /// called before any other. The fault contracts list the typed faults a caller can catch
        /// from it.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(IsInitiating=true, IsTerminating=false)]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Pipe.ServerNotFoundException))]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Pipe.NotValidCertificateException))]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Pipe.DriveNotMountException))]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Pipe.NotEnoughSpaceException))]
        System.Threading.Tasks.Task<(bool isCacheWithChanges, long cacheSize)> LoginAsync(System.Collections.Generic.List<string> endpoint_list, System.Collections.Generic.List<string> stream_file_endpoint_list, System.Guid guid, int process_id, string path_cache, long size_cache, string id_server, long dokan_options);
        
        /// <summary>
        /// Once this terminating call completes, no further operation can be called on the session.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(IsInitiating=false, IsTerminating=true)]
        System.Threading.Tasks.Task LogOffAsync();
        
        /// <summary>
        /// This is one-way, so the caller gets no reply and a completed task does not show that the
        /// server processed the ping.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(IsInitiating=false, IsTerminating=false, IsOneWay=true)]
        System.Threading.Tasks.Task PingAsync();
        
        [System.ServiceModel.OperationContractAttribute(IsInitiating=false, IsTerminating=false)]
        char GetDiskLabel();
        
        [System.ServiceModel.OperationContractAttribute(IsInitiating=false, IsTerminating=false)]
        void ClearCache();
        
        [System.ServiceModel.OperationContractAttribute(IsInitiating=false, IsTerminating=false)]
        System.Threading.Tasks.Task ClearFileCache();
        
        [System.ServiceModel.OperationContractAttribute(IsInitiating=false, IsTerminating=false)]
        long GetRecommendedCacheSize();
        
        [System.ServiceModel.OperationContractAttribute(IsInitiating=false, IsTerminating=false)]
        System.Threading.Tasks.Task<byte[]> GetImagePreviewAsync(int id_file);
        
        [System.ServiceModel.OperationContractAttribute(IsInitiating=false, IsTerminating=false)]
        System.Threading.Tasks.Task<byte[]> GetImageAsync(int id_file);
        
        [System.ServiceModel.OperationContractAttribute(IsInitiating=false, IsTerminating=false)]
        System.Threading.Tasks.Task<byte[]> GetOriginalImageAsync(int id_file);
        
        [System.ServiceModel.OperationContractAttribute(IsInitiating=false, IsTerminating=false)]
        System.Threading.Tasks.Task<(string spath, long size)[]> GetOpenFilesByIdProcessAsync(int id_process);
    }
    
    /// <summary>
    /// The server invokes these operations on the client over the same session.
    /// </summary>
    public interface IPipeCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true)]
        void DoReLogin();
        
        /// <summary>
        /// Unlike DoReLogin, this is request-reply, so the server waits for the char the client
        /// returns.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        char GetFreeLabelDisk();
    }
}

/*
 * A WCF contract for update requests. Update is one-way and sends nothing back to the caller,
 * while CheckUpdateAsync waits for a version-info reply.
 */
namespace GarleRos.UpdatePipeServer {
    [System.ServiceModel.ServiceContractAttribute()]
    internal interface IUpdatePipeServer {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true)]
        void Update(System.Version client_version);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonVersionInfo> CheckUpdateAsync(System.Version client_version_info);
    }
}

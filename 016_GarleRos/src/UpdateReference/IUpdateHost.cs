namespace GarleRos.UpdateReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="UpdateReference.IUpdateHost")]
    public interface IUpdateHost {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/GetCondition", ReplyAction="http://tempuri.org/IUpdateHost/GetConditionResponse")]
        byte[] GetCondition();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/GetCondition", ReplyAction="http://tempuri.org/IUpdateHost/GetConditionResponse")]
        System.Threading.Tasks.Task<byte[]> GetConditionAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/CheckUpdates", ReplyAction="http://tempuri.org/IUpdateHost/CheckUpdatesResponse")]
        bool CheckUpdates(System.Version client_version, System.Version service_version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/CheckUpdates", ReplyAction="http://tempuri.org/IUpdateHost/CheckUpdatesResponse")]
        System.Threading.Tasks.Task<bool> CheckUpdatesAsync(System.Version client_version, System.Version service_version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/CheckUpdatesV2", ReplyAction="http://tempuri.org/IUpdateHost/CheckUpdatesV2Response")]
        Extensions.CommonTypes.FileType.CommonVersionInfo CheckUpdatesV2(System.Version client_version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/CheckUpdatesV2", ReplyAction="http://tempuri.org/IUpdateHost/CheckUpdatesV2Response")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonVersionInfo> CheckUpdatesV2Async(System.Version client_version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/CheckUpdatesV3", ReplyAction="http://tempuri.org/IUpdateHost/CheckUpdatesV3Response")]
        Extensions.CommonTypes.FileType.CommonVersionInfo CheckUpdatesV3(System.Version client_version, bool get_stable);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/CheckUpdatesV3", ReplyAction="http://tempuri.org/IUpdateHost/CheckUpdatesV3Response")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonVersionInfo> CheckUpdatesV3Async(System.Version client_version, bool get_stable);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/CheckUpdatesV4", ReplyAction="http://tempuri.org/IUpdateHost/CheckUpdatesV4Response")]
        Extensions.CommonTypes.FileType.CommonVersionInfo CheckUpdatesV4(System.Version client_version, Extensions.Enums.BackEnd.UpdateState update_state);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/CheckUpdatesV4", ReplyAction="http://tempuri.org/IUpdateHost/CheckUpdatesV4Response")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonVersionInfo> CheckUpdatesV4Async(System.Version client_version, Extensions.Enums.BackEnd.UpdateState update_state);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/GetUpdate", ReplyAction="http://tempuri.org/IUpdateHost/GetUpdateResponse")]
        Extensions.CommonTypes.FileType.CommonUpdatePack GetUpdate(System.Version client_version, System.Version service_version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/GetUpdate", ReplyAction="http://tempuri.org/IUpdateHost/GetUpdateResponse")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonUpdatePack> GetUpdateAsync(System.Version client_version, System.Version service_version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/GetUpdateV2", ReplyAction="http://tempuri.org/IUpdateHost/GetUpdateV2Response")]
        Extensions.CommonTypes.FileType.CommonUpdatePack GetUpdateV2();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/GetUpdateV2", ReplyAction="http://tempuri.org/IUpdateHost/GetUpdateV2Response")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonUpdatePack> GetUpdateV2Async();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/GetUpdateV3", ReplyAction="http://tempuri.org/IUpdateHost/GetUpdateV3Response")]
        Extensions.CommonTypes.FileType.CommonUpdatePack GetUpdateV3(System.Version client_version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdateHost/GetUpdateV3", ReplyAction="http://tempuri.org/IUpdateHost/GetUpdateV3Response")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonUpdatePack> GetUpdateV3Async(System.Version client_version);
    }
}

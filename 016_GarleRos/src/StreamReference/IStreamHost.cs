namespace GarleRos.StreamReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="StreamReference.IStreamHost", SessionMode=System.ServiceModel.SessionMode.NotAllowed)]
    public interface IStreamHost {
        
        // CODEGEN: Generating message contract since the operation SendFile is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStreamHost/SendFile", ReplyAction="http://tempuri.org/IStreamHost/SendFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.FileBodyCorruptedException), Action="http://tempuri.org/IStreamHost/SendFileFileBodyCorruptedExceptionFault", Name="FileBodyCorruptedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        GarleRos.StreamReference.SendFileResponse SendFile(Extensions.CommonTypes.FileType.CommonDataStream request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStreamHost/SendFile", ReplyAction="http://tempuri.org/IStreamHost/SendFileResponse")]
        System.Threading.Tasks.Task<GarleRos.StreamReference.SendFileResponse> SendFileAsync(Extensions.CommonTypes.FileType.CommonDataStream request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStreamHost/SendFileFinally", ReplyAction="http://tempuri.org/IStreamHost/SendFileFinallyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.FileBodyCorruptedException), Action="http://tempuri.org/IStreamHost/SendFileFinallyFileBodyCorruptedExceptionFault", Name="FileBodyCorruptedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        bool SendFileFinally(int id_file, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStreamHost/SendFileFinally", ReplyAction="http://tempuri.org/IStreamHost/SendFileFinallyResponse")]
        System.Threading.Tasks.Task<bool> SendFileFinallyAsync(int id_file, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStreamHost/GetFile", ReplyAction="http://tempuri.org/IStreamHost/GetFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.FileWithoutBodyException), Action="http://tempuri.org/IStreamHost/GetFileFileWithoutBodyExceptionFault", Name="FileWithoutBodyException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        System.IO.Stream GetFile(int id_file, int part_number, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStreamHost/GetFile", ReplyAction="http://tempuri.org/IStreamHost/GetFileResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> GetFileAsync(int id_file, int part_number, System.Guid token);
    }
}

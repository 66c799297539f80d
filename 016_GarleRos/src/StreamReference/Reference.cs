namespace GarleRos.StreamReference {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CommonDataStream", Namespace="http://schemas.datacontract.org/2004/07/Extensions.CommonTypes.FileType")]
    [System.SerializableAttribute()]
    public partial class CommonDataStream : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Id_sessionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PacketNumberField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id_session {
            get {
                return this.Id_sessionField;
            }
            set {
                if ((object.ReferenceEquals(this.Id_sessionField, value) != true)) {
                    this.Id_sessionField = value;
                    this.RaisePropertyChanged("Id_session");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PacketNumber {
            get {
                return this.PacketNumberField;
            }
            set {
                if ((this.PacketNumberField.Equals(value) != true)) {
                    this.PacketNumberField = value;
                    this.RaisePropertyChanged("PacketNumber");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendFileResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Extensions.CommonTypes.FileType.CommonFileSystemEntry Response;
        
        public SendFileResponse() {
        }
        
        public SendFileResponse(Extensions.CommonTypes.FileType.CommonFileSystemEntry Response) {
            this.Response = Response;
        }
    }
}

namespace GarleRos.ServerReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServerReference.IFileHost")]
    public interface IFileHost {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetFileSystemEntry", ReplyAction="http://tempuri.org/IFileHost/GetFileSystemEntryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.AccessDeniedException), Action="http://tempuri.org/IFileHost/GetFileSystemEntryAccessDeniedExceptionFault", Name="AccessDeniedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        Extensions.CommonTypes.FileType.CommonFileSystemEntry GetFileSystemEntry(string path_s, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetFileSystemEntry", ReplyAction="http://tempuri.org/IFileHost/GetFileSystemEntryResponse")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> GetFileSystemEntryAsync(string path_s, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetFileSystemEntryById", ReplyAction="http://tempuri.org/IFileHost/GetFileSystemEntryByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.AccessDeniedException), Action="http://tempuri.org/IFileHost/GetFileSystemEntryByIdAccessDeniedExceptionFault", Name="AccessDeniedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        Extensions.CommonTypes.FileType.CommonFileSystemEntry GetFileSystemEntryById(int id_file, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetFileSystemEntryById", ReplyAction="http://tempuri.org/IFileHost/GetFileSystemEntryByIdResponse")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> GetFileSystemEntryByIdAsync(int id_file, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/CreateDirectory", ReplyAction="http://tempuri.org/IFileHost/CreateDirectoryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.EntryAlreadyExistException), Action="http://tempuri.org/IFileHost/CreateDirectoryEntryAlreadyExistExceptionFault", Name="EntryAlreadyExistException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.IncorrectNameException), Action="http://tempuri.org/IFileHost/CreateDirectoryIncorrectNameExceptionFault", Name="IncorrectNameException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.AccessDeniedException), Action="http://tempuri.org/IFileHost/CreateDirectoryAccessDeniedExceptionFault", Name="AccessDeniedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        Extensions.CommonTypes.FileType.CommonFileSystemEntry CreateDirectory(string full_path_s, System.IO.FileAttributes file_attributes, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/CreateDirectory", ReplyAction="http://tempuri.org/IFileHost/CreateDirectoryResponse")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> CreateDirectoryAsync(string full_path_s, System.IO.FileAttributes file_attributes, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/SetEntryAttributes", ReplyAction="http://tempuri.org/IFileHost/SetEntryAttributesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.AccessDeniedException), Action="http://tempuri.org/IFileHost/SetEntryAttributesAccessDeniedExceptionFault", Name="AccessDeniedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        Extensions.CommonTypes.FileType.CommonFileSystemEntry SetEntryAttributes(string full_path_s, System.Nullable<System.IO.FileAttributes> file_attributes, System.Nullable<System.DateTime> creation_time, System.Nullable<System.DateTime> last_access_time, System.Nullable<System.DateTime> last_write_time, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/SetEntryAttributes", ReplyAction="http://tempuri.org/IFileHost/SetEntryAttributesResponse")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> SetEntryAttributesAsync(string full_path_s, System.Nullable<System.IO.FileAttributes> file_attributes, System.Nullable<System.DateTime> creation_time, System.Nullable<System.DateTime> last_access_time, System.Nullable<System.DateTime> last_write_time, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/DeleteEntry", ReplyAction="http://tempuri.org/IFileHost/DeleteEntryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.AccessDeniedException), Action="http://tempuri.org/IFileHost/DeleteEntryAccessDeniedExceptionFault", Name="AccessDeniedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        void DeleteEntry(string full_path, System.Nullable<int> id_descriptor, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/DeleteEntry", ReplyAction="http://tempuri.org/IFileHost/DeleteEntryResponse")]
        System.Threading.Tasks.Task DeleteEntryAsync(string full_path, System.Nullable<int> id_descriptor, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/CanDeleteEntry", ReplyAction="http://tempuri.org/IFileHost/CanDeleteEntryResponse")]
        Extensions.Enums.BackEnd.VFSResult CanDeleteEntry(string full_path, System.Nullable<int> id_descriptor, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/CanDeleteEntry", ReplyAction="http://tempuri.org/IFileHost/CanDeleteEntryResponse")]
        System.Threading.Tasks.Task<Extensions.Enums.BackEnd.VFSResult> CanDeleteEntryAsync(string full_path, System.Nullable<int> id_descriptor, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/MoveEntry", ReplyAction="http://tempuri.org/IFileHost/MoveEntryResponse")]
        Extensions.Enums.BackEnd.VFSResult MoveEntry(string old_path, string new_path, bool replace, System.Nullable<int> id_descriptor, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/MoveEntry", ReplyAction="http://tempuri.org/IFileHost/MoveEntryResponse")]
        System.Threading.Tasks.Task<Extensions.Enums.BackEnd.VFSResult> MoveEntryAsync(string old_path, string new_path, bool replace, System.Nullable<int> id_descriptor, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/CreateFile", ReplyAction="http://tempuri.org/IFileHost/CreateFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.AccessDeniedException), Action="http://tempuri.org/IFileHost/CreateFileAccessDeniedExceptionFault", Name="AccessDeniedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.IncorrectNameException), Action="http://tempuri.org/IFileHost/CreateFileIncorrectNameExceptionFault", Name="IncorrectNameException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        Extensions.CommonTypes.FileType.CommonFileSystemEntry CreateFile(string path_file_s, System.IO.FileAttributes file_attributes, Extensions.Enums.BackEnd.VFSFileAccess vfs_file_access, System.IO.FileShare share, System.IO.FileMode file_mode, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/CreateFile", ReplyAction="http://tempuri.org/IFileHost/CreateFileResponse")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> CreateFileAsync(string path_file_s, System.IO.FileAttributes file_attributes, Extensions.Enums.BackEnd.VFSFileAccess vfs_file_access, System.IO.FileShare share, System.IO.FileMode file_mode, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/OpenFile", ReplyAction="http://tempuri.org/IFileHost/OpenFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.AccessDeniedException), Action="http://tempuri.org/IFileHost/OpenFileAccessDeniedExceptionFault", Name="AccessDeniedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        Extensions.CommonTypes.FileType.CommonFileSystemEntry OpenFile(string path_file_s, Extensions.Enums.BackEnd.VFSFileAccess vfs_file_access, System.IO.FileShare share, System.IO.FileMode file_mode, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/OpenFile", ReplyAction="http://tempuri.org/IFileHost/OpenFileResponse")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> OpenFileAsync(string path_file_s, Extensions.Enums.BackEnd.VFSFileAccess vfs_file_access, System.IO.FileShare share, System.IO.FileMode file_mode, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/CloseFile", ReplyAction="http://tempuri.org/IFileHost/CloseFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.AccessDeniedException), Action="http://tempuri.org/IFileHost/CloseFileAccessDeniedExceptionFault", Name="AccessDeniedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        Extensions.CommonTypes.FileType.CommonFileSystemEntry CloseFile(string path_file_s, int id_descriptor, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/CloseFile", ReplyAction="http://tempuri.org/IFileHost/CloseFileResponse")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFileSystemEntry> CloseFileAsync(string path_file_s, int id_descriptor, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetFileZipSize", ReplyAction="http://tempuri.org/IFileHost/GetFileZipSizeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.AccessDeniedException), Action="http://tempuri.org/IFileHost/GetFileZipSizeAccessDeniedExceptionFault", Name="AccessDeniedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        long GetFileZipSize(int id_file);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetFileZipSize", ReplyAction="http://tempuri.org/IFileHost/GetFileZipSizeResponse")]
        System.Threading.Tasks.Task<long> GetFileZipSizeAsync(int id_file);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/FlushFile", ReplyAction="http://tempuri.org/IFileHost/FlushFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.AccessDeniedException), Action="http://tempuri.org/IFileHost/FlushFileAccessDeniedExceptionFault", Name="AccessDeniedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        Extensions.CommonTypes.FileType.CommonFlushResult FlushFile(string path_file_s, long file_size, string md5, int id_descriptor, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/FlushFile", ReplyAction="http://tempuri.org/IFileHost/FlushFileResponse")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonFlushResult> FlushFileAsync(string path_file_s, long file_size, string md5, int id_descriptor, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IFileHost/ReceivedFile")]
        void ReceivedFile(int id_file, long file_size, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IFileHost/ReceivedFile")]
        System.Threading.Tasks.Task ReceivedFileAsync(int id_file, long file_size, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetImagePreview", ReplyAction="http://tempuri.org/IFileHost/GetImagePreviewResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.DoNotCreatePreviewException), Action="http://tempuri.org/IFileHost/GetImagePreviewDoNotCreatePreviewExceptionFault", Name="DoNotCreatePreviewException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.PathNotFoundException), Action="http://tempuri.org/IFileHost/GetImagePreviewPathNotFoundExceptionFault", Name="PathNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        byte[] GetImagePreview(int id_file, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetImagePreview", ReplyAction="http://tempuri.org/IFileHost/GetImagePreviewResponse")]
        System.Threading.Tasks.Task<byte[]> GetImagePreviewAsync(int id_file, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetImage", ReplyAction="http://tempuri.org/IFileHost/GetImageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.DoNotCreatePreviewException), Action="http://tempuri.org/IFileHost/GetImageDoNotCreatePreviewExceptionFault", Name="DoNotCreatePreviewException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.PathNotFoundException), Action="http://tempuri.org/IFileHost/GetImagePathNotFoundExceptionFault", Name="PathNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        byte[] GetImage(int id_file, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetImage", ReplyAction="http://tempuri.org/IFileHost/GetImageResponse")]
        System.Threading.Tasks.Task<byte[]> GetImageAsync(int id_file, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetOriginalImage", ReplyAction="http://tempuri.org/IFileHost/GetOriginalImageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Extensions.Exceptions.Net.PathNotFoundException), Action="http://tempuri.org/IFileHost/GetOriginalImagePathNotFoundExceptionFault", Name="PathNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        byte[] GetOriginalImage(int id_file, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetOriginalImage", ReplyAction="http://tempuri.org/IFileHost/GetOriginalImageResponse")]
        System.Threading.Tasks.Task<byte[]> GetOriginalImageAsync(int id_file, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetRemoteCondition", ReplyAction="http://tempuri.org/IFileHost/GetRemoteConditionResponse")]
        Extensions.CommonTypes.RemoteCondition GetRemoteCondition(System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetRemoteCondition", ReplyAction="http://tempuri.org/IFileHost/GetRemoteConditionResponse")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.RemoteCondition> GetRemoteConditionAsync(System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/SetUserViolation", ReplyAction="http://tempuri.org/IFileHost/SetUserViolationResponse")]
        void SetUserViolation(string type, string description, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/SetUserViolation", ReplyAction="http://tempuri.org/IFileHost/SetUserViolationResponse")]
        System.Threading.Tasks.Task SetUserViolationAsync(string type, string description, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetPeSign", ReplyAction="http://tempuri.org/IFileHost/GetPeSignResponse")]
        Extensions.CommonTypes.PeSign[] GetPeSign(System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileHost/GetPeSign", ReplyAction="http://tempuri.org/IFileHost/GetPeSignResponse")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.PeSign[]> GetPeSignAsync(System.Guid token);
    }
}

namespace GarleRo.PipeService {
    using System;
    using System.Runtime.CompilerServices;
    using System.CodeDom.Compiler;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PipeServerClient : System.ServiceModel.DuplexClientBase<IPipeServer>, IPipeServer {
        
        public PipeServerClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public PipeServerClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public PipeServerClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public PipeServerClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public PipeServerClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public (bool, long) Login(string[] endpoint_list, string[] stream_file_endpoint_list, System.Guid guid, int process_id, string path_cache, long size_cache, string id_server, long dokan_options) {
            return base.Channel.Login(endpoint_list, stream_file_endpoint_list, guid, process_id, path_cache, size_cache, id_server, dokan_options);
        }
        
        public System.Threading.Tasks.Task<(bool, long)> LoginAsync(string[] endpoint_list, string[] stream_file_endpoint_list, System.Guid guid, int process_id, string path_cache, long size_cache, string id_server, long dokan_options) {
            return base.Channel.LoginAsync(endpoint_list, stream_file_endpoint_list, guid, process_id, path_cache, size_cache, id_server, dokan_options);
        }
        
        public void LogOff() {
            base.Channel.LogOff();
        }
        
        public System.Threading.Tasks.Task LogOffAsync() {
            return base.Channel.LogOffAsync();
        }
        
        public void Ping() {
            base.Channel.Ping();
        }
        
        public System.Threading.Tasks.Task PingAsync() {
            return base.Channel.PingAsync();
        }
        
        public char GetDiskLabel() {
            return base.Channel.GetDiskLabel();
        }
        
        public System.Threading.Tasks.Task<char> GetDiskLabelAsync() {
            return base.Channel.GetDiskLabelAsync();
        }
        
        public void ClearCache() {
            base.Channel.ClearCache();
        }
        
        public System.Threading.Tasks.Task ClearCacheAsync() {
            return base.Channel.ClearCacheAsync();
        }
        
        public System.Threading.Tasks.Task ClearFileCacheAsync() {
            return base.Channel.ClearFileCacheAsync();
        }
        
        public System.Threading.Tasks.Task<long> GetRecommendedCacheSizeAsync() {
            return base.Channel.GetRecommendedCacheSizeAsync();
        }
        
        public byte[] GetImagePreview(int id_file) {
            return base.Channel.GetImagePreview(id_file);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetImagePreviewAsync(int id_file) {
            return base.Channel.GetImagePreviewAsync(id_file);
        }
        
        public byte[] GetImage(int id_file) {
            return base.Channel.GetImage(id_file);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetImageAsync(int id_file) {
            return base.Channel.GetImageAsync(id_file);
        }
        
        public byte[] GetOriginalImage(int id_file) {
            return base.Channel.GetOriginalImage(id_file);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetOriginalImageAsync(int id_file) {
            return base.Channel.GetOriginalImageAsync(id_file);
        }
        
        public System.ValueTuple<string, long>[] GetOpenFilesByIdProcess(int id_process) {
            return base.Channel.GetOpenFilesByIdProcess(id_process);
        }
        
        public System.Threading.Tasks.Task<System.ValueTuple<string, long>[]> GetOpenFilesByIdProcessAsync(int id_process) {
            return base.Channel.GetOpenFilesByIdProcessAsync(id_process);
        }
    }
}

namespace GarleRo.UpdatePipeService
{
    using System;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Threading.Tasks;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class UpdatePipeServerClient : System.ServiceModel.ClientBase<GarleRo.UpdatePipeService.IUpdatePipeServer>, GarleRo.UpdatePipeService.IUpdatePipeServer
    {
        
        public UpdatePipeServerClient()
        {
        }
        
        public UpdatePipeServerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public UpdatePipeServerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public UpdatePipeServerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public UpdatePipeServerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        public void Update(System.Version client_version)
        {
            this.Channel.Update(client_version);
        }
        
        public System.Threading.Tasks.Task UpdateAsync(System.Version client_version)
        {
            return this.Channel.UpdateAsync(client_version);
        }
        
        public Extensions.CommonTypes.FileType.CommonVersionInfo CheckUpdate(System.Version client_version_info)
        {
            return this.Channel.CheckUpdate(client_version_info);
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonVersionInfo> CheckUpdateAsync(System.Version client_version_info)
        {
            return this.Channel.CheckUpdateAsync(client_version_info);
        }
    }
}

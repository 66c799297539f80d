namespace GarleRo.DomainLoginService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class LoginDomainHostClient : System.ServiceModel.DuplexClientBase<GarleRo.DomainLoginService.ILoginDomainHost>, GarleRo.DomainLoginService.ILoginDomainHost {
        
        public LoginDomainHostClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public LoginDomainHostClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public LoginDomainHostClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public LoginDomainHostClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public LoginDomainHostClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public System.Nullable<System.Guid> AuthorizationWithDomain(int id_contractor) {
            return base.Channel.AuthorizationWithDomain(id_contractor);
        }
        
        public System.Threading.Tasks.Task<System.Nullable<System.Guid>> AuthorizationWithDomainAsync(int id_contractor) {
            return base.Channel.AuthorizationWithDomainAsync(id_contractor);
        }
        
        public void RegistrationWithDomain(string name, string patronymic, string surname, bool unsubscribe) {
            base.Channel.RegistrationWithDomain(name, patronymic, surname, unsubscribe);
        }
        
        public System.Threading.Tasks.Task RegistrationWithDomainAsync(string name, string patronymic, string surname, bool unsubscribe) {
            return base.Channel.RegistrationWithDomainAsync(name, patronymic, surname, unsubscribe);
        }
        
        public void BindDomainAuthorization(int id_user, System.Guid token) {
            base.Channel.BindDomainAuthorization(id_user, token);
        }
        
        public System.Threading.Tasks.Task BindDomainAuthorizationAsync(int id_user, System.Guid token) {
            return base.Channel.BindDomainAuthorizationAsync(id_user, token);
        }
    }
}

namespace GarleRo.LoginService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class LoginHostClient : System.ServiceModel.DuplexClientBase<GarleRo.LoginService.ILoginHost>, GarleRo.LoginService.ILoginHost {
        
        public LoginHostClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public LoginHostClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public LoginHostClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public LoginHostClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public LoginHostClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public System.Nullable<System.Guid> Authorization(string email, string salt_hash, int id_contractor) {
            return base.Channel.Authorization(email, salt_hash, id_contractor);
        }
        
        public System.Threading.Tasks.Task<System.Nullable<System.Guid>> AuthorizationAsync(string email, string salt_hash, int id_contractor) {
            return base.Channel.AuthorizationAsync(email, salt_hash, id_contractor);
        }
        
        public System.Nullable<System.Guid> AuthorizationWithDomain(string email, string salt_hash, int id_contractor, string SID_hash, string domain_name) {
            return base.Channel.AuthorizationWithDomain(email, salt_hash, id_contractor, SID_hash, domain_name);
        }
        
        public System.Threading.Tasks.Task<System.Nullable<System.Guid>> AuthorizationWithDomainAsync(string email, string salt_hash, int id_contractor, string SID_hash, string domain_name) {
            return base.Channel.AuthorizationWithDomainAsync(email, salt_hash, id_contractor, SID_hash, domain_name);
        }
        
        public System.Nullable<System.Guid> Authorization2F(string email, string salt_hash, string pin_code, int id_contractor) {
            return base.Channel.Authorization2F(email, salt_hash, pin_code, id_contractor);
        }
        
        public System.Threading.Tasks.Task<System.Nullable<System.Guid>> Authorization2FAsync(string email, string salt_hash, string pin_code, int id_contractor) {
            return base.Channel.Authorization2FAsync(email, salt_hash, pin_code, id_contractor);
        }
        
        public System.Nullable<System.Guid> AuthorizationOld(string email, string salt_hash, string salt, string old_hash, int id_contractor) {
            return base.Channel.AuthorizationOld(email, salt_hash, salt, old_hash, id_contractor);
        }
        
        public System.Threading.Tasks.Task<System.Nullable<System.Guid>> AuthorizationOldAsync(string email, string salt_hash, string salt, string old_hash, int id_contractor) {
            return base.Channel.AuthorizationOldAsync(email, salt_hash, salt, old_hash, id_contractor);
        }
        
        public string GetServerDomainName() {
            return base.Channel.GetServerDomainName();
        }
        
        public System.Threading.Tasks.Task<string> GetServerDomainNameAsync() {
            return base.Channel.GetServerDomainNameAsync();
        }
        
        public string GetSalt(string email) {
            return base.Channel.GetSalt(email);
        }
        
        public System.Threading.Tasks.Task<string> GetSaltAsync(string email) {
            return base.Channel.GetSaltAsync(email);
        }
        
        public void GetPasswordRecoveryCode(string email) {
            base.Channel.GetPasswordRecoveryCode(email);
        }
        
        public System.Threading.Tasks.Task GetPasswordRecoveryCodeAsync(string email) {
            return base.Channel.GetPasswordRecoveryCodeAsync(email);
        }
        
        public void PasswordRecovery(string pass_code, string sha512_hash_pass, string salt) {
            base.Channel.PasswordRecovery(pass_code, sha512_hash_pass, salt);
        }
        
        public System.Threading.Tasks.Task PasswordRecoveryAsync(string pass_code, string sha512_hash_pass, string salt) {
            return base.Channel.PasswordRecoveryAsync(pass_code, sha512_hash_pass, salt);
        }
        
        public void Registration(string email, string password, string salt, string name, string patronymic, string surname, bool unsubscribe) {
            base.Channel.Registration(email, password, salt, name, patronymic, surname, unsubscribe);
        }
        
        public System.Threading.Tasks.Task RegistrationAsync(string email, string password, string salt, string name, string patronymic, string surname, bool unsubscribe) {
            return base.Channel.RegistrationAsync(email, password, salt, name, patronymic, surname, unsubscribe);
        }
        
        public void ConfirmationEmail(string email, int pin_code) {
            base.Channel.ConfirmationEmail(email, pin_code);
        }
        
        public System.Threading.Tasks.Task ConfirmationEmailAsync(string email, int pin_code) {
            return base.Channel.ConfirmationEmailAsync(email, pin_code);
        }
        
        public void ResendingMail(string email) {
            base.Channel.ResendingMail(email);
        }
        
        public System.Threading.Tasks.Task ResendingMailAsync(string email) {
            return base.Channel.ResendingMailAsync(email);
        }
    }
}

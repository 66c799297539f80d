namespace GarleRo.DomainLoginService {
    /// <summary>
    /// Определение взаимодействия
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DomainLoginService.ILoginDomainHost", CallbackContract=typeof(GarleRo.DomainLoginService.ILoginDomainHostCallback))]
    public interface ILoginDomainHost {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginDomainHost/AuthorizationWithDomain", ReplyAction="http://tempuri.org/ILoginDomainHost/AuthorizationWithDomainResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.EmailNotConfirmException), Action="http://tempuri.org/ILoginDomainHost/AuthorizationWithDomainEmailNotConfirmExceptionFault" +
            "", Name="EmailNotConfirmException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.TwoFactorRequiredException), Action="http://tempuri.org/ILoginDomainHost/AuthorizationWithDomainTwoFactorRequiredExceptionFa" +
            "ult", Name="TwoFactorRequiredException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseNotFoundException), Action="http://tempuri.org/ILoginDomainHost/AuthorizationWithDomainLicenseNotFoundExceptionFau" +
            "lt", Name="LicenseNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseNotActivatedException), Action="http://tempuri.org/ILoginDomainHost/AuthorizationWithDomainLicenseNotActivatedExcept" +
            "ionFault", Name="LicenseNotActivatedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseExpiredException), Action="http://tempuri.org/ILoginDomainHost/AuthorizationWithDomainLicenseExpiredExceptionFaul" +
            "t", Name="LicenseExpiredException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseLimitEndedException), Action="http://tempuri.org/ILoginDomainHost/AuthorizationWithDomainLicenseLimitEndedExceptionFa" +
            "ult", Name="LicenseLimitEndedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.UserIsBlockedException), Action="http://tempuri.org/ILoginDomainHost/AuthorizationWithDomainUserIsBlockedExceptionFault", Name="UserIsBlockedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.UserIsNotCustomerException), Action="http://tempuri.org/ILoginDomainHost/AuthorizationWithDomainUserIsNotCustomerExceptionF" +
            "ault", Name="UserIsNotCustomerException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.ServerOnMaintenanceException), Action="http://tempuri.org/ILoginDomainHost/AuthorizationWithDomainServerOnMaintenanceExc" +
            "eptionFault", Name="ServerOnMaintenanceException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        System.Nullable<System.Guid> AuthorizationWithDomain(int id_contractor);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginDomainHost/AuthorizationWithDomain", ReplyAction="http://tempuri.org/ILoginDomainHost/AuthorizationWithDomainResponse")]
        System.Threading.Tasks.Task<System.Nullable<System.Guid>> AuthorizationWithDomainAsync(int id_contractor);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginDomainHost/RegistrationWithDomain", ReplyAction="http://tempuri.org/ILoginDomainHost/RegistrationWithDomainResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.SidAlreadyExistsException), Action="http://tempuri.org/ILoginDomainHost/RegistrationWithDomainSidAlreadyExistsException" +
            "Fault", Name="SidAlreadyExistsException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        void RegistrationWithDomain(string name, string patronymic, string surname, bool unsubscribe);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginDomainHost/RegistrationWithDomain", ReplyAction="http://tempuri.org/ILoginDomainHost/RegistrationWithDomainResponse")]
        System.Threading.Tasks.Task RegistrationWithDomainAsync(string name, string patronymic, string surname, bool unsubscribe);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginDomainHost/BindDomainAuthorization", ReplyAction="http://tempuri.org/ILoginDomainHost/BindDomainAuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.SidAlreadyExistsException), Action="http://tempuri.org/ILoginDomainHost/BindDomainAuthorizationSidAlreadyExistsExceptionFau" +
            "lt", Name="SidAlreadyExistsException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.EmailAlreadyExistsException), Action="http://tempuri.org/ILoginDomainHost/BindDomainAuthorizationEmailAlreadyExistsException" +
            "Fault", Name="EmailAlreadyExistsException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        void BindDomainAuthorization(int id_user, System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginDomainHost/BindDomainAuthorization", ReplyAction="http://tempuri.org/ILoginDomainHost/BindDomainAuthorizationResponse")]
        System.Threading.Tasks.Task BindDomainAuthorizationAsync(int id_user, System.Guid token);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ILoginDomainHostCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ILoginDomainHost/DoAuthorizationProgress")]
        void DoAuthorizationProgress(string progress);
    }
}

namespace GarleRo.LoginService {
    /// <summary>
    /// Определение взаимодействия
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LoginService.ILoginHost", CallbackContract=typeof(GarleRo.LoginService.ILoginHostCallback))]
    public interface ILoginHost {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/Authorization", ReplyAction="http://tempuri.org/ILoginHost/AuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.EmailNotConfirmException), Action="http://tempuri.org/ILoginHost/AuthorizationEmailNotConfirmExceptionFault", Name="EmailNotConfirmException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.TwoFactorRequiredException), Action="http://tempuri.org/ILoginHost/AuthorizationTwoFactorRequiredExceptionFault", Name="TwoFactorRequiredException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseNotFoundException), Action="http://tempuri.org/ILoginHost/AuthorizationLicenseNotFoundExceptionFault", Name="LicenseNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseNotActivatedException), Action="http://tempuri.org/ILoginHost/AuthorizationLicenseNotActivatedExceptionFault", Name="LicenseNotActivatedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseExpiredException), Action="http://tempuri.org/ILoginHost/AuthorizationLicenseExpiredExceptionFault", Name="LicenseExpiredException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseLimitEndedException), Action="http://tempuri.org/ILoginHost/AuthorizationLicenseLimitEndedExceptionFault", Name="LicenseLimitEndedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.UserIsBlockedException), Action="http://tempuri.org/ILoginHost/AuthorizationUserIsBlockedExceptionFault", Name="UserIsBlockedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.UserIsNotCustomerException), Action="http://tempuri.org/ILoginHost/AuthorizationUserIsNotCustomerExceptionFault", Name="UserIsNotCustomerException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.ServerOnMaintenanceException), Action="http://tempuri.org/ILoginHost/AuthorizationServerOnMaintenanceExceptionFault", Name="ServerOnMaintenanceException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        System.Nullable<System.Guid> Authorization(string email, string salt_hash, int id_contractor);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/Authorization", ReplyAction="http://tempuri.org/ILoginHost/AuthorizationResponse")]
        System.Threading.Tasks.Task<System.Nullable<System.Guid>> AuthorizationAsync(string email, string salt_hash, int id_contractor);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/AuthorizationWithDomain", ReplyAction="http://tempuri.org/ILoginHost/AuthorizationWithDomainResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.EmailNotConfirmException), Action="http://tempuri.org/ILoginHost/AuthorizationWithDomainEmailNotConfirmExceptionFault", Name="EmailNotConfirmException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.TwoFactorRequiredException), Action="http://tempuri.org/ILoginHost/AuthorizationWithDomainTwoFactorRequiredExceptionFault", Name="TwoFactorRequiredException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseNotFoundException), Action="http://tempuri.org/ILoginHost/AuthorizationWithDomainLicenseNotFoundExceptionFault", Name="LicenseNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseNotActivatedException), Action="http://tempuri.org/ILoginHost/AuthorizationWithDomainLicenseNotActivatedExceptionFault", Name="LicenseNotActivatedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseExpiredException), Action="http://tempuri.org/ILoginHost/AuthorizationWithDomainLicenseExpiredExceptionFault", Name="LicenseExpiredException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseLimitEndedException), Action="http://tempuri.org/ILoginHost/AuthorizationWithDomainLicenseLimitEndedExceptionFault", Name="LicenseLimitEndedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.UserIsBlockedException), Action="http://tempuri.org/ILoginHost/AuthorizationWithDomainUserIsBlockedExceptionFault", Name="UserIsBlockedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.UserIsNotCustomerException), Action="http://tempuri.org/ILoginHost/AuthorizationWithDomainUserIsNotCustomerExceptionFault", Name="UserIsNotCustomerException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.ServerOnMaintenanceException), Action="http://tempuri.org/ILoginHost/AuthorizationWithDomainServerOnMaintenanceExceptionFault", Name="ServerOnMaintenanceException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        System.Nullable<System.Guid> AuthorizationWithDomain(string email, string salt_hash, int id_contractor, string SID_hash, string domain_name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/AuthorizationWithDomain", ReplyAction="http://tempuri.org/ILoginHost/AuthorizationWithDomainResponse")]
        System.Threading.Tasks.Task<System.Nullable<System.Guid>> AuthorizationWithDomainAsync(string email, string salt_hash, int id_contractor, string SID_hash, string domain_name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/Authorization2F", ReplyAction="http://tempuri.org/ILoginHost/Authorization2FResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.EmailNotConfirmException), Action="http://tempuri.org/ILoginHost/Authorization2FEmailNotConfirmExceptionFault", Name="EmailNotConfirmException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseNotFoundException), Action="http://tempuri.org/ILoginHost/Authorization2FLicenseNotFoundExceptionFault", Name="LicenseNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseNotActivatedException), Action="http://tempuri.org/ILoginHost/Authorization2FLicenseNotActivatedExceptionFault", Name="LicenseNotActivatedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseExpiredException), Action="http://tempuri.org/ILoginHost/Authorization2FLicenseExpiredExceptionFault", Name="LicenseExpiredException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseLimitEndedException), Action="http://tempuri.org/ILoginHost/Authorization2FLicenseLimitEndedExceptionFault", Name="LicenseLimitEndedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.UserIsBlockedException), Action="http://tempuri.org/ILoginHost/Authorization2FUserIsBlockedExceptionFault", Name="UserIsBlockedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.UserIsNotCustomerException), Action="http://tempuri.org/ILoginHost/Authorization2FUserIsNotCustomerExceptionFault", Name="UserIsNotCustomerException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.ServerOnMaintenanceException), Action="http://tempuri.org/ILoginHost/Authorization2FServerOnMaintenanceExceptionFault", Name="ServerOnMaintenanceException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        System.Nullable<System.Guid> Authorization2F(string email, string salt_hash, string pin_code, int id_contractor);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/Authorization2F", ReplyAction="http://tempuri.org/ILoginHost/Authorization2FResponse")]
        System.Threading.Tasks.Task<System.Nullable<System.Guid>> Authorization2FAsync(string email, string salt_hash, string pin_code, int id_contractor);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/AuthorizationOld", ReplyAction="http://tempuri.org/ILoginHost/AuthorizationOldResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.EmailNotConfirmException), Action="http://tempuri.org/ILoginHost/AuthorizationOldEmailNotConfirmExceptionFault", Name="EmailNotConfirmException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseNotFoundException), Action="http://tempuri.org/ILoginHost/AuthorizationOldLicenseNotFoundExceptionFault", Name="LicenseNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseNotActivatedException), Action="http://tempuri.org/ILoginHost/AuthorizationOldLicenseNotActivatedExceptionFault", Name="LicenseNotActivatedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseExpiredException), Action="http://tempuri.org/ILoginHost/AuthorizationOldLicenseExpiredExceptionFault", Name="LicenseExpiredException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.LicenseLimitEndedException), Action="http://tempuri.org/ILoginHost/AuthorizationOldLicenseLimitEndedExceptionFault", Name="LicenseLimitEndedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.UserIsBlockedException), Action="http://tempuri.org/ILoginHost/AuthorizationOldUserIsBlockedExceptionFault", Name="UserIsBlockedException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.License.UserIsNotCustomerException), Action="http://tempuri.org/ILoginHost/AuthorizationOldUserIsNotCustomerExceptionFault", Name="UserIsNotCustomerException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.License")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.ServerOnMaintenanceException), Action="http://tempuri.org/ILoginHost/AuthorizationOldServerOnMaintenanceExceptionFault", Name="ServerOnMaintenanceException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        System.Nullable<System.Guid> AuthorizationOld(string email, string salt_hash, string salt, string old_hash, int id_contractor);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/AuthorizationOld", ReplyAction="http://tempuri.org/ILoginHost/AuthorizationOldResponse")]
        System.Threading.Tasks.Task<System.Nullable<System.Guid>> AuthorizationOldAsync(string email, string salt_hash, string salt, string old_hash, int id_contractor);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/GetServerDomainName", ReplyAction="http://tempuri.org/ILoginHost/GetServerDomainNameResponse")]
        string GetServerDomainName();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/GetServerDomainName", ReplyAction="http://tempuri.org/ILoginHost/GetServerDomainNameResponse")]
        System.Threading.Tasks.Task<string> GetServerDomainNameAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/GetSalt", ReplyAction="http://tempuri.org/ILoginHost/GetSaltResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.ServerOnMaintenanceException), Action="http://tempuri.org/ILoginHost/GetSaltServerOnMaintenanceExceptionFault", Name="ServerOnMaintenanceException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        string GetSalt(string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/GetSalt", ReplyAction="http://tempuri.org/ILoginHost/GetSaltResponse")]
        System.Threading.Tasks.Task<string> GetSaltAsync(string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/GetPasswordRecoveryCode", ReplyAction="http://tempuri.org/ILoginHost/GetPasswordRecoveryCodeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.EmailNotFoundException), Action="http://tempuri.org/ILoginHost/GetPasswordRecoveryCodeEmailNotFoundExceptionFault" +
            "", Name="EmailNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        void GetPasswordRecoveryCode(string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/GetPasswordRecoveryCode", ReplyAction="http://tempuri.org/ILoginHost/GetPasswordRecoveryCodeResponse")]
        System.Threading.Tasks.Task GetPasswordRecoveryCodeAsync(string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/PasswordRecovery", ReplyAction="http://tempuri.org/ILoginHost/PasswordRecoveryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.PassCodeNotFoundException), Action="http://tempuri.org/ILoginHost/PasswordRecoveryPassCodeNotFoundExceptionFault" +
            "", Name="PassCodeNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.PassCodeLifetimeExpiredException), Action="http://tempuri.org/ILoginHost/PasswordRecoveryPassCodeLifetimeExpiredException" +
            "Fault", Name="PassCodeLifetimeExpiredException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        void PasswordRecovery(string pass_code, string sha512_hash_pass, string salt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/PasswordRecovery", ReplyAction="http://tempuri.org/ILoginHost/PasswordRecoveryResponse")]
        System.Threading.Tasks.Task PasswordRecoveryAsync(string pass_code, string sha512_hash_pass, string salt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/Registration", ReplyAction="http://tempuri.org/ILoginHost/RegistrationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.EmailAlreadyExistsException), Action="http://tempuri.org/ILoginHost/RegistrationEmailAlreadyExistsExceptionFault", Name="EmailAlreadyExistsException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException), Action="http://tempuri.org/ILoginHost/RegistrationArgumentExceptionFault", Name="ArgumentException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void Registration(string email, string password, string salt, string name, string patronymic, string surname, bool unsubscribe);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/Registration", ReplyAction="http://tempuri.org/ILoginHost/RegistrationResponse")]
        System.Threading.Tasks.Task RegistrationAsync(string email, string password, string salt, string name, string patronymic, string surname, bool unsubscribe);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/ConfirmationEmail", ReplyAction="http://tempuri.org/ILoginHost/ConfirmationEmailResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.EmailNotConfirmException), Action="http://tempuri.org/ILoginHost/ConfirmationEmailEmailNotConfirmExceptionFault", Name="EmailNotConfirmException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        void ConfirmationEmail(string email, int pin_code);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/ConfirmationEmail", ReplyAction="http://tempuri.org/ILoginHost/ConfirmationEmailResponse")]
        System.Threading.Tasks.Task ConfirmationEmailAsync(string email, int pin_code);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/ResendingMail", ReplyAction="http://tempuri.org/ILoginHost/ResendingMailResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::Extensions.Exceptions.Net.EmailNotFoundException), Action="http://tempuri.org/ILoginHost/ResendingMailEmailNotFoundExceptionFault", Name="EmailNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Extensions.Exceptions.Net")]
        void ResendingMail(string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoginHost/ResendingMail", ReplyAction="http://tempuri.org/ILoginHost/ResendingMailResponse")]
        System.Threading.Tasks.Task ResendingMailAsync(string email);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ILoginHostCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ILoginHost/DoAuthorizationProgress")]
        void DoAuthorizationProgress(string progress);
    }
}

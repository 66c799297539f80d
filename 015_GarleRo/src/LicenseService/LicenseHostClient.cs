namespace GarleRo.LicenseService {
    
    /// <summary>
    /// Контракт сервера лицензий (Site.LicSdppTcp) в части клиента: серверы СДП с лицензиями и их логотипы.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LicenseService.ILicenseHost")]
    public interface ILicenseHost {
        
        /// <summary>
        /// Returns one entry per server the license host knows about.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicenseHost/GetServersInfo", ReplyAction="http://tempuri.org/ILicenseHost/GetServersInfoResponse")]
        System.Threading.Tasks.Task<Extensions.CommonTypes.LicenseType.CommonServerInfo[]> GetServersInfoAsync();
        
        /// <summary>
        /// The argument travels under the element name "name_s"; renaming the parameter changes the
        /// request the host receives.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicenseHost/GetServerLogo", ReplyAction="http://tempuri.org/ILicenseHost/GetServerLogoResponse")]
        System.Threading.Tasks.Task<byte[]> GetServerLogoAsync(string name_s);
    }
    
    /// <summary>
    /// Binding and address come only from the caller, not from configuration. As with any
    /// ClientBase, a faulted client must be aborted rather than closed.
    /// </summary>
    public class LicenseHostClient : System.ServiceModel.ClientBase<ILicenseHost>, ILicenseHost {
        
        public LicenseHostClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Threading.Tasks.Task<Extensions.CommonTypes.LicenseType.CommonServerInfo[]> GetServersInfoAsync() {
            return base.Channel.GetServersInfoAsync();
        }
        
        public System.Threading.Tasks.Task<byte[]> GetServerLogoAsync(string name_s) {
            return base.Channel.GetServerLogoAsync(name_s);
        }
    }
}

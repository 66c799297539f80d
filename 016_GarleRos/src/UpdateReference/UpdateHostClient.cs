// Client of the update server contract IUpdateHost (an outside host); only the calls Proxy.UpdateProxy makes.
namespace GarleRos.UpdateReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class UpdateHostClient : System.ServiceModel.ClientBase<IUpdateHost>
    {
        /// <summary>
        /// The caller supplies the binding and address, as for the file host client.
        /// </summary>
        public UpdateHostClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Sends no arguments; the two calls below send the client version.
        /// </summary>
        public System.Threading.Tasks.Task<byte[]> GetConditionAsync()
        {
            return Channel.GetConditionAsync();
        }

        /// <summary>
        /// Besides the version, the client reports its current UpdateState.
        /// </summary>
        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonVersionInfo> CheckUpdatesV4Async(System.Version client_version, Extensions.Enums.BackEnd.UpdateState update_state)
        {
            return Channel.CheckUpdatesV4Async(client_version, update_state);
        }

        public System.Threading.Tasks.Task<Extensions.CommonTypes.FileType.CommonUpdatePack> GetUpdateV3Async(System.Version client_version)
        {
            return Channel.GetUpdateV3Async(client_version);
        }
    }
}

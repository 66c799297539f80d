/*
 * Exposes the latest network quality reading for binding. It starts from a placeholder and
 * replaces it each time the core network quality logic reports a check. The setter is private and
 * raises PropertyChanged only when the new value differs by ==.
 */
using Prism.Mvvm;
using CoreLogicC;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;

namespace ClientUserControls.ViewModels.TopRightPanel
{
    public class NetworkQualityViewModel : BindableBase
    {
        #region Public properties

        public NetworkQuality NetworkQuality
        {
            get => network_quality;
            private set
            {
                if (network_quality == value)
                    return;

                network_quality = value;

                RaisePropertyChanged();
            }
        }

        #endregion

        //=====================================================================

        private NetworkQuality network_quality;
        //=====================================================================

        public NetworkQualityViewModel()
        {
            // The -1 placeholder with a calculating message stays until the first check arrives.
            NetworkQuality = new NetworkQuality(-1, "Идет расчет качества соединения...");

            // Subscribes to the logic held by CoreLogicFactory.Instance, so that event source
            // keeps a reference to this view model.
            CoreLogicFactory.Instance.NetworkQualityLogic.OnNetworkQualityCheck += OnNetworkQualityCheck;
        }

        //=====================================================================

        private void OnNetworkQualityCheck(object sender, CommonEventArgs<NetworkQuality> e)
        {
            var previous_network_quality = NetworkQuality;

            // Each report replaces the whole value.
            NetworkQuality = e.UserObject;
        }
    }
}

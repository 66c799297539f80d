namespace Extensions.GlobalVariables
{
    /// <summary>
    /// Адреса локальной службы (016_GarleRos) и сервера обновлений, который она спрашивает.
    /// The service hosts on the two pipe addresses; the client's ServicesProxy and UpdateProxy are handed the same ones.
    /// </summary>
    public static class ServiceAddresses
    {
        public const string PipeServer = "net.pipe://localhost/GarleRos/PipeServer";
        public const string UpdatePipeServer = "net.pipe://localhost/GarleRos/UpdatePipeServer";
        public const string UpdateHost = Site.SdppTcp + "/UpdateHost";
    }
}

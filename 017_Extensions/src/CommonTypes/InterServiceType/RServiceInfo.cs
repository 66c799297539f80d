/*
 * Record describing a running service process; its address is mutable, starts as IPAddress.None,
 * and takes part in record equality along with the positional values.
 */
using Extensions.Enums.BackEnd;
using System;
using System.Net;

namespace Extensions.CommonTypes.InterServiceType
{
    [Serializable]
    public record RServiceInfo(int Pid, string ProcessName, ServerComponent ServerComponent)
    {
        private IPAddress ip_address = IPAddress.None;

        public IPAddress IpAddress { get => ip_address; set => ip_address = value; }
    }
}

using System;
using System.ServiceModel;
using System.ServiceProcess;
using Extensions;
using Extensions.GlobalVariables;
using GarleRos.BLL;
using GarleRos.UpdatePipeServer;

namespace GarleRos
{
    /// <summary>
    /// Start of the local pipe service: with --start_service it runs as the Windows service, otherwise in the console until Enter.
    /// </summary>
    internal sealed class Program : ServiceBase
    {
        private PipeServer.PipeServer pipe_server;
        private ServiceHost update_pipe_host;

        private static void Main()
        {
            if (GeneralClass.GetCommandString().ContainsKey(CommandLineArguments.StartService))
            {
                Run(new Program { ServiceName = nameof(GarleRos) });
                return;
            }

            new Program().StartHosts();
            Console.WriteLine($"{ServiceAddresses.PipeServer} {ServiceAddresses.UpdatePipeServer}");
            Console.ReadLine();
        }

        protected override void OnStart(string[] args)
        {
            StartHosts();
            // The client is relaunched in the user's session only from the service.
            new RestartObvaLixBll(TimeSpan.FromMinutes(1)).StartAsync().ForgetSafely();
        }

        private void StartHosts()
        {
            pipe_server = new PipeServer.PipeServer();
            update_pipe_host = new ServiceHost(new UpdatePipeHost());
            update_pipe_host.AddServiceEndpoint(typeof(IUpdatePipeServer), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) { MaxReceivedMessageSize = 65536000 }, ServiceAddresses.UpdatePipeServer);
            update_pipe_host.Open();
        }
    }
}

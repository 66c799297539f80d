using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Extensions.Exceptions.Net;
using GarleRo.MainService;
using GarleRo.NetProxy.Main;
using Xunit;

namespace Client.Tests.GarleRo
{
    public class MainProxyTests
    {
        private sealed class TestMainProxy : MainProxy
        {
            public TestMainProxy(Action<object> do_on_relogin)
                : base(new List<string> { "net.tcp://localhost/MainHost" }, "Главный сервер", Guid.NewGuid(), do_on_relogin) { }

            /// <summary>
            /// Exposes the protected wrapper so that a test can pass its own accessor.
            /// </summary>
            public Task UseAsync(Func<MainHostClient, Task> accessor) => UseServiceReferenceAsync(c => accessor(c), CancellationToken.None);

            public MainHostClient CreateClient()
            {
                // Mono has no reliable session, so the test hands Create a plain binding in place of CreateBinding().
                Create(out MainHostClient client, new EndpointAddress("net.tcp://localhost/MainHost"), new NetTcpBinding(SecurityMode.Transport));
                return client;
            }
        }

        [Fact]
        public async Task RejectedTokenAsksForRelogin()
        {
            object relogin_from = null;
            TestMainProxy proxy = new TestMainProxy(sender => relogin_from = sender);

            // The proxy reports itself to do_on_relogin, and awaiting does not throw, so this
            // fault is not passed on.
            await proxy.UseAsync(_ => throw new FaultException<TokenNotValidException>(new TokenNotValidException()));

            Assert.Same(proxy, relogin_from);
        }

        [Fact]
        public void ClientCarriesShippedCertificateOpenedByCodePassword()
        {
            // The server identity is read from server.cer beside the program; the test makes one from the shipped certificate.
            byte[] client_pfx = global::GarleRo.Properties.Resources.client;
            // Export(Cert) keeps only the public part, which is all a .cer file holds.
            File.WriteAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server.cer"),
                new X509Certificate2(client_pfx, "<client-certificate-password>").Export(X509ContentType.Cert));

            MainHostClient client = new TestMainProxy(null).CreateClient();

            // The client certificate must carry its private key to authenticate the client.
            Assert.True(client.ClientCredentials.ClientCertificate.Certificate.HasPrivateKey);
            // The endpoint identity is certificate based, taken from server.cer.
            Assert.IsType<X509CertificateEndpointIdentity>(client.Endpoint.Address.Identity);
        }
    }
}

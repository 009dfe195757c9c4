/*
 * Checks how ReportServiceFactory picks a proxy. A local HTTP listener on a free port serves a
 * folder page carrying a given version, and each test asks the factory for a service at that port.
 * The test then checks the proxy type and URL returned, or the WebException thrown.
 */
using System.Net;
using System.Net.Sockets;
using System.Web.Services.Protocols;
using Microsoft.DDSolutions.SqlReportServer;
using Microsoft.DDSolutions.Stubs.ReportServer;
using Xunit;

namespace Microsoft.DDSolutions.Tests
{
    public class ReportServiceFactoryTests
    {
        /// <summary>
        /// Versions 10 and 11 expect the 2008 proxy on ReportService2005.asmx. Version 9 and text
        /// that is not a version at all expect the older proxy on ReportService.asmx.
        /// </summary>
        [Theory]
        [InlineData("10.50.1600.1", typeof(ReportingService2008Proxy), "ReportService2005.asmx")]
        [InlineData("11.0.2100.60", typeof(ReportingService2008Proxy), "ReportService2005.asmx")]
        [InlineData("9.00.1399.00", typeof(ReportingServiceProxy), "ReportService.asmx")]
        [InlineData("unknown", typeof(ReportingServiceProxy), "ReportService.asmx")]
        public void CreateReportService_PicksTheProxyForTheServersVersion(string version, System.Type proxyType, string endpoint)
        {
            int port = FreePort();
            HttpListener server = Program.Start(port, version);
            try
            {
                // The URL always names ReportService.asmx. The expected Url shows the factory
                // replacing that last segment with the endpoint of the chosen proxy.
                object reportService = ReportServiceFactory.CreateReportService("http://localhost:" + port + "/ReportServer/ReportService.asmx");

                Assert.IsType(proxyType, reportService);
                Assert.Equal("http://localhost:" + port + "/ReportServer/" + endpoint, ((SoapHttpClientProtocol)reportService).Url);
            }
            finally
            {
                // Closing in finally makes the listener's serving thread stop even when an
                // assertion fails.
                server.Close();
            }
        }

        [Fact]
        public void CreateReportService_UnreachableServer_ThrowsWebException()
        {
            // Nothing listens on the freshly freed port, so the factory's request fails and its
            // WebException is expected to reach the caller.
            Assert.Throws<WebException>(() => ReportServiceFactory.CreateReportService("http://localhost:" + FreePort() + "/ReportServer/ReportService.asmx"));
        }

        [Fact]
        public void CreateReportService_HttpsUrl_ProbesOverHttps()
        {
            int port = FreePort();
            HttpListener server = Program.Start(port, "10.50.1600.1");
            try
            {
                // The stand-in speaks plain http only, so a probe that keeps https cannot read it.
                Assert.Throws<WebException>(() => ReportServiceFactory.CreateReportService("https://localhost:" + port + "/ReportServer/ReportService.asmx"));
            }
            finally
            {
                server.Close();
            }
        }

        /// <summary>
        /// Binding to port 0 lets the system pick an unused port. The listener stops before
        /// returning, so the port is free, though another process could claim it before the test
        /// uses it.
        /// </summary>
        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}

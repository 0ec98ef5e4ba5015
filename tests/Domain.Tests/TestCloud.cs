using Domain.Configuration;
using System;
using System.Net;
using System.Net.Sockets;

namespace Domain.Tests
{
    /// <summary>
    /// Starts the cloud stand-in from stubs/ once, on a free port, serving the test's folder, and points AppConfig.Cloud at it.
    /// </summary>
    internal static class TestCloud
    {
        private static string baseUrl;

        public static string Start()
        {
            if (baseUrl == null)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                CloudServer.Program.Start(port, AppDomain.CurrentDomain.BaseDirectory);
                baseUrl = "http://127.0.0.1:" + port + "/";
            }

            AppConfig.Cloud.ConnectionCheckURL = baseUrl + "check";
            AppConfig.Cloud.LicenceManagerURL = baseUrl + "license";
            return baseUrl;
        }
    }
}

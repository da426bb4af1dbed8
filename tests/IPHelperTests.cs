/*
 * Checks that GetPreferredLocalIp follows the IPHELPER_PROBE_HOST environment variable. Given this
 * machine's own IPv4 address it is expected to return that address, and given the IPv6 loopback it
 * is expected to return 127.0.0.1.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Com.Rennoren.NetUtils;
using Xunit;

namespace Com.Rennoren.Tests
{
    public class IPHelperTests
    {
        [Fact]
        public void ProbesTheConfiguredHostAndFallsBackToLoopback()
        {
            string ownAddress = NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(nic => nic.GetIPProperties().UnicastAddresses)
                .Select(unicast => unicast.Address)
                .Where(address => address.AddressFamily == AddressFamily.InterNetwork)
                .Select(address => address.ToString())
                .DefaultIfEmpty("127.0.0.1")
                .First();
            string saved = Environment.GetEnvironmentVariable("IPHELPER_PROBE_HOST");
            try
            {
                Environment.SetEnvironmentVariable("IPHELPER_PROBE_HOST", ownAddress);
                Assert.Equal(ownAddress, IPHelper.GetPreferredLocalIp());
                Environment.SetEnvironmentVariable("IPHELPER_PROBE_HOST", "::1");
                Assert.Equal("127.0.0.1", IPHelper.GetPreferredLocalIp());
            }
            finally
            {
                // Putting back the saved value, including null, which removes the variable, leaves
                // the environment as it was before the test.
                Environment.SetEnvironmentVariable("IPHELPER_PROBE_HOST", saved);
            }
        }
    }
}

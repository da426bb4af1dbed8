using System;
using System.Net.Sockets;

namespace Com.Rennoren.NetUtils
{
    /// <summary>
    /// A helper class used to get the PC's IP address
    /// </summary>
    public class IPHelper
    {
        /// <summary>
        /// Used to get the PC's IP4 address.
        /// </summary>
        /// <returns></returns>
        public static string GetPreferredLocalIp()
        {
            string preferLocalIp = string.Empty;
            try
            {
                using (Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP))
                {
                    // Connecting a UDP socket sends no packet; it only makes the OS pick the
                    // outbound interface, so LocalEndPoint then holds that interface's IPv4
                    // address.
                    sock.Connect(Environment.GetEnvironmentVariable("IPHELPER_PROBE_HOST") ?? "8.8.8.8", 65530);
                    System.Net.IPEndPoint localIp = sock.LocalEndPoint as System.Net.IPEndPoint;
                    preferLocalIp = localIp.Address.ToString();
                }
            }
            catch (Exception)
            {
                // Any failure, such as having no network or no route, falls back to the loopback
                // address, so the caller always gets a string.
                preferLocalIp = "127.0.0.1";
            }

            return preferLocalIp;
        }
    }
}

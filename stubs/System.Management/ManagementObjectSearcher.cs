// Stand-in for WMI (System.Management), which is a Windows service: off Windows the program
// builds against this file instead. It holds only the members that src/ calls, and answers the
// one query that src/ makes, Win32_NetworkAdapterConfiguration of the IP-enabled adapters, from
// this machine's real adapters through System.Net.NetworkInformation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            if (query.IndexOf("Win32_NetworkAdapterConfiguration", StringComparison.OrdinalIgnoreCase) < 0)
            {
                throw new NotSupportedException("The WMI stand-in answers Win32_NetworkAdapterConfiguration only: " + query);
            }
            List<ManagementObject> adapters = new List<ManagementObject>();
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                IPInterfaceProperties properties = ni.GetIPProperties();
                UnicastIPAddressInformation[] addresses = properties.UnicastAddresses.ToArray();
                // IPEnabled: an adapter, not the loopback, that is up and holds an address.
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback || ni.OperationalStatus != OperationalStatus.Up || addresses.Length == 0)
                {
                    continue;
                }
                string[] gateways = properties.GatewayAddresses.Select(g => g.Address.ToString()).ToArray();
                byte[] mac = ni.GetPhysicalAddress().GetAddressBytes();
                ManagementObject adapter = new ManagementObject();
                adapter.properties["Description"] = ni.Description;
                adapter.properties["IPAddress"] = addresses.Select(a => a.Address.ToString()).ToArray();
                // WMI gives a dotted mask for IPv4 and a prefix length for IPv6.
                adapter.properties["IPSubnet"] = addresses.Select(a => a.Address.AddressFamily == AddressFamily.InterNetwork ? a.IPv4Mask.ToString() : PrefixLength(a.Address)).ToArray();
                adapter.properties["DefaultIPGateway"] = gateways.Length > 0 ? gateways : null;
                adapter.properties["MACAddress"] = mac.Length > 0 ? string.Join(":", mac.Select(b => b.ToString("X2"))) : null;
                adapters.Add(adapter);
            }
            return new ManagementObjectCollection(adapters);
        }

        /// <summary>
        /// Mono gives no IPv6 prefix length, so it is read from Linux's /proc/net/if_inet6: the
        /// address in hex, then the interface index and the prefix length in hex.
        /// </summary>
        private static string PrefixLength(IPAddress address)
        {
            string hex = string.Concat(address.GetAddressBytes().Select(b => b.ToString("x2")));
            string[] line = File.ReadAllLines("/proc/net/if_inet6").Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).FirstOrDefault(f => f[0] == hex);
            return line != null ? Convert.ToInt32(line[2], 16).ToString() : "";
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }
    }
}

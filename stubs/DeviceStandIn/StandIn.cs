// Stand-in for the network devices that the program finds and configures: a small console
// program, not a device. It speaks the UDP protocol on port 4050 that src/Treatment.cs defines,
// for the devices listed in a data file (devices.txt beside this file), and keeps what Alter
// sends them while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
    public class Device
    {
        public string Name, Location, Model;
        public byte[] Address, Mask, Gateway, Mac, Mip;

        /// <summary>
        /// Reads one line of the data file: name|location|model|address|mask|gateway|hardware
        /// address|further address, the hardware address as six hex bytes split by colons.
        /// </summary>
        public static Device Parse(string line)
        {
            string[] f = line.Split('|');
            return new Device
            {
                Name = f[0], Location = f[1], Model = f[2],
                Address = IPAddress.Parse(f[3]).GetAddressBytes(),
                Mask = IPAddress.Parse(f[4]).GetAddressBytes(),
                Gateway = IPAddress.Parse(f[5]).GetAddressBytes(),
                Mac = f[6].Split(':').Select(b => Convert.ToByte(b, 16)).ToArray(),
                Mip = IPAddress.Parse(f[7]).GetAddressBytes()
            };
        }
    }

    public class StandIn : IDisposable
    {
        private const int Port = 4050;
        private readonly List<Device> devices;
        private readonly List<Socket> sockets = new List<Socket>();

        public StandIn(IEnumerable<Device> devices)
        {
            this.devices = devices.ToList();
        }

        /// <summary>
        /// Listens on all addresses, where broadcasts arrive, and on each device's own address, so
        /// that a query sent to that address is known to be meant for that device alone.
        /// </summary>
        public void Start()
        {
            Listen(IPAddress.Any);
            foreach (IPAddress address in devices.Select(d => new IPAddress(d.Address)).Distinct())
            {
                Listen(address);
            }
        }

        private void Listen(IPAddress local)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.EnableBroadcast = true;
            socket.Bind(new IPEndPoint(local, Port));
            sockets.Add(socket);
            new Thread(() => Serve(socket, local)) { IsBackground = true }.Start();
        }

        private void Serve(Socket socket, IPAddress local)
        {
            byte[] buffer = new byte[1500];
            try
            {
                while (true)
                {
                    EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                    int length = socket.ReceiveFrom(buffer, ref sender);
                    foreach (byte[] reply in Answer(buffer, length, local))
                    {
                        socket.SendTo(reply, sender);
                    }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// Command 0x00 (a query) gets one reply a device, from every device for a broadcast and
        /// from the device that holds local for a query sent to its address. Command 0x02 gives the
        /// device with the hardware address at 20-25 the address, mask and gateway at 26-37, and it
        /// answers 0x03; the others stay silent.
        /// </summary>
        private List<byte[]> Answer(byte[] query, int length, IPAddress local)
        {
            List<byte[]> replies = new List<byte[]>();
            lock (devices)
            {
                if (length >= 20 && query[16] == 0x00)
                {
                    foreach (Device d in devices.Where(d => local.Equals(IPAddress.Any) || local.Equals(new IPAddress(d.Address))))
                    {
                        byte[] reply = Reply(query, 106, 0x01);
                        Put(reply, 20, Encoding.ASCII.GetBytes(d.Name), 16);
                        Put(reply, 36, Encoding.ASCII.GetBytes(d.Location), 16);
                        Put(reply, 52, Encoding.ASCII.GetBytes(d.Model), 32);
                        Put(reply, 84, d.Address, 4);
                        Put(reply, 88, d.Mask, 4);
                        Put(reply, 92, d.Gateway, 4);
                        Put(reply, 96, d.Mac, 6);
                        Put(reply, 102, d.Mip, 4);
                        replies.Add(reply);
                    }
                }
                else if (length >= 38 && query[16] == 0x02)
                {
                    foreach (Device d in devices.Where(d => d.Mac.SequenceEqual(query.Skip(20).Take(6))))
                    {
                        d.Address = query.Skip(26).Take(4).ToArray();
                        d.Mask = query.Skip(30).Take(4).ToArray();
                        d.Gateway = query.Skip(34).Take(4).ToArray();
                        replies.Add(Reply(query, 20, 0x03));
                    }
                }
            }
            return replies;
        }

        /// <summary>
        /// A reply of length bytes that repeats the query's tag in bytes 0-15 and carries command
        /// at byte 16.
        /// </summary>
        private static byte[] Reply(byte[] query, int length, byte command)
        {
            byte[] reply = new byte[length];
            Array.Copy(query, reply, 16);
            reply[16] = command;
            return reply;
        }

        private static void Put(byte[] reply, int offset, byte[] value, int size)
        {
            Array.Copy(value, 0, reply, offset, Math.Min(value.Length, size));
        }

        public void Dispose()
        {
            foreach (Socket socket in sockets)
            {
                socket.Close();
            }
        }

        /// <summary>
        /// Serves the devices of the data file named by the first argument until it is stopped.
        /// </summary>
        public static void Main(string[] args)
        {
            List<Device> devices = File.ReadAllLines(args[0]).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).Select(Device.Parse).ToList();
            new StandIn(devices).Start();
            Console.WriteLine("Device stand-in: " + devices.Count + " devices on UDP port " + Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

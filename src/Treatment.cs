/*
 * Finds devices on the network over UDP and changes their addressing. TakeIPWithBroadcast sends a
 * 20-byte query and waits. It then reads the queued replies and decodes fixed-offset fields into
 * Terminal objects. Replies from a MAC already seen in the same call are dropped, and the instance
 * event is raised for each new device. SetTerminalInfo expects the space-separated MAC format that
 * discovery builds, and broadcasts a 38-byte packet with that MAC and the Terminal's address
 * settings. GetLocalIP and GetFirstIP list the host's addresses, which can serve as the localIp
 * arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Management;

namespace IpSearch
{
    public class Treatment
    {
        /// <summary>
        /// Destination UDP port for both the query and the settings packet.
        /// </summary>
        private static int iPort = 4050;
        /// <summary>
        /// Replaced at the start of each discovery call. It holds the devices found so far in that
        /// call and is searched by MAC to skip repeat replies.
        /// </summary>
        private List<Terminal> listTerminal = null;

        /// <summary>
        /// Byte offsets of the fields in a reply. The name and location fields are 16 bytes, the
        /// model 32, the MAC 6 and each address 4. The last field (mip) ends at byte 105, so a full
        /// reply is at least 106 bytes.
        /// </summary>
        private enum ReceiveDataOffset
        {
            dev_name = 20,
            dev_location = 36,
            dev_model = 52,
            ip_addr = 84,
            subnet_mask = 88,
            gateway = 92,
            mac_addr = 96,
            mip = 102
        }

        /// <summary>
        /// Holds the decoded strings of one device. Addresses are dotted decimal and the MAC is six
        /// uppercase hex pairs separated by spaces, such as "0A 1B 2C 3D 4E 5F". Name, location and
        /// model are null when their field held only zero bytes.
        /// </summary>
        public class Terminal
        {
            private String device_name;
            public String DeviceName
            {
                get { return device_name; }
                set { device_name = value; }
            }

            private String device_location;
            public String DeviceLocation
            {
                get { return device_location; }
                set { device_location = value; }
            }

            private String device_model;
            public String DeviceModel
            {
                get { return device_model; }
                set { device_model = value; }
            }

            private String ip_address;
            public String IPAddress
            {
                get { return ip_address; }
                set { ip_address = value; }
            }

            private String subnet_mask;
            public String SubnetMask
            {
                get { return subnet_mask; }
                set { subnet_mask = value; }
            }

            private String gateway;
            public String Gateway
            {
                get { return gateway; }
                set { gateway = value; }
            }

            private String mac;
            public String MAC
            {
                get { return mac; }
                set { mac =value  ; }
            }

            private String mip;
            public String MIP
            {
                get { return mip; }
                set { mip = value; }
            }
        }


        public delegate void EventHandler(Terminal obj);

        /// <summary>
        /// Raised synchronously on the thread running TakeIPWithBroadcast, once for each new
        /// device.
        /// </summary>
        public event EventHandler eventHandler;

        public static event EventHandler eventHandler2;

        /// <summary>
        /// Sends a discovery query and raises eventHandler once per distinct device that replied.
        /// A null or empty cIP means the limited broadcast address. Any socket or parse failure is
        /// swallowed, so the caller only sees the devices reported before the failure.
        /// </summary>
        public void TakeIPWithBroadcast(string cIP,int nTime,string localIp)
        {
            UdpClient _ucReceive = new UdpClient();

            IPAddress _broadcast = string.IsNullOrEmpty(cIP) ? IPAddress.Broadcast : IPAddress.Parse(cIP);

            IPEndPoint _ipepoint = new IPEndPoint(_broadcast, iPort);
            IPEndPoint _localpoint = null;

            byte[] _sp = new byte[20];
            // Each character becomes one byte, so the 18-character text fills indexes 0 to 17. The
            // header bytes 16 to 19 must be written after it, or the text would overwrite 16 and
            // 17.
            ChangeStringToBytes("ZALVILIN TECH INC.", _sp);
            //顺序此位置不可改变          
            _sp[16] = 0x00; _sp[17] = 0x00; _sp[18] = 0x00; _sp[19] = 0x00;
            try
            {

                // A null or unparsable localIp leaves the socket unbound here, so the system
                // chooses the local address when sending.
                try
                {
                    _localpoint = new IPEndPoint(IPAddress.Parse(localIp), 0);
                }
                catch (Exception)
                {
                    _localpoint = null;
                }

                if (_localpoint != null)
                {
                    _ucReceive.Client.Bind(_localpoint);
                }
                _ucReceive.EnableBroadcast = true;
                _ucReceive.Client.ReceiveBufferSize = 256000;
                _ucReceive.Client.SendTimeout = 3000;
                // nTime is in milliseconds.
                _ucReceive.Client.ReceiveTimeout = nTime;
                _ucReceive.Send(_sp, _sp.Length,_ipepoint);
                listTerminal = new List<Terminal>();
                Terminal _terminal = null;
                // After this fixed wait, the loop reads only datagrams already queued (Available >
                // 0). A reply arriving after the queue runs empty is not read.
                System.Threading.Thread.Sleep(800);
                while (_ucReceive.Available > 0)
                {
                    // Receive replaces _ipepoint with the sender of each datagram.
                    Byte[] receiveBytes = _ucReceive.Receive(ref _ipepoint);
                    // A reply too short to hold every field is skipped, so the devices that
                    // answer after it are still listed.
                    if (receiveBytes.Length < (int)ReceiveDataOffset.mip + 4)
                    {
                        continue;
                    }
                    int i = 0;
                    String ipaddress = "";
                    String subnetmask = "";
                    String gateway = "";
                    string mac = "";
                    string mip = "";

                    // The MAC is decoded first so repeats can be skipped before the other fields.
                    // For example, 0x0a 0x1b 0x2c 0x3d 0x4e 0x5f becomes "0a 1b 2c 3d 4e 5f ",
                    // then the trailing space is trimmed and the text upper-cased at the last
                    // byte.
                    i = (int)ReceiveDataOffset.mac_addr;
                    while (i <= ((int)ReceiveDataOffset.mac_addr + 5))
                    {
                        mac += (Convert.ToString(receiveBytes[i],16)).PadLeft(2,'0') + " ";
                        if (i == ((int)ReceiveDataOffset.mac_addr + 5))
                            mac = mac.Trim().ToUpper();
                        i++;
                    }
                    bool isRepeat = false;
                    for (int j = 0; j < listTerminal.Count;j++ )
                    {
                        if (listTerminal[j].MAC == mac)
                        {
                            isRepeat = true;
                            break; 
                        }
                    }
                    if (isRepeat)
                    {
                        continue;
                    }
                    
                    i = (int)ReceiveDataOffset.ip_addr;
                    while (i <= ((int)ReceiveDataOffset.ip_addr + 3))
                    {
                        ipaddress += receiveBytes[i].ToString().Trim() + ".";
                        if (i == ((int)ReceiveDataOffset.ip_addr + 3)) 
                        { 
                            ipaddress = ipaddress.TrimEnd('.'); 
                        }
                        i++;
                    }
                    // Name, location and model are copied into buffers of their field sizes, then
                    // turned into text by GetBytesResult.
                    byte[] _devicename = new byte[16];
                    i = (int)ReceiveDataOffset.dev_name;
                    while (i <= ((int)ReceiveDataOffset.dev_name + 15))
                    {
                        _devicename[i - (int)ReceiveDataOffset.dev_name] = receiveBytes[i];
                        i++;
                    }

                    byte[] _devicelocation = new byte[16];
                    i = (int)ReceiveDataOffset.dev_location;
                    while (i <= ((int)ReceiveDataOffset.dev_location + 15))
                    {
                        _devicelocation[i - (int)ReceiveDataOffset.dev_location] = receiveBytes[i];
                        i++;
                    }

                    byte[] _devicemodel = new byte[32];
                    i = (int)ReceiveDataOffset.dev_model;
                    while (i <= ((int)ReceiveDataOffset.dev_model + 31))
                    {
                        _devicemodel[i - (int)ReceiveDataOffset.dev_model] = receiveBytes[i];
                        i++;
                    }

                    i = (int)ReceiveDataOffset.subnet_mask;
                    while (i <= ((int)ReceiveDataOffset.subnet_mask + 3))
                    {
                        subnetmask += receiveBytes[i].ToString().Trim() + ".";
                        if (i == ((int)ReceiveDataOffset.subnet_mask + 3))
                        {
                            subnetmask = subnetmask.TrimEnd('.');
                        }
                        i++;
                    }
                    i = (int)ReceiveDataOffset.gateway;
                    while (i <= ((int)ReceiveDataOffset.gateway + 3))
                    {
                        gateway += receiveBytes[i].ToString().Trim() + ".";
                        if (i == ((int)ReceiveDataOffset.gateway + 3))
                        {
                            gateway = gateway.TrimEnd('.');
                        }
                        i++;
                    }

                    i = (int)ReceiveDataOffset.mip;
                    while (i <= ((int)ReceiveDataOffset.mip + 3))
                    {
                        mip += receiveBytes[i].ToString().Trim() + ".";
                        if (i == ((int)ReceiveDataOffset.mip + 3))
                        {
                            mip = mip.Trim('.');
                        }
                        i++;
                    }
                    _terminal = new Terminal();
                    _terminal.DeviceLocation = GetBytesResult(_devicelocation);
                    _terminal.DeviceModel = GetBytesResult(_devicemodel);
                    _terminal.DeviceName = GetBytesResult(_devicename);
                    _terminal.Gateway = gateway;
                    _terminal.IPAddress = ipaddress;
                    _terminal.MAC = mac;
                    _terminal.MIP = mip;
                    _terminal.SubnetMask = subnetmask;
                    listTerminal.Add(_terminal);
                    // Handlers run inside the receive loop. A slow handler delays reading further
                    // replies, and an exception thrown by a handler reaches the outer catch, which
                    // ends discovery.
                    if (eventHandler != null)
                    {
                        eventHandler(_terminal);
                    }
                }
                _ucReceive.Close();
            }
            catch (Exception)
            {
                _ucReceive.Close();
            }
            
        }


        /// <summary>
        /// Returns true only when the last reply read has 0x03 at index 16. It returns false when
        /// no reply arrives, when that byte differs, or on any exception. Exceptions include
        /// Terminal fields that split into too few parts or don't parse as bytes, and a reply
        /// shorter than 17 bytes.
        /// </summary>
        public bool SetTerminalInfo(Terminal terminal, string cIP, int nTime,string localIp)
        {
            bool bSuccess=false;
            UdpClient _ucReceive = null;

            try
            {
                _ucReceive = new UdpClient();

                int _time = 0;

                IPEndPoint _ipepoint = new IPEndPoint(IPAddress.Broadcast, iPort);
                // Unlike discovery, an unparsable localIp throws here, and the method returns
                // false.
                IPEndPoint _localpoint = new IPEndPoint(IPAddress.Parse(localIp), 0);
                // Packet layout: header at 0 to 19, MAC at 20 to 25, IP at 26 to 29, mask at 30 to
                // 33 and gateway at 34 to 37. The same ordering rule as in discovery applies to
                // bytes 16 and 17.
                byte[] _sp = new byte[38];
                ChangeStringToBytes("ZALVILIN TECH INC.", _sp);
                //顺序此位置不可改变
                _sp[16] = 0x02; _sp[17] = 0x00; _sp[18] = 0x00; _sp[19] = 0x00;

                // The MAC must be six space-separated hex pairs. Fewer parts throw
                // IndexOutOfRangeException, and the method returns false.
                string[] mac = terminal.MAC.Split(' ');
                _sp[20] = ChangeHexToByte(mac[0]); _sp[21] = ChangeHexToByte(mac[1]);
                _sp[22] = ChangeHexToByte(mac[2]); _sp[23] = ChangeHexToByte(mac[3]);
                _sp[24] = ChangeHexToByte(mac[4]); _sp[25] = ChangeHexToByte(mac[5]);
                string[] strIP = terminal.IPAddress.Split('.');
                _sp[26] = Convert.ToByte(strIP[0]);
                _sp[27] = Convert.ToByte(strIP[1]);
                _sp[28] = Convert.ToByte(strIP[2]);
                _sp[29] = Convert.ToByte(strIP[3]);
                string[] ipMask = terminal.SubnetMask.Split('.');
                _sp[30] = Convert.ToByte(ipMask[0]);
                _sp[31] = Convert.ToByte(ipMask[1]);
                _sp[32] = Convert.ToByte(ipMask[2]);
                _sp[33] = Convert.ToByte(ipMask[3]);
                string[] gateway = terminal.Gateway.Split('.');
                _sp[34] = Convert.ToByte(gateway[0]);
                _sp[35] = Convert.ToByte(gateway[1]);
                _sp[36] = Convert.ToByte(gateway[2]);
                _sp[37] = Convert.ToByte(gateway[3]);

                try
                {
                    _ucReceive.EnableBroadcast = true;
                    _ucReceive.Client.ReceiveBufferSize = 128000;
                    _ucReceive.Client.SendTimeout = nTime;
                    _ucReceive.Client.Bind(_localpoint);//局域网
                    _ucReceive.Send(_sp, _sp.Length, _ipepoint);
                    // Waits about nTime milliseconds in 1 ms sleeps. Each Sleep(1) can last longer
                    // than 1 ms, so the total wait can exceed nTime.
                    while (_time<nTime)
                    {
                        System.Threading.Thread.Sleep(1);
                        _time++;
                    }
                    Byte[] receiveBytes=null;
                    // Drains every queued reply and keeps only the last, whichever host sent it.
                    while (_ucReceive.Available > 0)
                    {
                        receiveBytes = _ucReceive.Receive(ref _ipepoint);
                    }
                    if (receiveBytes != null)
                    {
                        if (receiveBytes[16] == 0x03)
                        { 
                            bSuccess=true;
                        }
                        else 
                        {
                            bSuccess=false;
                        }
                    }
                    _ucReceive.Close();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            catch (Exception)
            {
                // Closes the socket on any failure too, such as a bad address field or a bind error.
                if (_ucReceive != null)
                    _ucReceive.Close();
            }
            return bSuccess;
        }


        /// <summary>
        /// Writes one byte per character through Convert.ToByte, which throws for characters above
        /// 255. bts must be at least as long as str, and bytes past the text are left unchanged.
        /// </summary>
        private void ChangeStringToBytes(String str, Byte[] bts)
        {
            char[] c = str.ToCharArray();
            int i = 0;

            foreach (var cc in c)
            {
                bts[i] = Convert.ToByte(cc);
                i++;
            }
        }

        /// <summary>
        ///  用于转换获取的实际值
        /// </summary>
        /// <param name="bRet"></param>
        /// <returns></returns>
        private String GetBytesResult(byte[] bRet)
        {
            // Drops every zero byte wherever it occurs, not only trailing padding, so {0x41, 0x00,
            // 0x42} gives "AB". An all-zero buffer returns null. The rest is decoded with the
            // encoding that Encoding.Default names, then trimmed.
            ArrayList arr = new ArrayList();


            for (int i = 0; i < bRet.Length; i++)
            {
                if (bRet[i] == 0x00)
                { }
                else
                {
                    arr.Add(bRet[i]);
                }
            }

            if (arr.Count == 0)
                return null;

            byte[] bR = new byte[arr.Count];
            int iI = 0;
            foreach (byte b in arr)
            {
                bR[iI] = b;
                iI++;
            }

            Encoding ocd = Encoding.Default;
            var strRet = Encoding.GetEncoding(ocd.HeaderName).GetString(bR);

            return strRet.Trim();
        }

        /// <summary>
        /// 将字节转换成字符串
        /// </summary>
        /// <param name="byt"></param>
        /// <returns></returns>
        private static string ChangeBytesToStr(byte[] byt)
        {
            // Gives uppercase hex with no separators, for example {0x0A, 0xFF} becomes "0AFF".
            return BitConverter.ToString(byt).Replace("-", "");
        }

        /// <summary>
        /// 将16位转换成10进制byte
        /// </summary>
        /// <param name="byt"></param>
        /// <returns></returns>
        private static byte ChangeHexToByte(string byt)
        {
            // Parses one hex pair, so "1b" gives 27. Text that is not hex throws FormatException,
            // and a value above 255 is truncated by the cast.
            return (byte)Convert.ToInt32(byt, 16);
        }


        /// <summary>
        /// The anchored regex admits exactly four dot-separated parts of one to three digits, so
        /// the range checks below only have to keep each part under 256.
        /// </summary>
        public bool IsValidIP(string ip)
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(ip, @"^[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}$"))
            {
                string[] str = ip.Split('.');
                if (str.Length == 4 || str.Length == 6)
                {
                    if (int.Parse(str[0]) < 256 && int.Parse(str[1]) < 256 & int.Parse(str[2]) < 256 & int.Parse(str[3]) < 256)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns every address that DNS resolves for this host's name, which can include IPv6
        /// addresses.
        /// </summary>
        public static IPAddress[] GetLocalIP()
        {
            String hn = Dns.GetHostName();
            IPHostEntry ipEntry = Dns.GetHostEntry(hn);
            return ipEntry.AddressList;
        }

        /// <summary>
        /// Picks the first address that is not IPv6. If all of them are IPv6, it returns the first
        /// one, and for an empty list it returns 0.0.0.0.
        /// </summary>
        public static IPAddress GetFirstIP()
        {
            IPAddress[] listIP = GetLocalIP();
            foreach (var IP in listIP)
            {
                if (IP.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    continue;
                }
                else
                {
                    return IP;
                }
            }
            return listIP != null && listIP.Length > 0 ? listIP[0] : new IPAddress(0);
        }
    }
}

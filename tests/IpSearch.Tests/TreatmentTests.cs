/*
 * Runs Treatment against a StandIn that serves two devices at loopback addresses. xUnit builds a
 * new class instance for each test, so every test starts its own StandIn and closes it in Dispose.
 * Scan hooks a list onto eventHandler, scans, unhooks it and sorts the results by MAC so they
 * compare in a fixed order. Parallel runs are off for the whole assembly, so no two StandIn
 * instances bind port 4050 at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceStandIn;
using IpSearch;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IpSearch.Tests
{
    /// <summary>
    /// The scan and Alter on the loopback: every socket is bound to 127.0.0.1, and the device
    /// stand-in answers for devices at loopback addresses.
    /// </summary>
    public class TreatmentTests : IDisposable
    {
        private const string LocalIp = "127.0.0.1";
        /// <summary>
        /// Reader-B's MAC ends in 42 and Reader-A's in 64, so after sorting by MAC Reader-B comes
        /// first.
        /// </summary>
        private readonly StandIn standIn = new StandIn(new[]
        {
            Device.Parse("Reader-A|Gate 1|ZT-100 Door Terminal|127.0.0.100|255.0.0.0|127.0.0.254|02:5A:54:00:00:64|127.0.0.200"),
            Device.Parse("Reader-B|Gate 2|ZT-200|127.0.0.66|255.255.0.0|127.0.0.1|02:5A:54:00:00:42|127.0.0.201")
        });
        private readonly Treatment treatment = new Treatment();

        public TreatmentTests()
        {
            // Start binds the sockets before the test body runs. Dispose closes them, which ends
            // the serving threads.
            standIn.Start();
        }

        public void Dispose()
        {
            standIn.Dispose();
        }

        /// <summary>
        /// Scans as IpSearch.Send does, through treatment.eventHandler, and lists what it reports.
        /// </summary>
        private List<Treatment.Terminal> Scan(string cIP)
        {
            List<Treatment.Terminal> found = new List<Treatment.Terminal>();
            // The delegate is kept in a variable so that the same instance can be removed
            // afterwards. Later scans then no longer add to this list.
            Treatment.EventHandler bind = found.Add;
            treatment.eventHandler += bind;
            treatment.TakeIPWithBroadcast(cIP, 10000, LocalIp);
            treatment.eventHandler -= bind;
            return found.OrderBy(t => t.MAC).ToList();
        }

        [Fact]
        public void BroadcastScanReportsEachDeviceOnceWithEveryField()
        {
            List<Treatment.Terminal> found = Scan(null);

            // Exactly two reports, one for each device.
            Assert.Equal(2, found.Count);
            Treatment.Terminal b = found[0];
            // Checks every field of Reader-B. The MAC comes back as upper-case hex pairs separated
            // by spaces, not by the colons of the data line.
            Assert.Equal(new[] { "Reader-B", "Gate 2", "ZT-200", "127.0.0.66", "255.255.0.0", "127.0.0.1", "02 5A 54 00 00 42", "127.0.0.201" },
                new[] { b.DeviceName, b.DeviceLocation, b.DeviceModel, b.IPAddress, b.SubnetMask, b.Gateway, b.MAC, b.MIP });
            Assert.Equal("127.0.0.100", found[1].IPAddress);
            Assert.Equal("02 5A 54 00 00 64", found[1].MAC);
        }

        [Fact]
        public void EmptyAddressScansLikeBroadcast()
        {
            // An empty address must give the same two devices as null.
            Assert.Equal(new[] { "02 5A 54 00 00 42", "02 5A 54 00 00 64" }, Scan("").Select(t => t.MAC));
        }

        [Fact]
        public void ScanOfOneAddressReportsThatDeviceAlone()
        {
            List<Treatment.Terminal> found = Scan("127.0.0.66");

            Assert.Equal(new[] { "02 5A 54 00 00 42" }, found.Select(t => t.MAC));
        }

        [Fact]
        public void AlterChangesTheListedDeviceAndFailsForAnUnknownOne()
        {
            // Carries Reader-A's MAC with new settings. The second terminal's MAC belongs to no
            // device, so StandIn sends it no reply.
            Treatment.Terminal terminal = new Treatment.Terminal { IPAddress = "127.0.0.77", SubnetMask = "255.255.255.0", Gateway = "127.0.0.2", MAC = "02 5A 54 00 00 64" };
            Treatment.Terminal unknown = new Treatment.Terminal { IPAddress = "127.0.0.78", SubnetMask = "255.255.255.0", Gateway = "127.0.0.2", MAC = "02 5A 54 00 00 99" };

            Assert.True(treatment.SetTerminalInfo(terminal, "127.0.0.100", 200, LocalIp));
            // With no reply to that command, SetTerminalInfo must return false.
            Assert.False(treatment.SetTerminalInfo(unknown, "127.0.0.100", 200, LocalIp));

            // A new scan shows that StandIn stored the new address, mask and gateway for the
            // matching MAC.
            Treatment.Terminal changed = Scan(null).Single(t => t.MAC == terminal.MAC);
            Assert.Equal(new[] { "127.0.0.77", "255.255.255.0", "127.0.0.2" }, new[] { changed.IPAddress, changed.SubnetMask, changed.Gateway });
        }

        [Fact]
        public void IsValidIPAcceptsOnlyFourPartsUnder256()
        {
            Assert.True(treatment.IsValidIP("10.77.0.66"));
            // Rejects a part over 255, a trailing letter, a non-numeric part and six parts.
            Assert.False(treatment.IsValidIP("300.1.1.1"));
            Assert.False(treatment.IsValidIP("10.0.0.1x"));
            Assert.False(treatment.IsValidIP("a.1.1.1"));
            Assert.False(treatment.IsValidIP("1.2.3.4.5.6"));
        }
    }
}

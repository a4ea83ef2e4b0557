using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace IpSearch.Tests
{
    /// <summary>
    /// The window under Xvfb. Opening it scans at once, so these tests run only on the PC side
    /// of stubs/netns.sh, against the device stand-in and its devices.txt.
    /// </summary>
    public class FormTests
    {
        /// <summary>
        /// If no field has this name, GetField returns null and the call throws
        /// NullReferenceException. A wrong T throws InvalidCastException.
        /// </summary>
        private static T Field<T>(IpSearch form, string name)
        {
            return (T)typeof(IpSearch).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// Calls a protected method such as OnCellClick with one argument, which raises the
        /// matching grid event so the form's handlers run.
        /// </summary>
        private static void Raise(DataGridView dg, string method, EventArgs e)
        {
            typeof(DataGridView).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dg, new object[] { e });
        }

        /// <summary>
        /// Returns the "Ip Address" cell of each row in the grid's current order.
        /// </summary>
        private static string[] Addresses(DataGridView dg)
        {
            return dg.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Ip Address"].Value.ToString()).ToArray();
        }

        /// <summary>
        /// Shows the window and runs its messages until the first scan has ended.
        /// </summary>
        private static IpSearch OpenLoaded()
        {
            // Fails at once with a hint unless an interface named veth-pc exists.
            Assert.True(NetworkInterface.GetAllNetworkInterfaces().Any(n => n.Name == "veth-pc"), "run through stubs/netns.sh");
            IpSearch form = new IpSearch();
            form.Show();
            Stopwatch watch = Stopwatch.StartNew();
            // DoEvents runs the form's pending messages on this thread. The loop waits while the
            // thread field is still null, and stops once that thread has ended or 10000 ms have
            // passed. A hung scan therefore fails the asserts that follow instead of hanging the
            // test.
            do
            {
                Application.DoEvents();
                Thread.Sleep(20);
            } while ((Field<Thread>(form, "thread") == null || Field<Thread>(form, "thread").IsAlive) && watch.ElapsedMilliseconds < 10000);
            return form;
        }

        [Fact]
        public void ConstructingLoadsTheIconAndTheBusyPicture()
        {
            using (IpSearch form = new IpSearch())
            {
                Assert.NotNull(form.Icon);
                // Only construction is checked here. The form is disposed without being shown.
                Assert.NotNull(Field<PictureBox>(form, "pic").Image);
            }
        }

        [Fact]
        public void LoadedWindowScansThroughTheChosenAdapter()
        {
            using (IpSearch form = OpenLoaded())
            {
                Assert.Equal("10.77.0.1", Field<string>(form, "localIp"));
                Assert.Equal(new[] { "10.77.0.100", "10.77.0.66" }, Addresses(Field<DataGridView>(form, "dg")).OrderBy(a => a));
            }
        }

        [Fact]
        public void StopEndsTheRunningScan()
        {
            using (IpSearch form = OpenLoaded())
            {
                Button refresh = Field<Button>(form, "btn_Refresh");
                refresh.PerformClick();
                // The first click starts a new scan, and the button must read STOP while it runs.
                Assert.Equal("STOP", refresh.Text);

                refresh.PerformClick();
                Assert.Equal("Refresh", refresh.Text);
                // The second click, made during that scan, must restore the caption and leave the
                // thread ended by the time PerformClick returns.
                Assert.False(Field<Thread>(form, "thread").IsAlive);
            }
        }

        [Fact]
        public void PanelShowsThePcSideAdapter()
        {
            using (IpSearch form = OpenLoaded())
            {
                string panel = Field<RichTextBox>(form, "richTextBox1").Text;
                Assert.Contains("IP Address : 10.77.0.1", panel);
                Assert.Contains("Subnet Mask : 255.255.255.0", panel);
            }
        }

        [Fact]
        public void RowClickFillsTheBoxes()
        {
            using (IpSearch form = OpenLoaded())
            {
                DataGridView dg = Field<DataGridView>(form, "dg");
                // The row is looked up by address because row order follows the order in which
                // replies arrive. Column 0 is then clicked.
                int row = Array.IndexOf(Addresses(dg), "10.77.0.66");
                Raise(dg, "OnCellClick", new DataGridViewCellEventArgs(0, row));

                string[] boxes = { "txt_Ip1", "txt_Ip4", "txt_Mask3", "txt_Gate4", "txt_MAddress1" };
                // Expects the first and fourth parts of the address, the third of the mask, the
                // fourth of the gateway, and the hardware address as spaced hex.
                Assert.Equal(new[] { "10", "66", "255", "254", "02 5A 54 00 00 42" }, boxes.Select(b => Field<TextBox>(form, b).Text));
            }
        }

        [Fact]
        public void IpAddressHeaderSortsByLastNumberAscendingThenDescending()
        {
            using (IpSearch form = OpenLoaded())
            {
                DataGridView dg = Field<DataGridView>(form, "dg");
                // A row index of -1 marks a header cell, and the same arguments are raised twice.
                DataGridViewCellMouseEventArgs header = new DataGridViewCellMouseEventArgs(dg.Columns["Ip Address"].Index, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));

                Raise(dg, "OnColumnHeaderMouseClick", header);
                // The first click orders rows by last number, so 66 comes before 100, unlike the
                // string order above.
                Assert.Equal(new[] { "10.77.0.66", "10.77.0.100" }, Addresses(dg));

                Raise(dg, "OnColumnHeaderMouseClick", header);
                // The second click reverses that order.
                Assert.Equal(new[] { "10.77.0.100", "10.77.0.66" }, Addresses(dg));
            }
        }
    }
}

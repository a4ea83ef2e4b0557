/*
 * Shows a window that searches the network for devices through a Treatment object, lists each
 * device found in a grid, and lets the user send new IP settings to one of them. On load, the
 * window binds the adapter list, which sets localIp, and builds an empty table. It then prints
 * this PC's adapter details and starts a scan. A scan runs Send on a worker thread: Send clears
 * the grid through Invoke and subscribes Bind to treatment.eventHandler, so each Terminal reported
 * is marshalled back as a grid row. When the scan returns, Send unsubscribes Bind and puts the
 * buttons back to idle. Clicking a row copies its values into the edit boxes and into Ip. Alter
 * then sends the edited Terminal on its own thread, using Ip as the target and localIp as the
 * local address.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Data;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IpSearch.Properties;

namespace IpSearch
{
	/// <summary>
	/// Description of the application window.
	/// </summary>
	public class IpSearch : Form
	{
		/// <summary>
		/// Container handed to components.Dispose in Dispose.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// Address of the row last clicked in the grid; Alter sends it as the target device, apart
		/// from the edited address in the boxes.
		/// </summary>
		private string Ip = null;

		/// <summary>
		/// Address typed in txt_Ipd for a scan; null is passed through to TakeIPWithBroadcast when
		/// Broadcast is chosen or the default text is left.
		/// </summary>
		private string subNet = null;

		/// <summary>
		/// Worker running Send; its IsAlive decides whether Refresh starts a scan and whether Stop,
		/// Exit and closing abort one.
		/// </summary>
		private Thread thread = null;

		/// <summary>
		/// Worker for one Alter request, replaced on every click.
		/// </summary>
		private Thread updateThread = null;

		/// <summary>
		/// IPv4 address of the adapter picked in cb_Network, given to both scans and Alter; it
		/// stays null if no adapter was listed.
		/// </summary>
		private string localIp = null;


		Treatment treatment = new Treatment();
		/// <summary>
		/// Flipped on each Ip Address header click; the first click sorts "asc".
		/// </summary>
		string sortOrder = "desc";

        /// <summary>
        /// Delegate types for Control.Invoke, which needs a concrete delegate to run these methods
        /// on the UI thread.
        /// </summary>
        delegate void AddTerminal(Treatment.Terminal terminal);
        delegate void ClearDg();
        delegate void SetIdle();

        public IpSearch()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}


        /// <summary>
        /// Order matters: BindNet sets localIp and BindDg creates the table before the first scan,
        /// started as if Refresh were clicked.
        /// </summary>
        void IpSearch_Load(object sender, EventArgs e)
        {
            BindNet();
            BindDg();
            ReadPCInfo();
            btn_Refresh_Click(null, null);
        }



        #region Method

        /// <summary>
        /// Paints the 1-based row number into the row header, right-aligned, with the width cut by
        /// 4 px as a margin; row 0 shows "1".
        /// </summary>
        private void dg_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(e.RowBounds.Location.X, e.RowBounds.Location.Y, dg.RowHeadersWidth - 4, e.RowBounds.Height);
            TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), dg.RowHeadersDefaultCellStyle.Font, rectangle, dg.RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btn_Refresh_Click(object sender, EventArgs e)
        {
            try
            {
                btn_Refresh.Enabled = false;

                // One button both starts and stops: "Refresh" becomes "STOP", and "STOP" becomes
                // "Refresh", and the new text picks the branch below.
                btn_Refresh.Text = btn_Refresh.Text != "STOP" ? "STOP" : "Refresh";

                if (btn_Refresh.Text == "STOP")
                {
                    pic.Visible = true;
                    btn_Exit.Enabled = false;
                    btn_Update.Enabled = false;
                    if (radioButton2.Checked)
                    {
                        if (txt_Ipd.Text.Trim() != "192.168.0.0")
                        {
                            subNet = txt_Ipd.Text.Trim();
                        }
                        else
                        {
                            subNet = null;
                        }
                    }
                    bool isValid = true;

                    if (!string.IsNullOrEmpty(subNet))
                    {
                        isValid = treatment.IsValidIP(subNet);
                    }

                    if (!isValid)
                    {
                        MessageBox.Show("IP Address input Fail!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        pic.Visible = false;
                        // The text is "STOP" here, so this toggles it back to "Refresh".
                        btn_Refresh.Text = btn_Refresh.Text != "STOP" ? "STOP" : "Refresh";
                        btn_Exit.Enabled = true;
                        btn_Update.Enabled = true;
                        return;
                    }

                    // A scan still running is left alone rather than started twice.
                    if (thread == null || !thread.IsAlive)
                    {
                        thread = new Thread(Send);
                        thread.Start();
                    }
                }
                else
                {
                    // STOP ends the running scan, and detaches its Bind, which the aborted Send can
                    // no longer do.
                    if (thread != null && thread.IsAlive)
                    {
                        thread.Abort();
                        thread.Join();
                        treatment.eventHandler -= Bind;
                    }
                    pic.Visible = false;
                    btn_Update.Enabled = true;
                    btn_Exit.Enabled = true;
                }
            }
            catch (Exception)
            {
                // Any failure puts the controls back to their idle state.
                SetControlsIdle();
            }
            finally
            {
                // Runs after the early return and after errors too, so the button never stays
                // disabled.
                btn_Refresh.Enabled = true;
            }
        }

        private void dg_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            int rowIndex = e.RowIndex;
            // A negative index is the column header row, which has no data.
            if (rowIndex < 0)
            {
                return;
            }

            string ipAddress = dg.Rows[rowIndex].Cells["Ip Address"].Value.ToString();
            string[] strShard = ipAddress.Split('.');
            txt_Ip1.Text = strShard[0];
            txt_Ip2.Text = strShard[1];
            txt_Ip3.Text = strShard[2];
            txt_Ip4.Text = strShard[3];

            string subnetMask = dg.Rows[rowIndex].Cells["Subnet mask"].Value.ToString();
            string[] subShard = subnetMask.Split('.');
            txt_Mask1.Text = subShard[0];
            txt_Mask2.Text = subShard[1];
            txt_Mask3.Text = subShard[2];
            txt_Mask4.Text = subShard[3];

            string gateway = dg.Rows[rowIndex].Cells["Gateway"].Value.ToString();
            string[] gateShard = gateway.Split('.');
            txt_Gate1.Text = gateShard[0];
            txt_Gate2.Text = gateShard[1];
            txt_Gate3.Text = gateShard[2];
            txt_Gate4.Text = gateShard[3];


            txt_MAddress1.Text = dg.Rows[rowIndex].Cells["MAC Address"].Value.ToString();

            Ip = dg.Rows[rowIndex].Cells["Ip Address"].Value.ToString();

        }
        /// <summary>
        /// Clears subNet on every toggle, so going back to Broadcast does not reuse an old address.
        /// </summary>
        void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            txt_Ipd.Enabled = radioButton2.Checked;
            subNet = null;
        }

        void btn_Update_Click(object sender, EventArgs e)
        {
            // The boxes and the title are read here, on the UI thread that owns them.
            Treatment.Terminal terminal = new Treatment.Terminal
            {
                IPAddress = txt_Ip1.Text.Trim() + "." + txt_Ip2.Text.Trim() + "." + txt_Ip3.Text.Trim() + "." + txt_Ip4.Text.Trim(),
                SubnetMask = txt_Mask1.Text.Trim() + "." + txt_Mask2.Text.Trim() + "." + txt_Mask3.Text.Trim() + "." + txt_Mask4.Text.Trim(),
                Gateway = txt_Gate1.Text.Trim() + "." + txt_Gate2.Text.Trim() + "." + txt_Gate3.Text.Trim() + "." + txt_Gate4.Text.Trim(),
                MAC = txt_MAddress1.Text.Trim()
            };
            // Copied here because the worker thread below must not read the form's controls.
            string title = this.Text;
            updateThread = new Thread(delegate()
            {
                // The Terminal carries the new settings, and this.Ip is read when the thread runs
                // and names the device as it is now.
                bool success = treatment.SetTerminalInfo(terminal, this.Ip, 200,localIp);
                if (success)
                {
                    MessageBox.Show("Success ! Please Refresh Again After 5  Seconds !", title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show("Fail !", title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // Aborts this thread, not updateThread, which a later Alter may already have
                // replaced.
                Thread.CurrentThread.Abort();
            });
            if (updateThread != null && !updateThread.IsAlive)
            {
                updateThread.Start();
            }
        }

        void btn_Exit_Click(object sender, EventArgs e)
        {
            // Stops a running scan so its thread does not outlive the window; Close then raises
            // FormClosing, which checks again.
            if (thread != null && thread.IsAlive)
            {
                thread.Abort();
            }
            this.Close();
        }

        private void IpSearch_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (thread != null && thread.IsAlive)
            {
                thread.Abort();
            }
        }

        /// <summary>
        /// Shared idle state, reached from the Refresh error path and, through Invoke, from the end
        /// of Send.
        /// </summary>
        void SetControlsIdle()
        {
            btn_Refresh.Text = "Refresh";
            pic.Visible = false;
            btn_Update.Enabled = true;
            btn_Exit.Enabled = true;
        }

        /// <summary>
        /// Runs on the scan thread, so every grid or button change goes through Invoke.
        /// </summary>
        void Send()
        {
            this.Invoke(new ClearDg(BindDg));
            // Subscribed before the scan so each device reported reaches the grid. Removed
            // afterwards, because a second += would add every row twice on the next scan.
            treatment.eventHandler += Bind;
            // Returns only when the scan is over, which is why the unsubscribe and the idle reset
            // follow it.
            treatment.TakeIPWithBroadcast(subNet, 10000, localIp);
            treatment.eventHandler -= Bind;
            this.Invoke(new SetIdle(SetControlsIdle));
            thread.Abort();
        }

        /// <summary>
        /// Called on the scanning thread; Invoke blocks it until the row is added on the UI thread.
        /// </summary>
        void Bind(Treatment.Terminal terminal)
        {
            this.Invoke(new AddTerminal(AddRowToDg), terminal);
        }

        void AddRowToDg(Treatment.Terminal terminal)
        {
            // The grid is always bound to a DataTable, either from BindDg or from the sorted copy
            // made by the header click.
            DataRow dr = (dg.DataSource as DataTable).NewRow();
            dr["Device Name"] = terminal.DeviceName;
            dr["Location"] = terminal.DeviceLocation;
            dr["Model Name"] = terminal.DeviceModel;
            dr["Ip Address"] = terminal.IPAddress;
            dr["Subnet mask"] = terminal.SubnetMask;
            dr["Gateway"] = terminal.Gateway;
            dr["MAC Address"] = terminal.MAC;
            dr["IpLastNum"] = terminal.IPAddress.Split('.')[3];
            (dg.DataSource as DataTable).Rows.Add(dr);
        }

        void ReadPCInfo()
        {
            try
            {
                lbl_Message.Text = "PS:\r\nIP192.168.0.0 scan\r\n192.168.0.1~192.168.0.255\r\nIP 192.168.0.66 only scan\r\n192.168.0.66";
                StringBuilder sb = new StringBuilder();
                // Reads this PC's IP-enabled adapters through WMI and writes one text block per
                // assigned address.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration  WHERE IPEnabled = 'TRUE'");
                ManagementObjectCollection objCollection = searcher.Get();

                foreach (ManagementObject mo in objCollection)
                {
                    string[] ipAddressCollection = (string[])mo["IPAddress"];
                    if (ipAddressCollection != null && ipAddressCollection.Length > 0)
                    {
                        for (int i = 0; i < ipAddressCollection.Length; i++)
                        {
                            // IPSubnet runs parallel to IPAddress, so subnets[i] is the mask of
                            // address i; only the first default gateway is shown.
                            string[] subnets = (string[])mo["IPSubnet"];
                            string[] gateWays = (string[])mo["DefaultIPGateway"];
                            string des = mo["Description"].ToString();
                            sb.AppendLine(des);
                            sb.AppendLine("*************************************");
                            sb.AppendLine("Active Route : ");
                            sb.AppendLine("     IP Address : " + ipAddressCollection[i]);
                            sb.AppendLine("    Subnet Mask : " + subnets[i]);
                            if (gateWays != null)
                            {
                                sb.AppendLine("        Gateway : " + gateWays[0]);
                            }
                            else
                            {
                                sb.AppendLine("        Gateway : ");
                            }
                            sb.AppendLine("            MAC : " + mo["MACAddress"]);
                            sb.AppendLine("*************************************");
                        }
                    }
                }

                // On any failure the catch below leaves the box as it was.
                this.richTextBox1.Text = sb.ToString();
            }
            catch (Exception)
            {

            }
        }

        void BindDdl()
        {
            // Fills 200, 400 … 30000 ms, which is 150 entries, and selects the first.
            for (int i = 200; i <= 30000; i += 200)
            {
                ddl_Time.Items.Add(i + " ms");
            }
            ddl_Time.SelectedIndex = 0;
        }

        void BindDg()
        {
            // Columns are typed as strings, the DataColumn default, including IpLastNum.
            DataTable dt = new DataTable();
            dt.Columns.Add("Device Name");
            dt.Columns.Add("Location");
            dt.Columns.Add("Model Name");
            dt.Columns.Add("Ip Address");
            dt.Columns.Add("Subnet mask");
            dt.Columns.Add("Gateway");
            dt.Columns.Add("MAC Address");
            dt.Columns.Add("IpLastNum");

            // Binding creates the grid columns from the table's columns.
            dg.DataSource = dt;
            // Binding rebuilds the columns, so IpLastNum is hidden again after each one.
            dg.Columns["IpLastNum"].Visible = false;
            // With a target address set, the bar is stepped from 0 up to progressBar1.Maximum,
            // which is 512.
            if (!string.IsNullOrEmpty(subNet))
            {
                for (int i = 0; i <= progressBar1.Maximum; i++)
                {
                    progressBar1.Value = i;
                }
            }
        }

        #endregion




        private void dg_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                int current = dg.CurrentRow.Index;

                string ipAddress = null;
                if (dg.Rows.Count > 0)
                {
                    // When there is no current row, the exception is swallowed and nothing opens.
                    ipAddress = dg.Rows[dg.CurrentRow.Index].Cells["Ip Address"].Value.ToString();
                }
                string path = @"http://{0}/";
                path = string.Format(path, ipAddress);
                Process.Start(path);
            }
            catch (Exception)
            {

            }
        }

        private void dg_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            string headValue = dg.Columns[e.ColumnIndex].HeaderText;
            // Only the Ip Address header sorts; other headers do nothing.
            if (headValue != "Ip Address")
            {
                return;
            }
            sortOrder = sortOrder == "desc" ? "asc" : (sortOrder == "asc" ? "desc" : sortOrder);
            DataTable source = (DataTable)dg.DataSource;
            // Clone copies only the schema. The empty copy can still change IpLastNum to int, so
            // the rows added next are converted and sort by number: 9 comes before 66, while as
            // text "66" would come first.
            DataTable sourceClone = source.Clone();
            sourceClone.Columns["IpLastNum"].DataType = typeof(int);
            for (int i = 0; i < source.Rows.Count; i++)
            {
                sourceClone.Rows.Add(source.Rows[i].ItemArray);
            }

            // The sort uses only the last octet, so addresses in different subnets mix by that
            // octet alone.
            sourceClone.DefaultView.Sort = (headValue == "Ip Address" ? "IpLastNum" : headValue) + " " + sortOrder;
            // Rebinding rebuilds the columns, so IpLastNum is hidden again.
            dg.DataSource = sourceClone;
            dg.Columns["IpLastNum"].Visible = false;
        }

        void pic_VisibleChanged(object sender, EventArgs e)
        {
            // The progress bar follows the busy picture only in specific-address mode.
            if (radioButton2.Checked)
            {
                progressBar1.Visible = pic.Visible;
            }
        }

        void BindNet()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();

            NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in nis)
            {
                // Only adapters that are up are offered.
                if (ni.OperationalStatus == OperationalStatus.Up)
                {
                    string ips = null;
                    string key = ni.Name;

                    // Takes the adapter's first IPv4 address, the kind that scans and Alter bind
                    // to; an adapter without one is not listed.
                    foreach (UnicastIPAddressInformation address in ni.GetIPProperties().UnicastAddresses)
                    {
                        if (ips == null && address.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            ips = address.Address.ToString();
                        }
                    }

                    if (ips != null)
                    {
                        dic.Add(key, ips);
                    }
                }
            }

            // With no usable adapter the combo stays unbound and localIp stays null.
            if (dic.Count > 0)
            {
                BindingSource bs = new BindingSource();
                bs.DataSource = dic;

                // "value" and "key" bind to the KeyValuePair fields, so the list shows adapter
                // names and SelectedValue gives the matching address. They are set before the
                // data source, whose first selection already sets localIp.
                cb_Network.ValueMember = "value";
                cb_Network.DisplayMember = "key";
                cb_Network.DataSource = bs;

            }
        }
        void cb_Network_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedValue is the adapter's IPv4 string, from the "value" member.
                if (cb_Network.SelectedValue != null)
                    localIp = cb_Network.SelectedValue.ToString();
            }
            catch (Exception)
            {
                
            }
            
        }

        /// <summary>
        /// Disposes the designer components together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Forms Designer generated code

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IpSearch));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.groupBox1 = new GroupBox();
            this.progressBar1 = new ProgressBar();
            this.panel1 = new Panel();
            this.pic = new PictureBox();
            this.lbl_Message = new Label();
            this.ddl_Time = new ComboBox();
            this.btn_Exit = new Button();
            this.groupBox4 = new GroupBox();
            this.txt_Ipd = new TextBox();
            this.radioButton2 = new RadioButton();
            this.radioButton1 = new RadioButton();
            this.groupBox3 = new GroupBox();
            this.cb_Network = new ComboBox();
            this.label14 = new Label();
            this.btn_Update = new Button();
            this.txt_MAddress1 = new TextBox();
            this.label13 = new Label();
            this.label10 = new Label();
            this.label11 = new Label();
            this.txt_Gate4 = new TextBox();
            this.txt_Gate3 = new TextBox();
            this.txt_Gate2 = new TextBox();
            this.label12 = new Label();
            this.txt_Gate1 = new TextBox();
            this.label9 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.txt_Mask4 = new TextBox();
            this.txt_Mask3 = new TextBox();
            this.txt_Mask2 = new TextBox();
            this.label8 = new Label();
            this.txt_Mask1 = new TextBox();
            this.label5 = new Label();
            this.label4 = new Label();
            this.label3 = new Label();
            this.txt_Ip4 = new TextBox();
            this.txt_Ip3 = new TextBox();
            this.txt_Ip2 = new TextBox();
            this.label2 = new Label();
            this.txt_Ip1 = new TextBox();
            this.label1 = new Label();
            this.btn_Refresh = new Button();
            this.groupBox2 = new GroupBox();
            this.richTextBox1 = new RichTextBox();
            this.dg = new DataGridView();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.pic)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((ISupportInitialize)(this.dg)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.dg, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(778, 518);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.progressBar1);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Location = new Point(3, 280);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(772, 235);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = DockStyle.Bottom;
            this.progressBar1.Location = new Point(3, 214);
            this.progressBar1.Maximum = 512;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(766, 18);
            this.progressBar1.TabIndex = 1;
            this.progressBar1.Visible = false;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.pic);
            this.panel1.Controls.Add(this.lbl_Message);
            this.panel1.Controls.Add(this.ddl_Time);
            this.panel1.Controls.Add(this.btn_Exit);
            this.panel1.Controls.Add(this.groupBox4);
            this.panel1.Controls.Add(this.groupBox3);
            this.panel1.Controls.Add(this.btn_Refresh);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(3, 17);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(766, 215);
            this.panel1.TabIndex = 0;
            // 
            // pic
            // 
            this.pic.BackColor = Color.Transparent;
            this.pic.Image = global::IpSearch.Properties.Resources._9;
            this.pic.Location = new Point(675, -3);
            this.pic.Name = "pic";
            this.pic.Size = new Size(65, 54);
            this.pic.TabIndex = 24;
            this.pic.TabStop = false;
            this.pic.Visible = false;
            this.pic.VisibleChanged += new EventHandler(this.pic_VisibleChanged);
            // 
            // lbl_Message
            // 
            this.lbl_Message.AutoSize = true;
            this.lbl_Message.ForeColor = Color.Red;
            this.lbl_Message.Location = new Point(598, 115);
            this.lbl_Message.Name = "lbl_Message";
            this.lbl_Message.Size = new Size(47, 12);
            this.lbl_Message.TabIndex = 25;
            this.lbl_Message.Text = "message";
            // 
            // ddl_Time
            // 
            this.ddl_Time.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ddl_Time.FormattingEnabled = true;
            this.ddl_Time.Location = new Point(823, 22);
            this.ddl_Time.Name = "ddl_Time";
            this.ddl_Time.Size = new Size(67, 20);
            this.ddl_Time.TabIndex = 23;
            this.ddl_Time.Visible = false;
            // 
            // btn_Exit
            // 
            this.btn_Exit.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.btn_Exit.Location = new Point(596, 174);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(75, 23);
            this.btn_Exit.TabIndex = 22;
            this.btn_Exit.Text = "Exit";
            this.btn_Exit.UseVisualStyleBackColor = true;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txt_Ipd);
            this.groupBox4.Controls.Add(this.radioButton2);
            this.groupBox4.Controls.Add(this.radioButton1);
            this.groupBox4.Location = new Point(598, 30);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(152, 81);
            this.groupBox4.TabIndex = 21;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Search";
            // 
            // txt_Ipd
            // 
            this.txt_Ipd.Enabled = false;
            this.txt_Ipd.Location = new Point(8, 58);
            this.txt_Ipd.Name = "txt_Ipd";
            this.txt_Ipd.Size = new Size(100, 21);
            this.txt_Ipd.TabIndex = 2;
            this.txt_Ipd.Text = "192.168.0.0";
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new Point(8, 36);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new Size(137, 16);
            this.radioButton2.TabIndex = 1;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "Specific Ip Address";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new EventHandler(this.radioButton2_CheckedChanged);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = true;
            this.radioButton1.Location = new Point(7, 15);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new Size(77, 16);
            this.radioButton1.TabIndex = 0;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "Broadcast";
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.cb_Network);
            this.groupBox3.Controls.Add(this.label14);
            this.groupBox3.Controls.Add(this.btn_Update);
            this.groupBox3.Controls.Add(this.txt_MAddress1);
            this.groupBox3.Controls.Add(this.label13);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.label11);
            this.groupBox3.Controls.Add(this.txt_Gate4);
            this.groupBox3.Controls.Add(this.txt_Gate3);
            this.groupBox3.Controls.Add(this.txt_Gate2);
            this.groupBox3.Controls.Add(this.label12);
            this.groupBox3.Controls.Add(this.txt_Gate1);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.txt_Mask4);
            this.groupBox3.Controls.Add(this.txt_Mask3);
            this.groupBox3.Controls.Add(this.txt_Mask2);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.txt_Mask1);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.txt_Ip4);
            this.groupBox3.Controls.Add(this.txt_Ip3);
            this.groupBox3.Controls.Add(this.txt_Ip2);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.txt_Ip1);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Location = new Point(291, -8);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(304, 199);
            this.groupBox3.TabIndex = 20;
            this.groupBox3.TabStop = false;
            // 
            // cb_Network
            // 
            this.cb_Network.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cb_Network.FormattingEnabled = true;
            this.cb_Network.Location = new Point(15, 29);
            this.cb_Network.Name = "cb_Network";
            this.cb_Network.Size = new Size(277, 20);
            this.cb_Network.TabIndex = 34;
            this.cb_Network.SelectedIndexChanged += new EventHandler(this.cb_Network_SelectedIndexChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label14.Location = new Point(12, 12);
            this.label14.Name = "label14";
            this.label14.Size = new Size(159, 12);
            this.label14.TabIndex = 33;
            this.label14.Text = "Select Network Adapter";
            // 
            // btn_Update
            // 
            this.btn_Update.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.btn_Update.Location = new Point(195, 171);
            this.btn_Update.Name = "btn_Update";
            this.btn_Update.Size = new Size(75, 23);
            this.btn_Update.TabIndex = 32;
            this.btn_Update.Text = "Alter";
            this.btn_Update.UseVisualStyleBackColor = true;
            this.btn_Update.Click += new EventHandler(this.btn_Update_Click);
            // 
            // txt_MAddress1
            // 
            this.txt_MAddress1.BackColor = SystemColors.Control;
            this.txt_MAddress1.Enabled = false;
            this.txt_MAddress1.Location = new Point(99, 136);
            this.txt_MAddress1.Name = "txt_MAddress1";
            this.txt_MAddress1.ReadOnly = true;
            this.txt_MAddress1.Size = new Size(193, 21);
            this.txt_MAddress1.TabIndex = 25;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label13.Location = new Point(10, 142);
            this.label13.Name = "label13";
            this.label13.Size = new Size(89, 12);
            this.label13.TabIndex = 24;
            this.label13.Text = "Mac Address:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(245, 116);
            this.label10.Name = "label10";
            this.label10.Size = new Size(11, 12);
            this.label10.TabIndex = 23;
            this.label10.Text = ".";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(192, 114);
            this.label11.Name = "label11";
            this.label11.Size = new Size(11, 12);
            this.label11.TabIndex = 22;
            this.label11.Text = ".";
            // 
            // txt_Gate4
            // 
            this.txt_Gate4.Location = new Point(258, 108);
            this.txt_Gate4.Name = "txt_Gate4";
            this.txt_Gate4.Size = new Size(35, 21);
            this.txt_Gate4.TabIndex = 21;
            this.txt_Gate4.Text = "0";
            // 
            // txt_Gate3
            // 
            this.txt_Gate3.Location = new Point(206, 108);
            this.txt_Gate3.Name = "txt_Gate3";
            this.txt_Gate3.Size = new Size(35, 21);
            this.txt_Gate3.TabIndex = 20;
            this.txt_Gate3.Text = "0";
            // 
            // txt_Gate2
            // 
            this.txt_Gate2.Location = new Point(153, 108);
            this.txt_Gate2.Name = "txt_Gate2";
            this.txt_Gate2.Size = new Size(35, 21);
            this.txt_Gate2.TabIndex = 19;
            this.txt_Gate2.Text = "0";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(140, 115);
            this.label12.Name = "label12";
            this.label12.Size = new Size(11, 12);
            this.label12.TabIndex = 18;
            this.label12.Text = ".";
            // 
            // txt_Gate1
            // 
            this.txt_Gate1.Location = new Point(97, 108);
            this.txt_Gate1.Name = "txt_Gate1";
            this.txt_Gate1.Size = new Size(39, 21);
            this.txt_Gate1.TabIndex = 17;
            this.txt_Gate1.Text = "0";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label9.Location = new Point(37, 115);
            this.label9.Name = "label9";
            this.label9.Size = new Size(61, 12);
            this.label9.TabIndex = 16;
            this.label9.Text = "GateWay:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(244, 87);
            this.label6.Name = "label6";
            this.label6.Size = new Size(11, 12);
            this.label6.TabIndex = 15;
            this.label6.Text = ".";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(191, 85);
            this.label7.Name = "label7";
            this.label7.Size = new Size(11, 12);
            this.label7.TabIndex = 14;
            this.label7.Text = ".";
            // 
            // txt_Mask4
            // 
            this.txt_Mask4.Location = new Point(257, 79);
            this.txt_Mask4.Name = "txt_Mask4";
            this.txt_Mask4.Size = new Size(35, 21);
            this.txt_Mask4.TabIndex = 13;
            this.txt_Mask4.Text = "0";
            // 
            // txt_Mask3
            // 
            this.txt_Mask3.Location = new Point(205, 79);
            this.txt_Mask3.Name = "txt_Mask3";
            this.txt_Mask3.Size = new Size(35, 21);
            this.txt_Mask3.TabIndex = 12;
            this.txt_Mask3.Text = "0";
            // 
            // txt_Mask2
            // 
            this.txt_Mask2.Location = new Point(152, 79);
            this.txt_Mask2.Name = "txt_Mask2";
            this.txt_Mask2.Size = new Size(35, 21);
            this.txt_Mask2.TabIndex = 11;
            this.txt_Mask2.Text = "0";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(139, 86);
            this.label8.Name = "label8";
            this.label8.Size = new Size(11, 12);
            this.label8.TabIndex = 10;
            this.label8.Text = ".";
            // 
            // txt_Mask1
            // 
            this.txt_Mask1.Location = new Point(96, 79);
            this.txt_Mask1.Name = "txt_Mask1";
            this.txt_Mask1.Size = new Size(39, 21);
            this.txt_Mask1.TabIndex = 9;
            this.txt_Mask1.Text = "0";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label5.Location = new Point(9, 86);
            this.label5.Name = "label5";
            this.label5.Size = new Size(89, 12);
            this.label5.TabIndex = 8;
            this.label5.Text = "Subnet Mask:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(244, 60);
            this.label4.Name = "label4";
            this.label4.Size = new Size(11, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = ".";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(191, 58);
            this.label3.Name = "label3";
            this.label3.Size = new Size(11, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = ".";
            // 
            // txt_Ip4
            // 
            this.txt_Ip4.Location = new Point(257, 52);
            this.txt_Ip4.Name = "txt_Ip4";
            this.txt_Ip4.Size = new Size(35, 21);
            this.txt_Ip4.TabIndex = 5;
            this.txt_Ip4.Text = "0";
            // 
            // txt_Ip3
            // 
            this.txt_Ip3.Location = new Point(205, 52);
            this.txt_Ip3.Name = "txt_Ip3";
            this.txt_Ip3.Size = new Size(35, 21);
            this.txt_Ip3.TabIndex = 4;
            this.txt_Ip3.Text = "0";
            // 
            // txt_Ip2
            // 
            this.txt_Ip2.Location = new Point(152, 52);
            this.txt_Ip2.Name = "txt_Ip2";
            this.txt_Ip2.Size = new Size(35, 21);
            this.txt_Ip2.TabIndex = 3;
            this.txt_Ip2.Text = "0";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(139, 59);
            this.label2.Name = "label2";
            this.label2.Size = new Size(11, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = ".";
            // 
            // txt_Ip1
            // 
            this.txt_Ip1.Location = new Point(96, 52);
            this.txt_Ip1.Name = "txt_Ip1";
            this.txt_Ip1.Size = new Size(39, 21);
            this.txt_Ip1.TabIndex = 1;
            this.txt_Ip1.Text = "0";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new Point(14, 57);
            this.label1.Name = "label1";
            this.label1.Size = new Size(82, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "IP Address:";
            // 
            // btn_Refresh
            // 
            this.btn_Refresh.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.btn_Refresh.Location = new Point(600, 1);
            this.btn_Refresh.Name = "btn_Refresh";
            this.btn_Refresh.Size = new Size(75, 23);
            this.btn_Refresh.TabIndex = 18;
            this.btn_Refresh.Text = "Refresh";
            this.btn_Refresh.UseVisualStyleBackColor = true;
            this.btn_Refresh.Click += new EventHandler(this.btn_Refresh_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.richTextBox1);
            this.groupBox2.Location = new Point(2, -8);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(286, 199);
            this.groupBox2.TabIndex = 19;
            this.groupBox2.TabStop = false;
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = SystemColors.ButtonHighlight;
            this.richTextBox1.Location = new Point(10, 20);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new Size(270, 173);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            // 
            // dg
            // 
            this.dg.AllowUserToAddRows = false;
            this.dg.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dg.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dg.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.dg.DefaultCellStyle = dataGridViewCellStyle2;
            this.dg.Dock = DockStyle.Fill;
            this.dg.Location = new Point(3, 3);
            this.dg.Name = "dg";
            this.dg.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.dg.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dg.RowTemplate.Height = 23;
            this.dg.Size = new Size(772, 271);
            this.dg.TabIndex = 2;
            this.dg.CellClick += new DataGridViewCellEventHandler(this.dg_CellClick);
            this.dg.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.dg_ColumnHeaderMouseClick);
            this.dg.RowPostPaint += new DataGridViewRowPostPaintEventHandler(this.dg_RowPostPaint);
            this.dg.DoubleClick += new EventHandler(this.dg_DoubleClick);
            // 
            // IpSearch
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(778, 518);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "IpSearch";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "IP Search  Ver2.1";
            this.FormClosing += new FormClosingEventHandler(this.IpSearch_FormClosing);
            this.Load += new EventHandler(this.IpSearch_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)(this.pic)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((ISupportInitialize)(this.dg)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Controls created in InitializeComponent.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox groupBox1;
        private Panel panel1;
        private PictureBox pic;
        private ComboBox ddl_Time;
        private Button btn_Exit;
        private GroupBox groupBox4;
        private TextBox txt_Ipd;
        private RadioButton radioButton2;
        private RadioButton radioButton1;
        private GroupBox groupBox3;
        private Button btn_Update;
        private TextBox txt_MAddress1;
        private Label label13;
        private Label label10;
        private Label label11;
        private TextBox txt_Gate4;
        private TextBox txt_Gate3;
        private TextBox txt_Gate2;
        private Label label12;
        private TextBox txt_Gate1;
        private Label label9;
        private Label label6;
        private Label label7;
        private TextBox txt_Mask4;
        private TextBox txt_Mask3;
        private TextBox txt_Mask2;
        private Label label8;
        private TextBox txt_Mask1;
        private Label label5;
        private Label label4;
        private Label label3;
        private TextBox txt_Ip4;
        private TextBox txt_Ip3;
        private TextBox txt_Ip2;
        private Label label2;
        private TextBox txt_Ip1;
        private Label label1;
        private Button btn_Refresh;
        private GroupBox groupBox2;
        private RichTextBox richTextBox1;
        private ProgressBar progressBar1;
        private Label lbl_Message;
        /// <summary>
        /// Grid of found devices; its DataSource is replaced by BindDg on each scan and by each
        /// sort.
        /// </summary>
        private DataGridView dg;
        private Label label14;
        /// <summary>
        /// Adapter list whose selected value sets localIp.
        /// </summary>
        private ComboBox cb_Network;
    }
}

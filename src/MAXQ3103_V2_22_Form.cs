/*
 * Hosts one MAXQ3103_V2_22 device: the constructor builds the controls, stores the device, then
 * shows its ID as the title and its open state in the menu. The Update button runs Measure, which
 * fills seven read-only boxes in the order of myReadingNames, or marks them all Error if any read
 * throws. Get and Set parse hex text from the two boxes, call the device's register methods and
 * report PASS or FAIL in the response box. Menu items pass straight to the device's connect, log
 * and script calls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    /// <summary>
    /// The MAXQ3103's window: connection menu and status, the readings with an update button,
    /// register read/write by hex address and value, and the log/script menu.
    /// </summary>
    public class MAXQ3103_V2_22_Form : Form
    {
        protected MAXQ3103_V2_22 myDevice;

        private System.ComponentModel.IContainer components = null;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem connectionToolStripMenuItem;
        private ToolStripMenuItem connectToolStripMenuItem;
        private ToolStripMenuItem disconnectToolStripMenuItem;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openOutputFileToolStripMenuItem;
        private ToolStripMenuItem closeOutputFileToolStripMenuItem;
        private ToolStripMenuItem openScriptFileToolStripMenuItem;
        private ToolStripMenuItem closeScriptFileToolStripMenuItem;
        private ToolStripMenuItem runScriptToolStripMenuItem;
        private ToolStripMenuItem statusToolStripMenuItem;
        private GroupBox groupBoxReadings;
        private Label[] labelReadings;
        private TextBox[] textBoxReadings;
        private Button buttonUpdate;
        private GroupBox groupBoxRegister;
        private Label labelAddress;
        private TextBox hextBoxAddress;
        private Label labelValue;
        private TextBox hextBoxValue;
        private Button buttonGet;
        private Button buttonSet;
        private TextBox textBoxResponse;

        // Names of the readings, in the order Measure fills them.
        private static readonly string[] myReadingNames = { "V", "I (0)", "I (1)", "P", "Q", "S", "PF" };

        /// <summary>
        /// components is never assigned in InitializeComponent, so it stays null and only
        /// base.Dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Rows are laid out from the length of myReadingNames: with 7 names the Update button sits
        /// at y = 19 + 26 * 7 = 201 and the group is 50 + 182 = 232 high, ending at 262 inside the
        /// 270 client height. Adding a name grows the arrays, rows and group by itself, but Measure
        /// must also fill the new box.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.connectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disconnectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openOutputFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeOutputFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openScriptFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeScriptFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runScriptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBoxReadings = new System.Windows.Forms.GroupBox();
            this.labelReadings = new System.Windows.Forms.Label[myReadingNames.Length];
            this.textBoxReadings = new System.Windows.Forms.TextBox[myReadingNames.Length];
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.groupBoxRegister = new System.Windows.Forms.GroupBox();
            this.labelAddress = new System.Windows.Forms.Label();
            this.hextBoxAddress = new System.Windows.Forms.TextBox();
            this.labelValue = new System.Windows.Forms.Label();
            this.hextBoxValue = new System.Windows.Forms.TextBox();
            this.buttonGet = new System.Windows.Forms.Button();
            this.buttonSet = new System.Windows.Forms.Button();
            this.textBoxResponse = new System.Windows.Forms.TextBox();
            this.menuStrip1.SuspendLayout();
            this.groupBoxReadings.SuspendLayout();
            this.groupBoxRegister.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectionToolStripMenuItem,
            this.fileToolStripMenuItem,
            this.statusToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(470, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // connectionToolStripMenuItem
            // 
            this.connectionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectToolStripMenuItem,
            this.disconnectToolStripMenuItem});
            this.connectionToolStripMenuItem.Name = "connectionToolStripMenuItem";
            this.connectionToolStripMenuItem.Text = "Connection";
            // 
            // connectToolStripMenuItem
            // 
            this.connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            this.connectToolStripMenuItem.Text = "Connect";
            this.connectToolStripMenuItem.Click += new System.EventHandler(this.connectToolStripMenuItem_Click);
            // 
            // disconnectToolStripMenuItem
            // 
            this.disconnectToolStripMenuItem.Name = "disconnectToolStripMenuItem";
            this.disconnectToolStripMenuItem.Text = "Disconnect";
            this.disconnectToolStripMenuItem.Click += new System.EventHandler(this.disconnectToolStripMenuItem_Click);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openOutputFileToolStripMenuItem,
            this.closeOutputFileToolStripMenuItem,
            this.openScriptFileToolStripMenuItem,
            this.closeScriptFileToolStripMenuItem,
            this.runScriptToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "File";
            // 
            // openOutputFileToolStripMenuItem
            // 
            this.openOutputFileToolStripMenuItem.Name = "openOutputFileToolStripMenuItem";
            this.openOutputFileToolStripMenuItem.Text = "Open Log File...";
            this.openOutputFileToolStripMenuItem.Click += new System.EventHandler(this.openOutputFileToolStripMenuItem_Click);
            // 
            // closeOutputFileToolStripMenuItem
            // 
            this.closeOutputFileToolStripMenuItem.Name = "closeOutputFileToolStripMenuItem";
            this.closeOutputFileToolStripMenuItem.Text = "Close Log File";
            this.closeOutputFileToolStripMenuItem.Click += new System.EventHandler(this.closeOutputFileToolStripMenuItem_Click);
            // 
            // openScriptFileToolStripMenuItem
            // 
            this.openScriptFileToolStripMenuItem.Name = "openScriptFileToolStripMenuItem";
            this.openScriptFileToolStripMenuItem.Text = "Record Script...";
            this.openScriptFileToolStripMenuItem.Click += new System.EventHandler(this.openScriptFileToolStripMenuItem_Click);
            // 
            // closeScriptFileToolStripMenuItem
            // 
            this.closeScriptFileToolStripMenuItem.Name = "closeScriptFileToolStripMenuItem";
            this.closeScriptFileToolStripMenuItem.Text = "Close Script";
            this.closeScriptFileToolStripMenuItem.Click += new System.EventHandler(this.closeScriptFileToolStripMenuItem_Click);
            // 
            // runScriptToolStripMenuItem
            // 
            this.runScriptToolStripMenuItem.Name = "runScriptToolStripMenuItem";
            this.runScriptToolStripMenuItem.Text = "Run Script...";
            this.runScriptToolStripMenuItem.Click += new System.EventHandler(this.runScriptToolStripMenuItem_Click);
            // 
            // statusToolStripMenuItem
            // 
            this.statusToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.statusToolStripMenuItem.Enabled = false;
            this.statusToolStripMenuItem.Name = "statusToolStripMenuItem";
            this.statusToolStripMenuItem.Text = "Status";
            // 
            // groupBoxReadings: a label and a read-only box per reading, 26 px apart
            // 
            for (int l = 0; l < myReadingNames.Length; l++)
            {
                this.labelReadings[l] = new System.Windows.Forms.Label();
                this.labelReadings[l].AutoSize = true;
                this.labelReadings[l].Location = new System.Drawing.Point(6, 22 + 26 * l);
                this.labelReadings[l].Name = "labelReading" + l;
                this.labelReadings[l].Text = myReadingNames[l];
                this.groupBoxReadings.Controls.Add(this.labelReadings[l]);

                this.textBoxReadings[l] = new System.Windows.Forms.TextBox();
                this.textBoxReadings[l].Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.textBoxReadings[l].Location = new System.Drawing.Point(50, 19 + 26 * l);
                this.textBoxReadings[l].Name = "textBoxReading" + l;
                this.textBoxReadings[l].ReadOnly = true;
                this.textBoxReadings[l].Size = new System.Drawing.Size(140, 20);
                this.textBoxReadings[l].TabStop = false;
                this.textBoxReadings[l].Text = "0";
                this.textBoxReadings[l].TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                this.groupBoxReadings.Controls.Add(this.textBoxReadings[l]);
            }
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(6, 19 + 26 * myReadingNames.Length);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(184, 23);
            this.buttonUpdate.TabIndex = 10;
            this.buttonUpdate.Text = "Update";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // groupBoxReadings
            // 
            this.groupBoxReadings.Controls.Add(this.buttonUpdate);
            this.groupBoxReadings.Location = new System.Drawing.Point(6, 30);
            this.groupBoxReadings.Name = "groupBoxReadings";
            this.groupBoxReadings.Size = new System.Drawing.Size(198, 50 + 26 * myReadingNames.Length);
            this.groupBoxReadings.TabIndex = 1;
            this.groupBoxReadings.TabStop = false;
            this.groupBoxReadings.Text = "Readings";
            // 
            // labelAddress
            // 
            this.labelAddress.AutoSize = true;
            this.labelAddress.Location = new System.Drawing.Point(6, 22);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Text = "Address = 0x";
            // 
            // hextBoxAddress
            // 
            this.hextBoxAddress.Location = new System.Drawing.Point(84, 19);
            this.hextBoxAddress.Name = "hextBoxAddress";
            this.hextBoxAddress.Size = new System.Drawing.Size(80, 20);
            this.hextBoxAddress.TabIndex = 20;
            this.hextBoxAddress.Text = "0";
            // 
            // labelValue
            // 
            this.labelValue.AutoSize = true;
            this.labelValue.Location = new System.Drawing.Point(6, 48);
            this.labelValue.Name = "labelValue";
            this.labelValue.Text = "Value = 0x";
            // 
            // hextBoxValue
            // 
            this.hextBoxValue.Location = new System.Drawing.Point(84, 45);
            this.hextBoxValue.Name = "hextBoxValue";
            this.hextBoxValue.Size = new System.Drawing.Size(80, 20);
            this.hextBoxValue.TabIndex = 21;
            this.hextBoxValue.Text = "0";
            // 
            // buttonGet
            // 
            this.buttonGet.Location = new System.Drawing.Point(170, 18);
            this.buttonGet.Name = "buttonGet";
            this.buttonGet.Size = new System.Drawing.Size(76, 23);
            this.buttonGet.TabIndex = 22;
            this.buttonGet.Text = "Get";
            this.buttonGet.UseVisualStyleBackColor = true;
            this.buttonGet.Click += new System.EventHandler(this.buttonGet_Click);
            // 
            // buttonSet
            // 
            this.buttonSet.Location = new System.Drawing.Point(170, 44);
            this.buttonSet.Name = "buttonSet";
            this.buttonSet.Size = new System.Drawing.Size(76, 23);
            this.buttonSet.TabIndex = 23;
            this.buttonSet.Text = "Set";
            this.buttonSet.UseVisualStyleBackColor = true;
            this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);
            // 
            // textBoxResponse
            // 
            this.textBoxResponse.Location = new System.Drawing.Point(6, 73);
            this.textBoxResponse.Name = "textBoxResponse";
            this.textBoxResponse.ReadOnly = true;
            this.textBoxResponse.Size = new System.Drawing.Size(240, 20);
            this.textBoxResponse.TabStop = false;
            // 
            // groupBoxRegister
            // 
            this.groupBoxRegister.Controls.Add(this.labelAddress);
            this.groupBoxRegister.Controls.Add(this.hextBoxAddress);
            this.groupBoxRegister.Controls.Add(this.labelValue);
            this.groupBoxRegister.Controls.Add(this.hextBoxValue);
            this.groupBoxRegister.Controls.Add(this.buttonGet);
            this.groupBoxRegister.Controls.Add(this.buttonSet);
            this.groupBoxRegister.Controls.Add(this.textBoxResponse);
            this.groupBoxRegister.Location = new System.Drawing.Point(210, 30);
            this.groupBoxRegister.Name = "groupBoxRegister";
            this.groupBoxRegister.Size = new System.Drawing.Size(254, 102);
            this.groupBoxRegister.TabIndex = 2;
            this.groupBoxRegister.TabStop = false;
            this.groupBoxRegister.Text = "Register";
            // 
            // MAXQ3103_V2_22_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(470, 270);
            this.Controls.Add(this.groupBoxReadings);
            this.Controls.Add(this.groupBoxRegister);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MAXQ3103_V2_22_Form";
            this.Text = "MAXQ3103";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.groupBoxReadings.ResumeLayout(false);
            this.groupBoxReadings.PerformLayout();
            this.groupBoxRegister.ResumeLayout(false);
            this.groupBoxRegister.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public MAXQ3103_V2_22_Form(MAXQ3103_V2_22 lDevice)
        {
            // InitializeComponent must come first, because ShowStatus writes to the menu item it
            // creates.
            InitializeComponent();
            myDevice = lDevice;
            // The title follows the device ID, as FORM_EMC_DEVICE's does.
            Text = myDevice.GetID();
            ShowStatus();
        }

        /// <summary>
        /// The device has no status text of its own, so the menu shows whether its link is open,
        /// in the words the serial devices use.
        /// </summary>
        private void ShowStatus()
        {
            statusToolStripMenuItem.Text = myDevice.IsOpen ? "CONNECTED" : "DISCONNECTED";
        }

        /// <summary>
        /// Called by the device after Connect; it calls this whether or not the link opened, so
        /// the status is read from the device.
        /// </summary>
        public void myDeviceOpened()
        {
            ShowStatus();
        }

        /// <summary>
        /// Same refresh as myDeviceOpened; the text comes from IsOpen, not from which of the two
        /// was called.
        /// </summary>
        public void myDeviceClosed()
        {
            ShowStatus();
        }

        public void Measure()
        {
            // Every getter throws when the link is closed or the chip does not answer; the boxes
            // then say so instead of keeping old values.
            buttonUpdate.Text = "Updating...";
            // The reads run on the UI thread, so the button is disabled and repainted now;
            // otherwise "Updating..." would not appear until Measure returned.
            buttonUpdate.Enabled = false;
            buttonUpdate.Refresh();
            try
            {
                // Box index must match myReadingNames: 0 is V, 1 and 2 are GetI(0) and GetI(1),
                // then P, Q, S and PF.
                textBoxReadings[0].Text = String.Format("{0}", myDevice.GetV());
                textBoxReadings[1].Text = String.Format("{0}", myDevice.GetI(0));
                textBoxReadings[2].Text = String.Format("{0}", myDevice.GetI(1));
                textBoxReadings[3].Text = String.Format("{0}", myDevice.GetP());
                textBoxReadings[4].Text = String.Format("{0}", myDevice.GetQ());
                textBoxReadings[5].Text = String.Format("{0}", myDevice.GetS());
                textBoxReadings[6].Text = String.Format("{0}", myDevice.GetPF());
            }
            catch
            {
                // Boxes already filled before the throw are overwritten too, so the panel never
                // mixes new values with Error.
                for (int l = 0; l < textBoxReadings.Length; l++)
                {
                    textBoxReadings[l].Text = "Error";
                }
            }
            // Reached after both success and the catch, so the button always comes back usable.
            buttonUpdate.Text = "Update";
            buttonUpdate.Enabled = true;
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            // Measure turns the button off while it runs; this only starts Measure when it is on.
            if (buttonUpdate.Enabled)
            {
                Measure();
            }
        }

        private void buttonGet_Click(object sender, EventArgs e)
        {
            textBoxResponse.Text = "";
            // Cleared and repainted so the old message is gone before the device call, which can
            // block.
            textBoxResponse.Refresh();
            int address;
            try
            {
                // Eight hex digits are read as two's complement, so FFFFFFFF gives -1; nine or
                // more digits, empty or non-hex text throw and end up in the catch below.
                address = Convert.ToInt32(hextBoxAddress.Text, 16);
            }
            catch
            {
                textBoxResponse.Text = ("Input Data Format Error");
                return;
            }
            try
            {
                uint data = 0;
                if (myDevice.GetRegister(address, ref data))
                {
                    // X8 pads to eight digits, so 0x1F shows as 0000001F; X3 shows address 5 as
                    // 005.
                    hextBoxValue.Text = string.Format("{0:X8}", data);
                    textBoxResponse.Text = string.Format("PASS: Register 0x{0:X3} read", address);
                }
                else
                {
                    textBoxResponse.Text = string.Format("FAIL: Register 0x{0:X3} not read", address);
                }
            }
            catch (Exception ex)
            {
                // A closed link or a silent chip throws rather than returning false.
                textBoxResponse.Text = "FAIL: " + ex.Message;
            }
        }

        private void buttonSet_Click(object sender, EventArgs e)
        {
            textBoxResponse.Text = "";
            textBoxResponse.Refresh();
            int address;
            uint data;
            try
            {
                address = Convert.ToInt32(hextBoxAddress.Text, 16);
                // The address is parsed first, and a bad address or a bad value gets the same
                // message, which does not say which box is wrong.
                data = Convert.ToUInt32(hextBoxValue.Text, 16);
            }
            catch
            {
                textBoxResponse.Text = ("Input Data Format Error");
                return;
            }
            try
            {
                // Reached only after both boxes parsed, so a bad value never writes anything.
                if (myDevice.SetRegister(address, data))
                {
                    textBoxResponse.Text = string.Format("PASS: Register 0x{0:X3} written", address);
                }
                else
                {
                    textBoxResponse.Text = string.Format("FAIL: Register 0x{0:X3} not written", address);
                }
            }
            catch (Exception ex)
            {
                textBoxResponse.Text = "FAIL: " + ex.Message;
            }
        }

        #region MENU HANDLERS
        private void connectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Connect tells this form through myDeviceOpened, which sets the status text.
            if (!myDevice.IsOpen)
            {
                myDevice.Connect();
            }
        }

        private void disconnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (myDevice.IsOpen)
            {
                myDevice.Disconnect();
            }
        }

        // The file items use the device's own dialogs (the overloads without a file name).
        private void openOutputFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            myDevice.OpenOutputFile();
        }

        private void closeOutputFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            myDevice.CloseOutputFile();
        }

        private void openScriptFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            myDevice.OpenScriptFile();
        }

        private void closeScriptFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            myDevice.CloseScriptFile();
        }

        private void runScriptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                myDevice.RunScript();
            }
            catch (Exception ex)
            {
                // GetBaseException takes the innermost exception, so a wrapped failure shows its
                // cause rather than the wrapper's message.
                textBoxResponse.Text = "FAIL: " + ex.GetBaseException().Message;
            }
        }
        #endregion
    }
}

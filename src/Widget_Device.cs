/*
 * Displays two strings the device reports, about itself and about its connection, in read-only
 * boxes. SetDevice stores the device through the base class and fills the boxes at once. The
 * Refresh button calls ShowDevice again to pick up changes. With no device set, ShowDevice leaves
 * both boxes as they were.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    /// <summary>
    /// Shows what the device says of itself (GetDeviceInfo) and of its connection
    /// (GetConnectionStatus); the Refresh button asks again.
    /// </summary>
    public class Widget_Device : Widget_EMC
    {
        System.ComponentModel.IContainer components;
        private Label labelInfo;
        private TextBox textBoxInfo;
        private Label labelStatus;
        private TextBox textBoxStatus;
        private Button buttonRefresh;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // InitializeComponent in the class itself, as Widget_SSI does
        void InitializeComponent()
        {
            this.labelInfo = new System.Windows.Forms.Label();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.textBoxStatus = new System.Windows.Forms.TextBox();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Location = new System.Drawing.Point(3, 6);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(65, 13);
            this.labelInfo.TabIndex = 50;
            this.labelInfo.Text = "Device Info";
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.Location = new System.Drawing.Point(90, 3);
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            this.textBoxInfo.Size = new System.Drawing.Size(300, 20);
            this.textBoxInfo.TabIndex = 51;
            this.textBoxInfo.TabStop = false;
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(3, 32);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(65, 13);
            this.labelStatus.TabIndex = 52;
            this.labelStatus.Text = "Connection";
            // 
            // textBoxStatus
            // 
            this.textBoxStatus.Location = new System.Drawing.Point(90, 29);
            this.textBoxStatus.Name = "textBoxStatus";
            this.textBoxStatus.ReadOnly = true;
            this.textBoxStatus.Size = new System.Drawing.Size(300, 20);
            this.textBoxStatus.TabIndex = 53;
            this.textBoxStatus.TabStop = false;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(3, 55);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(387, 23);
            this.buttonRefresh.TabIndex = 1000;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // Widget_Device
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.textBoxInfo);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.textBoxStatus);
            this.Controls.Add(this.buttonRefresh);
            this.Name = "Widget_Device";
            this.Size = new System.Drawing.Size(396, 84);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public Widget_Device()
            : base() //call base constructor HERE
        {
            InitializeComponent();
            Name = "Device";
        }

        public override void SetDevice(EMC_DEVICE lDevice)
        {
            // Must come before ShowDevice, because the base call is what assigns the myDevice that
            // ShowDevice reads.
            base.SetDevice(lDevice);

            // Shows the device at once; Refresh repeats this after a connect or disconnect.
            ShowDevice();
        }

        /// <summary>
        /// Fills both boxes in one pass, device info first, then connection status.
        /// </summary>
        public void ShowDevice()
        {
            if (myDevice != null)
            {
                textBoxInfo.Text = myDevice.GetDeviceInfo();
                textBoxStatus.Text = myDevice.GetConnectionStatus();
            }
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            ShowDevice();
        }
    }
}

/*
 * A user control that picks which target address the SSI device talks to. Set Target parses the
 * hex box and calls SelectTarget, which casts myDevice to EMC_DEVICE_SSI, asks it to connect and
 * reports PASS or FAIL in a read-only box. Scan disconnects, then tries increasing addresses
 * through SelectTarget until one connects, and Release disconnects. Each path writes the shared
 * myDevice.device_address.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    public class Widget_SSI : Widget_EMC
    {

        System.ComponentModel.IContainer components;
        private TextBox hextBoxSetDeviceAddress;
        private Label label2;
        private Button buttonReleaseTarget;
        private Button buttonSetTarget;
        private TextBox textBoxResponse;
        private Button buttonScan;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Added InitializeComponent method so it doesn't have to be named with the
        // .Designer.cs string format
        void InitializeComponent()
        {
            this.hextBoxSetDeviceAddress = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonReleaseTarget = new System.Windows.Forms.Button();
            this.buttonSetTarget = new System.Windows.Forms.Button();
            this.textBoxResponse = new System.Windows.Forms.TextBox();
            this.buttonScan = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Controls
            // 
            this.hextBoxSetDeviceAddress.Location = new System.Drawing.Point(184, 57);
            this.hextBoxSetDeviceAddress.Name = "hextBoxSetDeviceAddress";
            this.hextBoxSetDeviceAddress.Size = new System.Drawing.Size(26, 20);
            this.hextBoxSetDeviceAddress.TabIndex = 1003;
            this.hextBoxSetDeviceAddress.Text = "01";
            this.hextBoxSetDeviceAddress.TextChanged += new System.EventHandler(this.hextBoxSetDeviceAddress_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(76, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(111, 13);
            this.label2.TabIndex = 54;
            this.label2.Text = "Device Adddress = 0x";
            // 
            // buttonReleaseTarget
            // 
            this.buttonReleaseTarget.Location = new System.Drawing.Point(151, 3);
            this.buttonReleaseTarget.Name = "buttonReleaseTarget";
            this.buttonReleaseTarget.Size = new System.Drawing.Size(144, 23);
            this.buttonReleaseTarget.TabIndex = 1001;
            this.buttonReleaseTarget.Text = "Release Target";
            this.buttonReleaseTarget.UseVisualStyleBackColor = true;
            this.buttonReleaseTarget.Click += new System.EventHandler(this.buttonReleaseTarget_Click);
            // 
            // buttonSetTarget
            // 
            this.buttonSetTarget.Location = new System.Drawing.Point(3, 3);
            this.buttonSetTarget.Name = "buttonSetTarget";
            this.buttonSetTarget.Size = new System.Drawing.Size(144, 23);
            this.buttonSetTarget.TabIndex = 1000;
            this.buttonSetTarget.Text = "Set Target";
            this.buttonSetTarget.UseVisualStyleBackColor = true;
            this.buttonSetTarget.Click += new System.EventHandler(this.buttonSetTarget_Click);
            // 
            // textBoxResponse
            // 
            this.textBoxResponse.Enabled = false;
            this.textBoxResponse.Location = new System.Drawing.Point(3, 83);
            this.textBoxResponse.Name = "textBoxResponse";
            this.textBoxResponse.Size = new System.Drawing.Size(292, 20);
            this.textBoxResponse.TabIndex = 57;
            this.textBoxResponse.TabStop = false;
            // 
            // buttonScan
            // 
            this.buttonScan.Location = new System.Drawing.Point(3, 29);
            this.buttonScan.Name = "buttonScan";
            this.buttonScan.Size = new System.Drawing.Size(292, 23);
            this.buttonScan.TabIndex = 1002;
            this.buttonScan.Text = "Scan For Target";
            this.buttonScan.UseVisualStyleBackColor = true;
            this.buttonScan.Click += new System.EventHandler(this.buttonScan_Click);
            // 
            // Widget_SSI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonScan);
            this.Controls.Add(this.textBoxResponse);
            this.Controls.Add(this.hextBoxSetDeviceAddress);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonReleaseTarget);
            this.Controls.Add(this.buttonSetTarget);
            this.Name = "Widget_SSI";
            this.Size = new System.Drawing.Size(302, 112);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Builds the controls first, so the Name set afterwards replaces the "Widget_SSI" name set
        /// in InitializeComponent with "SSI".
        /// </summary>
        public Widget_SSI()
            : base() //call base constructor HERE
        {
            InitializeComponent();
            Name = "SSI";
        }

        private void buttonSetTarget_Click(object sender, EventArgs e)
        {
            textBoxResponse.Text = "";
            // Refresh repaints at once because the handler keeps the UI thread busy while the
            // device is queried; during a scan this shows each result as it arrives.
            textBoxResponse.Refresh();
            byte target;
            try
            {
                // Parsed as hex, e.g. "0A" gives 10; text that is not hex or exceeds FF throws and
                // lands in the catch, so SelectTarget is not reached.
                target = Convert.ToByte(hextBoxSetDeviceAddress.Text, 16);
                if (myDevice != null)
                {
                    myDevice.device_address = target;
                }
            }
            catch
            {
                textBoxResponse.Text = ("Input Data Format Error");
                return;
            }
            SelectTarget(target);
        }

        private bool SelectTarget(byte data)
        {
            try
            {
                // Throws if myDevice is null or not an EMC_DEVICE_SSI; the catch shows that as a
                // FAIL and returns false.
                if (((EMC_DEVICE_SSI)myDevice).SetTarget(data))
                {
                    textBoxResponse.Text = string.Format("PASS: Device 0x{0:X2} selected", data);
                    // Writing the box back in two-digit form raises TextChanged, which stores the
                    // same address in device_address again.
                    hextBoxSetDeviceAddress.Text = string.Format("{0:X2}", data);
                    textBoxResponse.Refresh();
                    hextBoxSetDeviceAddress.Refresh();
                    return (true);
                }
                else
                {
                    textBoxResponse.Text = string.Format("FAIL: Device 0x{0:X2} not found", data);
                    hextBoxSetDeviceAddress.Text = string.Format("{0:X2}", data);
                    textBoxResponse.Refresh();
                    hextBoxSetDeviceAddress.Refresh();
                    return (false);
                }
            }
            catch
            {
                textBoxResponse.Text = string.Format("FAIL: Device 0x{0:X2} not selected", data);
                return (false);
            }
        }

        private void buttonReleaseTarget_Click(object sender, EventArgs e)
        {
            textBoxResponse.Text = "";
            textBoxResponse.Refresh();
            if( myDevice != null && ((EMC_DEVICE_SSI)myDevice).DisconnectTarget() )
            {
                textBoxResponse.Text = string.Format("PASS: Device De-Selected");
            }
            else
            {
                textBoxResponse.Text = string.Format("FAIL");
            }
            
        }

        private void hextBoxSetDeviceAddress_TextChanged(object sender, EventArgs e)
        {
            ushort target;
            try
            {
                // Runs on every edit, including those made by SelectTarget; non-hex text only
                // shows the format error and leaves device_address unchanged.
                target = Convert.ToUInt16(hextBoxSetDeviceAddress.Text, 16);
                if (myDevice != null)
                {
                    myDevice.device_address = target;
                }
            }
            catch
            {
                textBoxResponse.Text = ("Input Data Format Error");
            }
        }

        private void buttonScan_Click(object sender, EventArgs e)
        {
            textBoxResponse.Text = "";
            textBoxResponse.Refresh();
            if (myDevice != null) ((EMC_DEVICE_SSI)myDevice).DisconnectTarget(); //disconnect to allow scanning
            // Addresses start at 1; once target is incremented to 255 the loop stops before trying
            // it, so 1 through 254 are probed.
            byte target = 1;
            while (!SelectTarget(target))
            {
                target++;
                if (target == 255)
                {
                    textBoxResponse.Text = "No Device Selected"; 
                    break;
                }
            }
        }
	}

}

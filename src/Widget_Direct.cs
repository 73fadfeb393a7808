/*
 * Reads or writes one device register, with the address and value typed as hexadecimal text. Each
 * button clears the response box and repaints it, then parses the text, and stops with a format
 * error if parsing throws. Otherwise, when a device is set, it calls GetRegister or SetRegister
 * and reports PASS or FAIL with the address in hex. A successful read also puts the value into the
 * value box, so pressing Set right after Get writes the same value back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    /// <summary>
    /// Direct register access: reads or writes one register of the device, address and value
    /// typed in hexadecimal. The response box shows PASS or FAIL from the device call.
    /// </summary>
    public class Widget_Direct : Widget_EMC
    {
        System.ComponentModel.IContainer components;
        private Label labelAddress;
        private TextBox hextBoxAddress;
        private Label labelValue;
        private TextBox hextBoxValue;
        private Button buttonGet;
        private Button buttonSet;
        private TextBox textBoxResponse;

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
            this.labelAddress = new System.Windows.Forms.Label();
            this.hextBoxAddress = new System.Windows.Forms.TextBox();
            this.labelValue = new System.Windows.Forms.Label();
            this.hextBoxValue = new System.Windows.Forms.TextBox();
            this.buttonGet = new System.Windows.Forms.Button();
            this.buttonSet = new System.Windows.Forms.Button();
            this.textBoxResponse = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelAddress
            // 
            this.labelAddress.AutoSize = true;
            this.labelAddress.Location = new System.Drawing.Point(3, 6);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Size = new System.Drawing.Size(70, 13);
            this.labelAddress.TabIndex = 50;
            this.labelAddress.Text = "Address = 0x";
            // 
            // hextBoxAddress
            // 
            this.hextBoxAddress.Location = new System.Drawing.Point(80, 3);
            this.hextBoxAddress.Name = "hextBoxAddress";
            this.hextBoxAddress.Size = new System.Drawing.Size(70, 20);
            this.hextBoxAddress.TabIndex = 1000;
            this.hextBoxAddress.Text = "0";
            // 
            // labelValue
            // 
            this.labelValue.AutoSize = true;
            this.labelValue.Location = new System.Drawing.Point(3, 32);
            this.labelValue.Name = "labelValue";
            this.labelValue.Size = new System.Drawing.Size(70, 13);
            this.labelValue.TabIndex = 51;
            this.labelValue.Text = "Value = 0x";
            // 
            // hextBoxValue
            // 
            this.hextBoxValue.Location = new System.Drawing.Point(80, 29);
            this.hextBoxValue.Name = "hextBoxValue";
            this.hextBoxValue.Size = new System.Drawing.Size(70, 20);
            this.hextBoxValue.TabIndex = 1001;
            this.hextBoxValue.Text = "0";
            // 
            // buttonGet
            // 
            this.buttonGet.Location = new System.Drawing.Point(156, 2);
            this.buttonGet.Name = "buttonGet";
            this.buttonGet.Size = new System.Drawing.Size(139, 23);
            this.buttonGet.TabIndex = 1002;
            this.buttonGet.Text = "Get Register";
            this.buttonGet.UseVisualStyleBackColor = true;
            this.buttonGet.Click += new System.EventHandler(this.buttonGet_Click);
            // 
            // buttonSet
            // 
            this.buttonSet.Location = new System.Drawing.Point(156, 28);
            this.buttonSet.Name = "buttonSet";
            this.buttonSet.Size = new System.Drawing.Size(139, 23);
            this.buttonSet.TabIndex = 1003;
            this.buttonSet.Text = "Set Register";
            this.buttonSet.UseVisualStyleBackColor = true;
            this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);
            // 
            // textBoxResponse
            // 
            this.textBoxResponse.Enabled = false;
            this.textBoxResponse.Location = new System.Drawing.Point(3, 57);
            this.textBoxResponse.Name = "textBoxResponse";
            this.textBoxResponse.Size = new System.Drawing.Size(292, 20);
            this.textBoxResponse.TabIndex = 57;
            this.textBoxResponse.TabStop = false;
            // 
            // Widget_Direct
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelAddress);
            this.Controls.Add(this.hextBoxAddress);
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.hextBoxValue);
            this.Controls.Add(this.buttonGet);
            this.Controls.Add(this.buttonSet);
            this.Controls.Add(this.textBoxResponse);
            this.Name = "Widget_Direct";
            this.Size = new System.Drawing.Size(302, 86);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public Widget_Direct()
            : base() //call base constructor HERE
        {
            InitializeComponent();
            Name = "Direct";
        }

        private void buttonGet_Click(object sender, EventArgs e)
        {
            textBoxResponse.Text = "";
            // Repaints the cleared box before the device call, which runs on the UI thread, so an
            // old result is not left showing during that call.
            textBoxResponse.Refresh();
            int address;
            try
            {
                // Read as hexadecimal, so "1F" is register 31; non-hex text lands in the catch
                // and nothing is read.
                address = Convert.ToInt32(hextBoxAddress.Text, 16);
            }
            catch
            {
                textBoxResponse.Text = ("Input Data Format Error");
                return;
            }
            if (myDevice != null)
            {
                // If the read fails, this value is discarded and the value box keeps its earlier
                // text.
                uint data = 0;
                if (myDevice.GetRegister(address, ref data))
                {
                    // {0:X} gives uppercase hex with no prefix or padding, so 255 shows as FF,
                    // which parses back with base 16.
                    hextBoxValue.Text = string.Format("{0:X}", data);
                    textBoxResponse.Text = string.Format("PASS: Register 0x{0:X} read", address);
                }
                else
                {
                    textBoxResponse.Text = string.Format("FAIL: Register 0x{0:X} not read", address);
                }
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
                // Convert.ToInt32 with base 16 reads eight digits as two's complement, so FFFFFFFF
                // becomes -1.
                address = Convert.ToInt32(hextBoxAddress.Text, 16);
                // Both fields must parse before anything is written. More than eight hex digits
                // overflows uint and lands in the catch.
                data = Convert.ToUInt32(hextBoxValue.Text, 16);
            }
            catch
            {
                textBoxResponse.Text = ("Input Data Format Error");
                return;
            }
            if (myDevice != null)
            {
                if (myDevice.SetRegister(address, data))
                {
                    textBoxResponse.Text = string.Format("PASS: Register 0x{0:X} written", address);
                }
                else
                {
                    textBoxResponse.Text = string.Format("FAIL: Register 0x{0:X} not written", address);
                }
            }
        }
    }
}

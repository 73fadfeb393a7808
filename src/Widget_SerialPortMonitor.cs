/*
 * Streams a serial device's traffic log into a text box. SetDevice runs a 100 ms timer only for an
 * EMC_DEVICE_COM and stops it for any other device or null. Each tick drains the log and appends
 * the new text. Clear empties the device's log as well as the box, so old text does not come back
 * on the next tick.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    /// <summary>
    /// The TX/RX log of a serial device (EMC_DEVICE_COM), appended as it comes by a timer. A
    /// device that is not serial leaves the page empty.
    /// </summary>
    public class Widget_SerialPortMonitor : Widget_EMC
    {
        /// <summary>
        /// The timer is created inside this container, so disposing it in Dispose also disposes the
        /// timer.
        /// </summary>
        System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timerMonitor;
        private TextBox textBoxMonitor;
        private Button buttonClear;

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
            this.components = new System.ComponentModel.Container();
            this.timerMonitor = new System.Windows.Forms.Timer(this.components);
            this.textBoxMonitor = new System.Windows.Forms.TextBox();
            this.buttonClear = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // timerMonitor
            // 
            this.timerMonitor.Interval = 100;
            this.timerMonitor.Tick += new System.EventHandler(this.timerMonitor_Tick);
            // 
            // buttonClear
            // 
            this.buttonClear.Location = new System.Drawing.Point(3, 3);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(144, 23);
            this.buttonClear.TabIndex = 1000;
            this.buttonClear.Text = "Clear";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // textBoxMonitor
            // 
            this.textBoxMonitor.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxMonitor.Location = new System.Drawing.Point(3, 29);
            this.textBoxMonitor.Multiline = true;
            this.textBoxMonitor.Name = "textBoxMonitor";
            this.textBoxMonitor.ReadOnly = true;
            this.textBoxMonitor.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxMonitor.Size = new System.Drawing.Size(940, 330);
            this.textBoxMonitor.TabIndex = 1;
            this.textBoxMonitor.TabStop = false;
            this.textBoxMonitor.WordWrap = false;
            // 
            // Widget_SerialPortMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonClear);
            this.Controls.Add(this.textBoxMonitor);
            this.Name = "Widget_SerialPortMonitor";
            this.Size = new System.Drawing.Size(946, 365);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public Widget_SerialPortMonitor()
            : base() //call base constructor HERE
        {
            InitializeComponent();
            Name = "Monitor";
        }

        public override void SetDevice(EMC_DEVICE lDevice)
        {
            // The base call comes first because the check below tests myDevice, which it sets.
            base.SetDevice(lDevice);

            // Only a serial device keeps a monitor log; for any other the timer stays off and the
            // box stays empty.
            if (myDevice is EMC_DEVICE_COM)
            {
                timerMonitor.Start();
            }
            else
            {
                timerMonitor.Stop();
            }
        }

        /// <summary>
        /// The cast holds because the timer runs only while SetDevice has seen an EMC_DEVICE_COM.
        /// </summary>
        private void timerMonitor_Tick(object sender, EventArgs e)
        {
            // ReadExistingMonitor empties the device's log, so each piece is appended once.
            string lText = ((EMC_DEVICE_COM)myDevice).ReadExistingMonitor();
            // An empty read leaves the box untouched, so idle ticks do no UI work.
            if (lText.Length > 0)
            {
                textBoxMonitor.AppendText(lText);
            }
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {
            if (myDevice is EMC_DEVICE_COM)
            {
                ((EMC_DEVICE_COM)myDevice).ClearConnectionMonitor();
            }
            // The box is cleared for any device, including one that is not serial.
            textBoxMonitor.Text = "";
        }
    }
}

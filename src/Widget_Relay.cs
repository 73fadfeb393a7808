/*
 * Shows and switches the relay of one phase. The constructor builds the controls and then takes
 * the device. SetPhase picks the phase and reads its state at once. Both buttons go through
 * SwitchRelay, which shows the state read back from GetRelay after a successful set, not the state
 * requested. Every call uses the shared myPhase, and nothing happens while no device is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    /// <summary>
    /// The relay of one phase (Widget_PDU puts one in each column): shows GetRelay(phase) and
    /// switches it with SetRelay(phase, on).
    /// </summary>
    public class Widget_Relay : Widget_EMC
    {
        System.ComponentModel.IContainer components;
        protected int myPhase;
        private Button buttonOn;
        private Button buttonOff;
        private TextBox textBoxRelay;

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
            this.buttonOn = new System.Windows.Forms.Button();
            this.buttonOff = new System.Windows.Forms.Button();
            this.textBoxRelay = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonOn
            // 
            this.buttonOn.Location = new System.Drawing.Point(0, 0);
            this.buttonOn.Name = "buttonOn";
            this.buttonOn.Size = new System.Drawing.Size(50, 23);
            this.buttonOn.TabIndex = 0;
            this.buttonOn.Text = "On";
            this.buttonOn.UseVisualStyleBackColor = true;
            this.buttonOn.Click += new System.EventHandler(this.buttonOn_Click);
            // 
            // buttonOff
            // 
            this.buttonOff.Location = new System.Drawing.Point(54, 0);
            this.buttonOff.Name = "buttonOff";
            this.buttonOff.Size = new System.Drawing.Size(50, 23);
            this.buttonOff.TabIndex = 1;
            this.buttonOff.Text = "Off";
            this.buttonOff.UseVisualStyleBackColor = true;
            this.buttonOff.Click += new System.EventHandler(this.buttonOff_Click);
            // 
            // textBoxRelay
            // 
            this.textBoxRelay.Location = new System.Drawing.Point(0, 27);
            this.textBoxRelay.Name = "textBoxRelay";
            this.textBoxRelay.ReadOnly = true;
            this.textBoxRelay.Size = new System.Drawing.Size(104, 20);
            this.textBoxRelay.TabIndex = 2;
            this.textBoxRelay.TabStop = false;
            this.textBoxRelay.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Widget_Relay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonOn);
            this.Controls.Add(this.buttonOff);
            this.Controls.Add(this.textBoxRelay);
            this.Name = "Widget_Relay";
            this.Size = new System.Drawing.Size(104, 48);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public Widget_Relay(EMC_DEVICE lDevice)
            : base() //call base constructor HERE
        {
            InitializeComponent();
            Name = "Relay";
            // Phase 0 is used until SetPhase picks another.
            myPhase = 0;
            SetDevice(lDevice);
        }

        public void SetPhase(int lPhase)
        {
            // The phase is stored before ShowRelay, which reads the new phase, so the box never
            // shows the previous phase's state.
            myPhase = lPhase;
            ShowRelay();
        }

        public void ShowRelay()
        {
            if (myDevice != null)
            {
                // The text box holds only the last state read; it does not follow the relay
                // between calls.
                textBoxRelay.Text = myDevice.GetRelay(myPhase) ? "Relay ON" : "Relay OFF";
            }
        }

        /// <summary>
        /// lOn true switches the relay on; the text box then reads "Relay ON" only if GetRelay
        /// confirms it.
        /// </summary>
        private void SwitchRelay(bool lOn)
        {
            if (myDevice != null)
            {
                // A refused switch says FAIL; otherwise the box shows the state read back.
                if (myDevice.SetRelay(myPhase, lOn))
                {
                    ShowRelay();
                }
                else
                {
                    textBoxRelay.Text = "FAIL";
                }
            }
        }

        private void buttonOn_Click(object sender, EventArgs e)
        {
            SwitchRelay(true);
        }

        private void buttonOff_Click(object sender, EventArgs e)
        {
            SwitchRelay(false);
        }
    }
}

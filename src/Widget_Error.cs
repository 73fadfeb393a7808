/*
 * Read-only panel that shows a device's last recorded error. SetDevice copies the error time, the
 * error text and the exception details from the device into a disabled date picker and two
 * read-only boxes. The Update button repeats that read on the same device so a newer error
 * appears. The parameterless constructor gives the panel a fresh EMC_DEVICE, so its controls are
 * filled even when no real device is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    public class Widget_Error: UserControl
    {
        private EMC_DEVICE myDevice;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.TextBox textBoxErrorText;
        private System.Windows.Forms.TextBox textBoxErrorExc;

        public Widget_Error()
        {
            InitializeComponent();
            SetDevice(new EMC_DEVICE());
        }

        public Widget_Error(EMC_DEVICE lDevice)
        {
            InitializeComponent();
            SetDevice(lDevice);

        }

        public void SetDevice(EMC_DEVICE lDevice)
        {
            myDevice = lDevice;
            dateTimePicker1.Value = myDevice.GetErrorTime(); 
            textBoxErrorText.Text = myDevice.GetErrorText();
            Exception E = myDevice.GetErrorExc();
            // The box is emptied first because the lines below append to it; when there is no
            // exception it stays blank.
            textBoxErrorExc.Text = "";
            if (E != null)
            {
                textBoxErrorExc.Text += "SOURCE: " + E.Source.ToString() + "\r\n";
                textBoxErrorExc.Text += "MESSAGE: " + E.Message + "\r\n";
                textBoxErrorExc.Text += "STACK: " + E.StackTrace + "\r\n";
            }
        }
        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            // Re-reading from the stored device is what refreshes the view; nothing in this
            // control polls for new errors.
            SetDevice(myDevice);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; child controls are released by the
            // base Dispose through the Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.textBoxErrorText = new System.Windows.Forms.TextBox();
            this.textBoxErrorExc = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(3, 3);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(75, 23);
            this.buttonUpdate.TabIndex = 0;
            this.buttonUpdate.Text = "Update";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Checked = false;
            this.dateTimePicker1.CustomFormat = "MMMM dd, yyyy HH:mm:ss";
            this.dateTimePicker1.Enabled = false;
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker1.Location = new System.Drawing.Point(84, 6);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(671, 20);
            this.dateTimePicker1.TabIndex = 1;
            // 
            // textBoxErrorText
            // 
            this.textBoxErrorText.Location = new System.Drawing.Point(3, 33);
            this.textBoxErrorText.Multiline = true;
            this.textBoxErrorText.Name = "textBoxErrorText";
            this.textBoxErrorText.ReadOnly = true;
            this.textBoxErrorText.Size = new System.Drawing.Size(754, 87);
            this.textBoxErrorText.TabIndex = 2;
            this.textBoxErrorText.WordWrap = false;
            // 
            // textBoxErrorExc
            // 
            this.textBoxErrorExc.Location = new System.Drawing.Point(3, 126);
            this.textBoxErrorExc.Multiline = true;
            this.textBoxErrorExc.Name = "textBoxErrorExc";
            this.textBoxErrorExc.ReadOnly = true;
            this.textBoxErrorExc.Size = new System.Drawing.Size(754, 200);
            this.textBoxErrorExc.TabIndex = 3;
            this.textBoxErrorExc.WordWrap = false;
            // 
            // Widget_Error
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxErrorExc);
            this.Controls.Add(this.textBoxErrorText);
            this.Controls.Add(this.dateTimePicker1);
            this.Controls.Add(this.buttonUpdate);
            this.Name = "Widget_Error";
            this.Size = new System.Drawing.Size(760, 330);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}

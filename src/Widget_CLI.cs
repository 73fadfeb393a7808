/*
 * Gives a device a two-button command panel: the typed text, or the fixed command "I", is sent
 * with the device's myEOL appended, and the reply replaces the contents of the read-only multiline
 * box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WELREVEX_BASE;

namespace WELRATRA
{
    public class Widget_CLI : Widget_EMC 
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonInfo;
        private System.Windows.Forms.TextBox textBoxInfo;
        private System.Windows.Forms.Button buttonSendCommand;
        private System.Windows.Forms.TextBox textBoxCommand;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.buttonInfo = new System.Windows.Forms.Button();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.buttonSendCommand = new System.Windows.Forms.Button();
            this.textBoxCommand = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonInfo
            // 
            this.buttonInfo.Location = new System.Drawing.Point(3, 30);
            this.buttonInfo.Name = "buttonInfo";
            this.buttonInfo.Size = new System.Drawing.Size(117, 23);
            this.buttonInfo.TabIndex = 0;
            this.buttonInfo.Text = "Info Command";
            this.buttonInfo.UseVisualStyleBackColor = true;
            this.buttonInfo.Click += new System.EventHandler(this.buttonInfo_Click);
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.Location = new System.Drawing.Point(126, 32);
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            this.textBoxInfo.Size = new System.Drawing.Size(478, 110);
            this.textBoxInfo.TabIndex = 1;
            // 
            // buttonSendCommand
            // 
            this.buttonSendCommand.Location = new System.Drawing.Point(3, 3);
            this.buttonSendCommand.Name = "buttonSendCommand";
            this.buttonSendCommand.Size = new System.Drawing.Size(117, 23);
            this.buttonSendCommand.TabIndex = 2;
            this.buttonSendCommand.Text = "Send Command";
            this.buttonSendCommand.UseVisualStyleBackColor = true;
            this.buttonSendCommand.Click += new System.EventHandler(this.buttonSendCommand_Click);
            // 
            // textBoxCommand
            // 
            this.textBoxCommand.Location = new System.Drawing.Point(127, 5);
            this.textBoxCommand.Name = "textBoxCommand";
            this.textBoxCommand.Size = new System.Drawing.Size(477, 20);
            this.textBoxCommand.TabIndex = 3;
            // 
            // Widget_CLI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxCommand);
            this.Controls.Add(this.buttonSendCommand);
            this.Controls.Add(this.textBoxInfo);
            this.Controls.Add(this.buttonInfo);
            this.Name = "Widget_CLI";
            this.Size = new System.Drawing.Size(624, 296);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        public Widget_CLI()
            : base()
        {
            InitializeComponent();
            // Name is set after InitializeComponent, replacing the designer's "Widget_CLI".
            Name = "CLI";
        }



        private void buttonInfo_Click(object sender, EventArgs e)
        {
            // myDevice comes from Widget_EMC; while it is null both buttons do nothing.
            if (myDevice != null)
            {
                try
                {
                    textBoxInfo.Text = "";
                    // Refresh repaints the cleared box before the blocking call, so the old reply
                    // is gone while the device answers; any exception shows "Error" instead.
                    textBoxInfo.Refresh();
                    textBoxInfo.Text = myDevice.SendCommandGetResponse("I" + myDevice.myEOL);
                }
                catch
                {
                    textBoxInfo.Text = "Error";
                }
            }
        }

        private void buttonSendCommand_Click(object sender, EventArgs e)
        {
            if (myDevice != null)
            {
                try
                {
                    textBoxInfo.Text = "";
                    textBoxInfo.Refresh();
                    textBoxInfo.Text = myDevice.SendCommandGetResponse(textBoxCommand.Text + myDevice.myEOL);
                }
                catch
                {
                    textBoxInfo.Text = "Error";
                }
            }
        }

    }
}

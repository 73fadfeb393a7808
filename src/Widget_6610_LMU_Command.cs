/*
 * Gives an SSI device page five buttons, each calling one access command on the device and
 * reporting whether the call returned true. Each click handler checks that a device has been set,
 * casts it to EMC_DEVICE_SSI, and hands the boolean result and a fixed label to ShowResult, which
 * writes PASS or FAIL into the response box. The only shared state is myDevice from Widget_EMC,
 * set through SetDevice. Until a device is set, every button does nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    /// <summary>
    /// One button per access command of an SSI device (EMC_DEVICE_SSI.AccessCommand*); the
    /// response box shows PASS or FAIL from the call.
    /// </summary>
    public class Widget_6610_LMU_Command : Widget_EMC
    {
        /// <summary>
        /// Nothing in this class assigns it, so Dispose finds it null and only the base Dispose
        /// runs.
        /// </summary>
        System.ComponentModel.IContainer components;
        private Button buttonSaveCalibration;
        private Button buttonEraseCalibration0;
        private Button buttonEraseCalibration1;
        private Button buttonFlashWrite;
        private Button buttonRunCode;
        /// <summary>
        /// Disabled and out of the tab order, so it only displays results.
        /// </summary>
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
            this.buttonSaveCalibration = new System.Windows.Forms.Button();
            this.buttonEraseCalibration0 = new System.Windows.Forms.Button();
            this.buttonEraseCalibration1 = new System.Windows.Forms.Button();
            this.buttonFlashWrite = new System.Windows.Forms.Button();
            this.buttonRunCode = new System.Windows.Forms.Button();
            this.textBoxResponse = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonSaveCalibration
            // 
            this.buttonSaveCalibration.Location = new System.Drawing.Point(3, 3);
            this.buttonSaveCalibration.Name = "buttonSaveCalibration";
            this.buttonSaveCalibration.Size = new System.Drawing.Size(292, 23);
            this.buttonSaveCalibration.TabIndex = 1000;
            this.buttonSaveCalibration.Text = "Save Calibration";
            this.buttonSaveCalibration.UseVisualStyleBackColor = true;
            this.buttonSaveCalibration.Click += new System.EventHandler(this.buttonSaveCalibration_Click);
            // 
            // buttonEraseCalibration0
            // 
            this.buttonEraseCalibration0.Location = new System.Drawing.Point(3, 29);
            this.buttonEraseCalibration0.Name = "buttonEraseCalibration0";
            this.buttonEraseCalibration0.Size = new System.Drawing.Size(144, 23);
            this.buttonEraseCalibration0.TabIndex = 1001;
            this.buttonEraseCalibration0.Text = "Erase Calibration Page 0";
            this.buttonEraseCalibration0.UseVisualStyleBackColor = true;
            this.buttonEraseCalibration0.Click += new System.EventHandler(this.buttonEraseCalibration0_Click);
            // 
            // buttonEraseCalibration1
            // 
            this.buttonEraseCalibration1.Location = new System.Drawing.Point(151, 29);
            this.buttonEraseCalibration1.Name = "buttonEraseCalibration1";
            this.buttonEraseCalibration1.Size = new System.Drawing.Size(144, 23);
            this.buttonEraseCalibration1.TabIndex = 1002;
            this.buttonEraseCalibration1.Text = "Erase Calibration Page 1";
            this.buttonEraseCalibration1.UseVisualStyleBackColor = true;
            this.buttonEraseCalibration1.Click += new System.EventHandler(this.buttonEraseCalibration1_Click);
            // 
            // buttonFlashWrite
            // 
            this.buttonFlashWrite.Location = new System.Drawing.Point(3, 55);
            this.buttonFlashWrite.Name = "buttonFlashWrite";
            this.buttonFlashWrite.Size = new System.Drawing.Size(144, 23);
            this.buttonFlashWrite.TabIndex = 1003;
            this.buttonFlashWrite.Text = "Flash Write";
            this.buttonFlashWrite.UseVisualStyleBackColor = true;
            this.buttonFlashWrite.Click += new System.EventHandler(this.buttonFlashWrite_Click);
            // 
            // buttonRunCode
            // 
            this.buttonRunCode.Location = new System.Drawing.Point(151, 55);
            this.buttonRunCode.Name = "buttonRunCode";
            this.buttonRunCode.Size = new System.Drawing.Size(144, 23);
            this.buttonRunCode.TabIndex = 1004;
            this.buttonRunCode.Text = "Run Code";
            this.buttonRunCode.UseVisualStyleBackColor = true;
            this.buttonRunCode.Click += new System.EventHandler(this.buttonRunCode_Click);
            // 
            // textBoxResponse
            // 
            this.textBoxResponse.Enabled = false;
            this.textBoxResponse.Location = new System.Drawing.Point(3, 84);
            this.textBoxResponse.Name = "textBoxResponse";
            this.textBoxResponse.Size = new System.Drawing.Size(292, 20);
            this.textBoxResponse.TabIndex = 57;
            this.textBoxResponse.TabStop = false;
            // 
            // Widget_6610_LMU_Command
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonSaveCalibration);
            this.Controls.Add(this.buttonEraseCalibration0);
            this.Controls.Add(this.buttonEraseCalibration1);
            this.Controls.Add(this.buttonFlashWrite);
            this.Controls.Add(this.buttonRunCode);
            this.Controls.Add(this.textBoxResponse);
            this.Name = "Widget_6610_LMU_Command";
            this.Size = new System.Drawing.Size(302, 112);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public Widget_6610_LMU_Command()
            : base() //call base constructor HERE
        {
            InitializeComponent();
            // Set after InitializeComponent, which had set Name to the class name, so "Command" is
            // the name that stays.
            Name = "Command";
        }

        /// <summary>
        /// Replaces the whole box text with the outcome and the label, for example "FAIL: Run
        /// Code". The box keeps the last result until a later click writes a new one.
        /// </summary>
        private void ShowResult(bool lResult, string lCommand)
        {
            if (lResult)
            {
                textBoxResponse.Text = string.Format("PASS: {0}", lCommand);
            }
            else
            {
                textBoxResponse.Text = string.Format("FAIL: {0}", lCommand);
            }
        }

        // The page is only on SSI devices, so the casts below hold for the devices that show it.
        private void buttonSaveCalibration_Click(object sender, EventArgs e)
        {
            if (myDevice != null)
            {
                ShowResult(((EMC_DEVICE_SSI)myDevice).AccessCommandSaveCalibration(), "Save Calibration");
            }
        }

        private void buttonEraseCalibration0_Click(object sender, EventArgs e)
        {
            if (myDevice != null)
            {
                // Both erase buttons share AccessCommandEraseCalibration and differ only in the
                // page number, here 0 and 1 for the handler below.
                ShowResult(((EMC_DEVICE_SSI)myDevice).AccessCommandEraseCalibration(0), "Erase Calibration Page 0");
            }
        }

        private void buttonEraseCalibration1_Click(object sender, EventArgs e)
        {
            if (myDevice != null)
            {
                ShowResult(((EMC_DEVICE_SSI)myDevice).AccessCommandEraseCalibration(1), "Erase Calibration Page 1");
            }
        }

        private void buttonFlashWrite_Click(object sender, EventArgs e)
        {
            if (myDevice != null)
            {
                ShowResult(((EMC_DEVICE_SSI)myDevice).AccessCommandFlashWrite(), "Flash Write");
            }
        }

        private void buttonRunCode_Click(object sender, EventArgs e)
        {
            if (myDevice != null)
            {
                ShowResult(((EMC_DEVICE_SSI)myDevice).AccessCommandRunCode(), "Run Code");
            }
        }
    }
}

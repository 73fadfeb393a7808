using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    /// <summary>
    /// Minimum and maximum readings the device keeps: one column per measurement, laid out left to
    /// right as in Widget_Powers, with an update button spanning them all, and buttons that start,
    /// stop and reset the min/max tracking.
    /// </summary>
    public class Widget_6610_LMU_MinMax : Widget_EMC
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label[] labelRows;
        private System.Windows.Forms.Button buttonMeasure;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.TextBox textBoxResponse;

        // Row names, in the order Read and Supports take them; each is the getter's suffix.
        private static readonly string[] myRowNames = { "MinV", "MinI", "MinP", "MaxV", "MaxI", "MaxP", "MaxQ" };

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelRows = new System.Windows.Forms.Label[myRowNames.Length];
            this.buttonMeasure = new System.Windows.Forms.Button();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.buttonReset = new System.Windows.Forms.Button();
            this.textBoxResponse = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelRows: one per row, beside the text boxes of the columns (26 px apart)
            // 
            for (int l = 0; l < myRowNames.Length; l++)
            {
                this.labelRows[l] = new System.Windows.Forms.Label();
                this.labelRows[l].AutoSize = true;
                this.labelRows[l].Location = new System.Drawing.Point(2, 23 + 26 * l);
                this.labelRows[l].Name = "label" + myRowNames[l];
                this.labelRows[l].Text = myRowNames[l];
                this.Controls.Add(this.labelRows[l]);
            }
            // 
            // buttonMeasure
            // 
            this.buttonMeasure.Location = new System.Drawing.Point(35, 320);
            this.buttonMeasure.Name = "buttonMeasure";
            this.buttonMeasure.Size = new System.Drawing.Size(120, 25);
            this.buttonMeasure.TabIndex = 142;
            this.buttonMeasure.Text = "Update All";
            this.buttonMeasure.UseVisualStyleBackColor = true;
            this.buttonMeasure.Click += new System.EventHandler(this.buttonMeasure_Click);
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(35, 350);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(80, 25);
            this.buttonStart.TabIndex = 143;
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Location = new System.Drawing.Point(120, 350);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(80, 25);
            this.buttonStop.TabIndex = 144;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // buttonReset
            // 
            this.buttonReset.Location = new System.Drawing.Point(205, 350);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(80, 25);
            this.buttonReset.TabIndex = 145;
            this.buttonReset.Text = "Reset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // textBoxResponse
            // 
            this.textBoxResponse.Location = new System.Drawing.Point(290, 352);
            this.textBoxResponse.Name = "textBoxResponse";
            this.textBoxResponse.ReadOnly = true;
            this.textBoxResponse.Size = new System.Drawing.Size(200, 20);
            this.textBoxResponse.TabIndex = 146;
            this.textBoxResponse.TabStop = false;
            // 
            // Widget_6610_LMU_MinMax
            // 
            // No font scaling: the columns are built later, in SetDevice, at these same pixel
            // sizes, so the row labels and buttons must not be scaled away from them.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.buttonMeasure);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.textBoxResponse);
            this.Name = "Widget_6610_LMU_MinMax";
            this.Size = new System.Drawing.Size(728, 380);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// One group box per measurement, and its text boxes by [measurement, row]. Null while no
        /// device is set or the device reports zero measurements.
        /// </summary>
        protected GroupBox[] myMeasurements;
        protected TextBox[,] myReadings;

        public Widget_6610_LMU_MinMax()
        {
            InitializeComponent();
            myMeasurements = null;
            myReadings = null;
            Name = "MinMax";
        }

        private void RemoveMeasurements()
        {
            if (myMeasurements != null)
            {
                for (int l = 0; l < myMeasurements.Length; l++)
                {
                    if (Controls.Contains(myMeasurements[l]))
                    {
                        Controls.Remove(myMeasurements[l]);
                    }
                    myMeasurements[l] = null;
                }
            }
            myMeasurements = null;
            myReadings = null;
        }

        public override void SetDevice(EMC_DEVICE lDevice)
        {
            base.SetDevice(lDevice);

            // As in Widget_Powers: the old columns go first, so a null device or zero
            // measurements leaves none.
            RemoveMeasurements();

            if ((myDevice != null) && (myDevice.num_of_measurements != 0))
            {
                int lCount = myDevice.num_of_measurements;
                myMeasurements = new GroupBox[lCount];
                myReadings = new TextBox[lCount, myRowNames.Length];

                SuspendLayout();

                // Create a column of read-only boxes per measurement

                for (int l = 0; l < lCount; l++)
                {
                    myMeasurements[l] = new GroupBox();
                    myMeasurements[l].SuspendLayout();
                    for (int lRow = 0; lRow < myRowNames.Length; lRow++)
                    {
                        TextBox lBox = new TextBox();
                        lBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                        lBox.Location = new System.Drawing.Point(6, 19 + 26 * lRow);
                        lBox.Name = "textBoxGet" + myRowNames[lRow];
                        lBox.ReadOnly = true;
                        lBox.Size = new System.Drawing.Size(108, 20);
                        lBox.TabStop = false;
                        lBox.Text = "0";
                        lBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                        myReadings[l, lRow] = lBox;
                        myMeasurements[l].Controls.Add(lBox);
                    }
                    myMeasurements[l].Size = new System.Drawing.Size(120, 19 + 26 * myRowNames.Length);
                    // x = 35 + 125 * l; the 35 px margin keeps the row labels visible on the left.
                    myMeasurements[l].Location = new System.Drawing.Point(35 + (myMeasurements[l].Size.Width + 5) * l, 0);
                    myMeasurements[l].Name = String.Format("groupBoxMeasurement{0}", l);
                    myMeasurements[l].TabIndex = l;
                    myMeasurements[l].TabStop = false;
                    myMeasurements[l].Text = myDevice.name_of_measurements[l];
                    myMeasurements[l].ResumeLayout(false);

                    Controls.Add(myMeasurements[l]);
                }

                // Locate the buttons below the columns; the update button spans them all

                int lHeight = myMeasurements[0].Size.Height;
                int lWidth = (myMeasurements[0].Size.Width + 5) * lCount - 5;
                buttonMeasure.Location = new System.Drawing.Point(35, lHeight + 5);
                buttonMeasure.Size = new System.Drawing.Size(lWidth, 25);
                buttonStart.Location = new System.Drawing.Point(35, lHeight + 35);
                buttonStop.Location = new System.Drawing.Point(120, lHeight + 35);
                buttonReset.Location = new System.Drawing.Point(205, lHeight + 35);
                textBoxResponse.Location = new System.Drawing.Point(290, lHeight + 37);
                this.Size = new System.Drawing.Size(Math.Max(35 + lWidth, 495), lHeight + 65);

                ResumeLayout(false);

                // Takes a first reading as soon as the columns exist.
                Measure();
            }
        }

        /// <summary>
        /// Whether the device gives this row for this measurement.
        /// </summary>
        private bool Supports(int lRow, int lPhase)
        {
            switch (lRow)
            {
                case 0: return myDevice.SupportsGetMinV(lPhase);
                case 1: return myDevice.SupportsGetMinI(lPhase);
                case 2: return myDevice.SupportsGetMinP(lPhase);
                case 3: return myDevice.SupportsGetMaxV(lPhase);
                case 4: return myDevice.SupportsGetMaxI(lPhase);
                case 5: return myDevice.SupportsGetMaxP(lPhase);
                default: return myDevice.SupportsGetMaxQ(lPhase);
            }
        }

        private double Read(int lRow, int lPhase)
        {
            switch (lRow)
            {
                case 0: return myDevice.GetMinV(lPhase);
                case 1: return myDevice.GetMinI(lPhase);
                case 2: return myDevice.GetMinP(lPhase);
                case 3: return myDevice.GetMaxV(lPhase);
                case 4: return myDevice.GetMaxI(lPhase);
                case 5: return myDevice.GetMaxP(lPhase);
                default: return myDevice.GetMaxQ(lPhase);
            }
        }

        public void Measure()
        {
            if (myReadings != null)
            {
                // Runs on the UI thread; Refresh shows "Updating..." while the reads block.
                buttonMeasure.Text = "Updating...";
                buttonMeasure.Enabled = false;
                buttonMeasure.Refresh();
                for (int l = 0; l < myReadings.GetLength(0); l++)
                {
                    for (int lRow = 0; lRow < myRowNames.Length; lRow++)
                    {
                        // An unsupported reading shows "NA" rather than an earlier value.
                        if (Supports(lRow, l))
                        {
                            myReadings[l, lRow].Text = String.Format("{0}", Read(lRow, l));
                        }
                        else
                        {
                            myReadings[l, lRow].Text = String.Format("NA");
                        }
                    }
                }
                buttonMeasure.Text = "Update All";
                buttonMeasure.Enabled = true;
            }
        }

        private void buttonMeasure_Click(object sender, EventArgs e)
        {
            // A disabled button ignores the click, so no second update starts while one runs.
            if (buttonMeasure.Enabled)
            {
                Measure();
            }
        }

        /// <summary>
        /// The three commands show PASS or FAIL from the device's answer; the readings are left
        /// for Update All.
        /// </summary>
        private void buttonStart_Click(object sender, EventArgs e)
        {
            if (myDevice != null)
            {
                textBoxResponse.Text = myDevice.StartMinMax() ? "PASS: Min/Max started" : "FAIL";
            }
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            if (myDevice != null)
            {
                textBoxResponse.Text = myDevice.StopMinMax() ? "PASS: Min/Max stopped" : "FAIL";
            }
        }

        private void buttonReset_Click(object sender, EventArgs e)
        {
            if (myDevice != null)
            {
                textBoxResponse.Text = myDevice.ResetMinMax() ? "PASS: Min/Max reset" : "FAIL";
            }
        }
    }
}

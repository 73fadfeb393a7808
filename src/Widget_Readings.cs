using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    /// <summary>
    /// Base of the pages that show readings as Widget_Powers does: one column per measurement,
    /// each reading only where the device supports it ("NA" elsewhere), with an update button
    /// spanning the columns. A page names its rows and may add command buttons below, whose
    /// PASS/FAIL shows in textBoxResponse.
    /// </summary>
    public class Widget_Readings : Widget_EMC
    {
        private System.Windows.Forms.Label[] labelRows;
        private System.Windows.Forms.Button buttonMeasure;
        private System.Windows.Forms.TextBox textBoxResponse;
        private System.Collections.Generic.List<Button> myCommands;

        // Row names, in the order Read and Supports take them; each is the getter's suffix.
        protected string[] myRowNames;

        /// <summary>
        /// One group box per measurement, and its text boxes by [measurement, row]. Null while no
        /// device is set or the device reports zero measurements.
        /// </summary>
        protected GroupBox[] myMeasurements;
        protected TextBox[,] myReadings;

        private void InitializeComponent()
        {
            this.labelRows = new System.Windows.Forms.Label[myRowNames.Length];
            this.buttonMeasure = new System.Windows.Forms.Button();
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
            this.buttonMeasure.Text = "Update All";
            this.buttonMeasure.UseVisualStyleBackColor = true;
            this.buttonMeasure.Click += new System.EventHandler(this.buttonMeasure_Click);
            // 
            // textBoxResponse
            // 
            this.textBoxResponse.Name = "textBoxResponse";
            this.textBoxResponse.ReadOnly = true;
            this.textBoxResponse.Size = new System.Drawing.Size(200, 20);
            this.textBoxResponse.TabStop = false;
            this.textBoxResponse.Visible = false;
            // 
            // Widget_Readings
            // 
            // No font scaling: the columns are built later, in SetDevice, at these same pixel
            // sizes, so the row labels and buttons must not be scaled away from them.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.buttonMeasure);
            this.Controls.Add(this.textBoxResponse);
            this.Size = new System.Drawing.Size(728, 380);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public Widget_Readings(string[] lRowNames)
            : base()
        {
            myRowNames = lRowNames;
            myCommands = new System.Collections.Generic.List<Button>();
            InitializeComponent();
            myMeasurements = null;
            myReadings = null;
        }

        /// <summary>
        /// Adds a command button below the update button; a click shows PASS with lPass or FAIL
        /// from the command, then reads again.
        /// </summary>
        protected void AddCommand(string lName, string lText, Func<bool> lCommand, string lPass)
        {
            Button lButton = new Button();
            lButton.Name = lName;
            lButton.Size = new System.Drawing.Size(lText.Length > 8 ? 120 : 80, 25);
            lButton.Text = lText;
            lButton.UseVisualStyleBackColor = true;
            lButton.Click += delegate
            {
                if (myDevice != null)
                {
                    textBoxResponse.Text = "";
                    textBoxResponse.Refresh();
                    textBoxResponse.Text = lCommand() ? "PASS: " + lPass : "FAIL";
                    Measure();
                }
            };
            myCommands.Add(lButton);
            Controls.Add(lButton);
            textBoxResponse.Visible = true;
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
                        myMeasurements[l].Dispose();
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

                // Locate the buttons below the columns; the update button spans them all, the
                // commands follow in a row with their response after them

                int lHeight = myMeasurements[0].Size.Height;
                int lWidth = (myMeasurements[0].Size.Width + 5) * lCount - 5;
                buttonMeasure.Location = new System.Drawing.Point(35, lHeight + 5);
                buttonMeasure.Size = new System.Drawing.Size(lWidth, 25);
                int lX = 35;
                foreach (Button lButton in myCommands)
                {
                    lButton.Location = new System.Drawing.Point(lX, lHeight + 35);
                    lX += lButton.Size.Width + 5;
                }
                textBoxResponse.Location = new System.Drawing.Point(lX, lHeight + 37);
                int lBottom = (myCommands.Count > 0) ? lHeight + 65 : lHeight + 35;
                this.Size = new System.Drawing.Size(Math.Max(35 + lWidth, lX + 205), lBottom);

                ResumeLayout(false);

                // Takes a first reading as soon as the columns exist.
                Measure();
            }
        }

        /// <summary>
        /// Whether the device gives this row for this measurement.
        /// </summary>
        protected virtual bool Supports(int lRow, int lPhase)
        {
            return false;
        }

        protected virtual double Read(int lRow, int lPhase)
        {
            return 0;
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
    }
}

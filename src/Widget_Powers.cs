/*
 * Panel that holds one Widget_Power per measurement channel of a device, laid out in a single
 * horizontal row with a shared update button beneath it. SetDevice tears down the previous row and
 * builds a new one sized to the device's num_of_measurements. It then resizes the panel and button
 * to fit and takes a first reading. Measure, called from there and from the button, asks each
 * child widget in turn to take its own reading.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    public class Widget_Powers : Widget_EMC
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonMeasure;

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            buttonMeasure = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(2, 204);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(22, 13);
            this.label7.TabIndex = 141;
            this.label7.Text = "PH";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(4, 178);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(20, 13);
            this.label8.TabIndex = 140;
            this.label8.Text = "PF";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(4, 152);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(20, 13);
            this.label5.TabIndex = 139;
            this.label5.Text = "CF";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(10, 126);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(14, 13);
            this.label6.TabIndex = 138;
            this.label6.Text = "S";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 97);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(15, 13);
            this.label3.TabIndex = 137;
            this.label3.Text = "Q";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 74);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(14, 13);
            this.label4.TabIndex = 136;
            this.label4.Text = "P";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(10, 13);
            this.label2.TabIndex = 135;
            this.label2.Text = "I";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(14, 13);
            this.label1.TabIndex = 134;
            this.label1.Text = "V";
            // 
            // buttonMeasure
            // 
            buttonMeasure.Location = new System.Drawing.Point(29, 256);
            buttonMeasure.Name = "buttonMeasure";
            buttonMeasure.Size = new System.Drawing.Size(173, 25);
            buttonMeasure.TabIndex = 142;
            buttonMeasure.Text = "Update All";
            buttonMeasure.UseVisualStyleBackColor = true;
            buttonMeasure.Click += new System.EventHandler(this.buttonMeasure_Click);
            // 
            // Widget_Powers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(buttonMeasure);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(label1);
            this.Name = "Widget_Powers";
            this.Size = new System.Drawing.Size(728, 342);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Null whenever no device with measurements is set; Measure checks for this and then does
        /// nothing.
        /// </summary>
        protected Widget_Power[] myMeasurements;

        public Widget_Powers()
        {
            InitializeComponent();

            InitializeCommon();
        }

        public void InitializeCommon()
        {
            myMeasurements = null;

            // Runs after InitializeComponent, so it replaces the name the designer set.
            Name = "Power";

        }

        private void RemoveMeasurements()
        {
            // Only widgets still in this control's Controls collection are removed and disposed,
            // but every slot is cleared and the array is dropped either way.
            if (myMeasurements != null)
            {
                for (int l = 0; l < myMeasurements.Length; l++)
                {
                    // Each old widget is taken off the panel and disposed so a new device starts
                    // with an empty row.
                    if (Controls.Contains(myMeasurements[l]))
                    {
                        Controls.Remove(myMeasurements[l]);
                        myMeasurements[l].Dispose();
                    }
                    myMeasurements[l] = null;
                }
            }
            myMeasurements = null;
        }

        public override void SetDevice(EMC_DEVICE lDevice)
        {
            base.SetDevice(lDevice);

            RemoveMeasurements();

            // With a null device or zero measurements the old row is still removed, but no new one
            // is built, the panel keeps its current size and no reading is taken.
            if ((myDevice != null) && (myDevice.num_of_measurements != 0))
            {
                myMeasurements = new Widget_Power[myDevice.num_of_measurements];

                SuspendLayout();

                // Create a list of measurement widgets

                for (int l = 0; l < myDevice.num_of_measurements; l++)
                {
                    myMeasurements[l] = new Widget_Power();
                    myMeasurements[l].SetDevice(myDevice);
                    myMeasurements[l].SetMeasurement(l);
                    // Each widget is offset by its width plus a 5-pixel gap after a 25-pixel left
                    // margin; with 200-pixel widgets, index 0 sits at x 25 and index 1 at x 230.
                    myMeasurements[l].Location = new System.Drawing.Point(25 + (myMeasurements[l].Size.Width + 5) * l, 0);
                    myMeasurements[l].Name = String.Format("myLoads_{0}", l);
                    myMeasurements[l].TabIndex = l;

                    Controls.Add(myMeasurements[l]);
                }

                // Locate the update button

                this.Size = new System.Drawing.Size(25 + (myMeasurements[0].Size.Width + 5) * myDevice.num_of_measurements, myMeasurements[0].Size.Height + 35);

                buttonMeasure.Location = new System.Drawing.Point(25, myMeasurements[0].Size.Height + 5);
                // The button spans the whole row: for two 200-pixel widgets it is 205 × 2 − 5 =
                // 405 wide, so it ends at x 430, the right edge of the second widget.
                buttonMeasure.Size = new System.Drawing.Size((myMeasurements[0].Size.Width + 5) * myDevice.num_of_measurements - 5, 25);

                if (myDevice.num_of_measurements > 1)
                {
                    buttonMeasure.Show();
                }
                else
                {
                    buttonMeasure.Hide();
                }

                ResumeLayout(false);

                Measure();

            }
        }
        public void Measure()
        {
            if (myMeasurements != null)
            {
                buttonMeasure.Text = "Updating...";
                buttonMeasure.Enabled = false;
                // Refresh repaints the button now, because the loop below runs on the calling
                // thread and the window may not repaint until it returns.
                buttonMeasure.Refresh();
                for (int l = 0; l < myMeasurements.Length; l++)
                {
                    if (myMeasurements[l] != null)
                    {
                        myMeasurements[l].Measure();
                    }
                }
                buttonMeasure.Text = "Update All";
                buttonMeasure.Enabled = true;
            }
        }
        private void buttonMeasure_Click(object sender, EventArgs e)
        {
            // Checking Enabled skips a click that arrives while an earlier update still has the
            // button marked as busy.
            if (buttonMeasure.Enabled)
            {
                Measure();
            }
        }
    }
}

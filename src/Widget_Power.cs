/*
 * Shows one measurement of an EMC_DEVICE as a column of read-only boxes inside a group box, with
 * an Update button underneath. The bound device comes from the base class through SetDevice. This
 * override then re-applies the stored measurement index, which retitles the group box and takes
 * fresh readings. Measure checks each reading's Supports result for that index and fills each box
 * with either the value or NA.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    public class Widget_Power : Widget_EMC
    {
        /// <summary>
        /// Index of the measurement on display. It sets the group box title from
        /// name_of_measurements and is the argument to every Supports and Get call. It starts at 0.
        /// </summary>
        protected int myLoad;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first, because InitializeCommon reads groupBox1.
        /// </summary>
        public Widget_Power()
        {
            InitializeComponent();
            InitializeCommon();
        }

        public void InitializeCommon()
        {
            myLoad = 0;

            // Shrinks the control to its group box, 120 by 257, instead of the 124 by 260 the
            // designer set.
            this.Size = groupBox1.Size;
        }

        public override void SetDevice(EMC_DEVICE lDevice)
        {
            base.SetDevice(lDevice);

            // SetMeasurement reads myDevice, so it runs only after the base call.
            SetMeasurement(myLoad);
        }

        /// <summary>
        /// Stores the index, titles the group box with that measurement's name (or NA without a
        /// device) and takes readings at once. When a device is bound, lLoad must be a valid index
        /// into name_of_measurements.
        /// </summary>
        public void SetMeasurement(int lLoad)
        {
            myLoad = lLoad;
            if (myDevice != null)
            {
                groupBox1.Text = myDevice.name_of_measurements[lLoad];
            }
            else
            {
                groupBox1.Text = "NA";
            }

            Measure();
        }

        public int GetMeasurement()
        {
            return myLoad;
        }

        /// <summary>
        /// Does nothing without a device, so the boxes keep their previous text. With a device, it
        /// checks each of the eight readings for the current measurement and shows either the value
        /// or NA.
        /// </summary>
        public void Measure()
        {
            if (myDevice != null)
            {
                // The button is disabled and relabelled while the reads run. Refresh repaints it
                // immediately, because the reads below run on the UI thread before any normal
                // repaint could happen.
                buttonMeasure.Text = "Updating...";
                buttonMeasure.Enabled = false;

                buttonMeasure.Refresh();

                if (myDevice.SupportsGetPF(myLoad))
                {
                    textBoxGetPF.Text = String.Format("{0}", myDevice.GetPF(myLoad));
                }
                else
                {
                    textBoxGetPF.Text = String.Format("NA");
                }

                if (myDevice.SupportsGetCF(myLoad))
                {
                    textBoxGetCF.Text = String.Format("{0}", myDevice.GetCF(myLoad));
                }
                else
                {
                    textBoxGetCF.Text = String.Format("NA");
                }

                if (myDevice.SupportsGetPH(myLoad))
                {
                    textBoxGetPH.Text = String.Format("{0}", myDevice.GetPH(myLoad));
                }
                else
                {
                    textBoxGetPH.Text = String.Format("NA");
                }

                if (myDevice.SupportsGetV(myLoad))
                {
                    textBoxGetV.Text = String.Format("{0}", myDevice.GetV(myLoad));
                }
                else
                {
                    textBoxGetV.Text = String.Format("NA");
                }

                if (myDevice.SupportsGetI(myLoad))
                {
                    textBoxGetI.Text = String.Format("{0}", myDevice.GetI(myLoad));
                }
                else
                {
                    textBoxGetI.Text = String.Format("NA");
                }

                if (myDevice.SupportsGetP(myLoad))
                {
                    textBoxGetP.Text = String.Format("{0}", myDevice.GetP(myLoad));
                }
                else
                {
                    textBoxGetP.Text = String.Format("NA");
                }

                if (myDevice.SupportsGetQ(myLoad))
                {
                    textBoxGetQ.Text = String.Format("{0}", myDevice.GetQ(myLoad));
                }
                else
                {
                    textBoxGetQ.Text = String.Format("NA");
                }

                if (myDevice.SupportsGetS(myLoad))
                {
                    textBoxGetS.Text = String.Format("{0}", myDevice.GetS(myLoad));
                }
                else
                {
                    textBoxGetS.Text = String.Format("NA");
                }

                // The label and clickability return only after all eight boxes are filled.
                buttonMeasure.Text = "Update";
                buttonMeasure.Enabled = true;
            }
        }



        private void buttonMeasure_Click(object sender, EventArgs e)
        {
            // Skips the click while Measure has the button disabled.
            if (buttonMeasure.Enabled)
            {
                Measure();
            }
        }




        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxGetP = new System.Windows.Forms.TextBox();
            this.textBoxGetI = new System.Windows.Forms.TextBox();
            this.textBoxGetV = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonMeasure = new System.Windows.Forms.Button();
            this.textBoxGetPH = new System.Windows.Forms.TextBox();
            this.textBoxGetS = new System.Windows.Forms.TextBox();
            this.textBoxGetPF = new System.Windows.Forms.TextBox();
            this.textBoxGetCF = new System.Windows.Forms.TextBox();
            this.textBoxGetQ = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxGetP
            // 
            this.textBoxGetP.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetP.Location = new System.Drawing.Point(6, 71);
            this.textBoxGetP.Name = "textBoxGetP";
            this.textBoxGetP.ReadOnly = true;
            this.textBoxGetP.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetP.TabIndex = 3;
            this.textBoxGetP.TabStop = false;
            this.textBoxGetP.Text = "0";
            this.textBoxGetP.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxGetI
            // 
            this.textBoxGetI.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetI.Location = new System.Drawing.Point(6, 45);
            this.textBoxGetI.Name = "textBoxGetI";
            this.textBoxGetI.ReadOnly = true;
            this.textBoxGetI.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetI.TabIndex = 2;
            this.textBoxGetI.TabStop = false;
            this.textBoxGetI.Text = "0";
            this.textBoxGetI.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxGetV
            // 
            this.textBoxGetV.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetV.Location = new System.Drawing.Point(6, 19);
            this.textBoxGetV.Name = "textBoxGetV";
            this.textBoxGetV.ReadOnly = true;
            this.textBoxGetV.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetV.TabIndex = 1;
            this.textBoxGetV.TabStop = false;
            this.textBoxGetV.Text = "0";
            this.textBoxGetV.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonMeasure);
            this.groupBox1.Controls.Add(this.textBoxGetPH);
            this.groupBox1.Controls.Add(this.textBoxGetS);
            this.groupBox1.Controls.Add(this.textBoxGetPF);
            this.groupBox1.Controls.Add(this.textBoxGetCF);
            this.groupBox1.Controls.Add(this.textBoxGetV);
            this.groupBox1.Controls.Add(this.textBoxGetQ);
            this.groupBox1.Controls.Add(this.textBoxGetP);
            this.groupBox1.Controls.Add(this.textBoxGetI);
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(120, 257);
            this.groupBox1.TabIndex = 111;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Measurement";
            // 
            // buttonMeasure
            // 
            this.buttonMeasure.Location = new System.Drawing.Point(6, 228);
            this.buttonMeasure.Name = "buttonMeasure";
            this.buttonMeasure.Size = new System.Drawing.Size(108, 23);
            this.buttonMeasure.TabIndex = 9;
            this.buttonMeasure.Text = "Update";
            this.buttonMeasure.UseVisualStyleBackColor = true;
            this.buttonMeasure.Click += new System.EventHandler(this.buttonMeasure_Click);
            // 
            // textBoxGetPH
            // 
            this.textBoxGetPH.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetPH.Location = new System.Drawing.Point(6, 201);
            this.textBoxGetPH.Name = "textBoxGetPH";
            this.textBoxGetPH.ReadOnly = true;
            this.textBoxGetPH.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetPH.TabIndex = 8;
            this.textBoxGetPH.TabStop = false;
            this.textBoxGetPH.Text = "0";
            this.textBoxGetPH.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxGetS
            // 
            this.textBoxGetS.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetS.Location = new System.Drawing.Point(6, 123);
            this.textBoxGetS.Name = "textBoxGetS";
            this.textBoxGetS.ReadOnly = true;
            this.textBoxGetS.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetS.TabIndex = 5;
            this.textBoxGetS.TabStop = false;
            this.textBoxGetS.Text = "0";
            this.textBoxGetS.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxGetPF
            // 
            this.textBoxGetPF.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetPF.Location = new System.Drawing.Point(6, 175);
            this.textBoxGetPF.Name = "textBoxGetPF";
            this.textBoxGetPF.ReadOnly = true;
            this.textBoxGetPF.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetPF.TabIndex = 7;
            this.textBoxGetPF.TabStop = false;
            this.textBoxGetPF.Text = "0";
            this.textBoxGetPF.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxGetCF
            // 
            this.textBoxGetCF.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetCF.Location = new System.Drawing.Point(6, 149);
            this.textBoxGetCF.Name = "textBoxGetCF";
            this.textBoxGetCF.ReadOnly = true;
            this.textBoxGetCF.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetCF.TabIndex = 6;
            this.textBoxGetCF.TabStop = false;
            this.textBoxGetCF.Text = "0";
            this.textBoxGetCF.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxGetQ
            // 
            this.textBoxGetQ.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetQ.Location = new System.Drawing.Point(6, 97);
            this.textBoxGetQ.Name = "textBoxGetQ";
            this.textBoxGetQ.ReadOnly = true;
            this.textBoxGetQ.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetQ.TabIndex = 4;
            this.textBoxGetQ.TabStop = false;
            this.textBoxGetQ.Text = "0";
            this.textBoxGetQ.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // Widget_Power
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "Widget_Power";
            this.Size = new System.Drawing.Size(124, 260);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        protected TextBox textBoxGetP;
        protected TextBox textBoxGetI;
        protected TextBox textBoxGetV;
        private GroupBox groupBox1;
        protected TextBox textBoxGetS;
        protected TextBox textBoxGetQ;
        protected TextBox textBoxGetPH;
        protected TextBox textBoxGetPF;
        protected TextBox textBoxGetCF;
        private Button buttonMeasure;
    }
}

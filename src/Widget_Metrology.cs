/*
 * Shows electrical readings from an EMC_DEVICE in a panel of buttons and read-only text boxes,
 * with one button and one box per reading. The numeric selector picks a phase index. Each click
 * handler passes that index to the matching device getter and writes the result into the box under
 * the button. SetDevice binds the device, sets the selector's range from the device's measurement
 * count, and enables each button according to the device's Supports checks. Controls must be built
 * by InitializeComponent before SetDevice runs, because SetDevice writes to them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    public class Widget_Metrology : UserControl
    {
        /// <summary>
        /// Device every reading comes from. It may be null after SetDevice(null), and then every
        /// button is disabled.
        /// </summary>
        EMC_DEVICE myDevice;

        private System.ComponentModel.IContainer components = null;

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
            this.numericUpDownPhase = new System.Windows.Forms.NumericUpDown();
            this.buttonGetS = new System.Windows.Forms.Button();
            this.textBoxGetS = new System.Windows.Forms.TextBox();
            this.buttonGetQ = new System.Windows.Forms.Button();
            this.textBoxGetQ = new System.Windows.Forms.TextBox();
            this.buttonGetP = new System.Windows.Forms.Button();
            this.textBoxGetP = new System.Windows.Forms.TextBox();
            this.buttonGetI = new System.Windows.Forms.Button();
            this.textBoxGetI = new System.Windows.Forms.TextBox();
            this.buttonGetV = new System.Windows.Forms.Button();
            this.textBoxGetV = new System.Windows.Forms.TextBox();
            this.buttonGetPH = new System.Windows.Forms.Button();
            this.textBoxGetPH = new System.Windows.Forms.TextBox();
            this.buttonGetCF = new System.Windows.Forms.Button();
            this.textBoxGetCF = new System.Windows.Forms.TextBox();
            this.buttonGetPF = new System.Windows.Forms.Button();
            this.textBoxGetPF = new System.Windows.Forms.TextBox();
            this.buttonGetLF = new System.Windows.Forms.Button();
            this.textBoxGetLF = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonGetAll = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPhase)).BeginInit();
            this.SuspendLayout();
            // 
            // numericUpDownPhase
            // 
            this.numericUpDownPhase.Location = new System.Drawing.Point(3, 22);
            this.numericUpDownPhase.Maximum = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.numericUpDownPhase.Name = "numericUpDownPhase";
            this.numericUpDownPhase.Size = new System.Drawing.Size(351, 20);
            this.numericUpDownPhase.TabIndex = 110;
            this.numericUpDownPhase.ValueChanged += new System.EventHandler(this.numericUpDownPhase_ValueChanged);
            // 
            // buttonGetS
            // 
            this.buttonGetS.Location = new System.Drawing.Point(231, 169);
            this.buttonGetS.Name = "buttonGetS";
            this.buttonGetS.Size = new System.Drawing.Size(108, 23);
            this.buttonGetS.TabIndex = 109;
            this.buttonGetS.Text = "Get S";
            this.buttonGetS.UseVisualStyleBackColor = true;
            this.buttonGetS.Click += new System.EventHandler(this.buttonGetS_Click);
            // 
            // textBoxGetS
            // 
            this.textBoxGetS.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetS.Location = new System.Drawing.Point(231, 200);
            this.textBoxGetS.Name = "textBoxGetS";
            this.textBoxGetS.ReadOnly = true;
            this.textBoxGetS.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetS.TabIndex = 108;
            this.textBoxGetS.Text = "0";
            this.textBoxGetS.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // buttonGetQ
            // 
            this.buttonGetQ.Location = new System.Drawing.Point(117, 169);
            this.buttonGetQ.Name = "buttonGetQ";
            this.buttonGetQ.Size = new System.Drawing.Size(108, 23);
            this.buttonGetQ.TabIndex = 107;
            this.buttonGetQ.Text = "Get Q";
            this.buttonGetQ.UseVisualStyleBackColor = true;
            this.buttonGetQ.Click += new System.EventHandler(this.buttonGetQ_Click);
            // 
            // textBoxGetQ
            // 
            this.textBoxGetQ.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetQ.Location = new System.Drawing.Point(117, 200);
            this.textBoxGetQ.Name = "textBoxGetQ";
            this.textBoxGetQ.ReadOnly = true;
            this.textBoxGetQ.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetQ.TabIndex = 106;
            this.textBoxGetQ.Text = "0";
            this.textBoxGetQ.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // buttonGetP
            // 
            this.buttonGetP.Location = new System.Drawing.Point(3, 169);
            this.buttonGetP.Name = "buttonGetP";
            this.buttonGetP.Size = new System.Drawing.Size(108, 23);
            this.buttonGetP.TabIndex = 105;
            this.buttonGetP.Text = "Get P";
            this.buttonGetP.UseVisualStyleBackColor = true;
            this.buttonGetP.Click += new System.EventHandler(this.buttonGetP_Click);
            // 
            // textBoxGetP
            // 
            this.textBoxGetP.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetP.Location = new System.Drawing.Point(3, 200);
            this.textBoxGetP.Name = "textBoxGetP";
            this.textBoxGetP.ReadOnly = true;
            this.textBoxGetP.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetP.TabIndex = 104;
            this.textBoxGetP.Text = "0";
            this.textBoxGetP.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // buttonGetI
            // 
            this.buttonGetI.Location = new System.Drawing.Point(3, 108);
            this.buttonGetI.Name = "buttonGetI";
            this.buttonGetI.Size = new System.Drawing.Size(108, 23);
            this.buttonGetI.TabIndex = 103;
            this.buttonGetI.Text = "Get I";
            this.buttonGetI.UseVisualStyleBackColor = true;
            this.buttonGetI.Click += new System.EventHandler(this.buttonGetI_Click);
            // 
            // textBoxGetI
            // 
            this.textBoxGetI.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetI.Location = new System.Drawing.Point(3, 139);
            this.textBoxGetI.Name = "textBoxGetI";
            this.textBoxGetI.ReadOnly = true;
            this.textBoxGetI.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetI.TabIndex = 102;
            this.textBoxGetI.Text = "0";
            this.textBoxGetI.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // buttonGetV
            // 
            this.buttonGetV.Location = new System.Drawing.Point(3, 48);
            this.buttonGetV.Name = "buttonGetV";
            this.buttonGetV.Size = new System.Drawing.Size(108, 23);
            this.buttonGetV.TabIndex = 101;
            this.buttonGetV.Text = "Get V";
            this.buttonGetV.UseVisualStyleBackColor = true;
            this.buttonGetV.Click += new System.EventHandler(this.buttonGetV_Click);
            // 
            // textBoxGetV
            // 
            this.textBoxGetV.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetV.Location = new System.Drawing.Point(3, 79);
            this.textBoxGetV.Name = "textBoxGetV";
            this.textBoxGetV.ReadOnly = true;
            this.textBoxGetV.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetV.TabIndex = 100;
            this.textBoxGetV.Text = "0";
            this.textBoxGetV.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // buttonGetPH
            // 
            this.buttonGetPH.Location = new System.Drawing.Point(231, 108);
            this.buttonGetPH.Name = "buttonGetPH";
            this.buttonGetPH.Size = new System.Drawing.Size(108, 23);
            this.buttonGetPH.TabIndex = 123;
            this.buttonGetPH.Text = "Get PH";
            this.buttonGetPH.UseVisualStyleBackColor = true;
            this.buttonGetPH.Click += new System.EventHandler(this.buttonGetPH_Click);
            // 
            // textBoxGetPH
            // 
            this.textBoxGetPH.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetPH.Location = new System.Drawing.Point(231, 139);
            this.textBoxGetPH.Name = "textBoxGetPH";
            this.textBoxGetPH.ReadOnly = true;
            this.textBoxGetPH.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetPH.TabIndex = 122;
            this.textBoxGetPH.Text = "0";
            this.textBoxGetPH.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // buttonGetCF
            // 
            this.buttonGetCF.Location = new System.Drawing.Point(345, 108);
            this.buttonGetCF.Name = "buttonGetCF";
            this.buttonGetCF.Size = new System.Drawing.Size(108, 23);
            this.buttonGetCF.TabIndex = 121;
            this.buttonGetCF.Text = "Get CF";
            this.buttonGetCF.UseVisualStyleBackColor = true;
            this.buttonGetCF.Click += new System.EventHandler(this.buttonGetCF_Click);
            // 
            // textBoxGetCF
            // 
            this.textBoxGetCF.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetCF.Location = new System.Drawing.Point(345, 139);
            this.textBoxGetCF.Name = "textBoxGetCF";
            this.textBoxGetCF.ReadOnly = true;
            this.textBoxGetCF.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetCF.TabIndex = 120;
            this.textBoxGetCF.Text = "0";
            this.textBoxGetCF.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // buttonGetPF
            // 
            this.buttonGetPF.Location = new System.Drawing.Point(345, 169);
            this.buttonGetPF.Name = "buttonGetPF";
            this.buttonGetPF.Size = new System.Drawing.Size(108, 23);
            this.buttonGetPF.TabIndex = 119;
            this.buttonGetPF.Text = "Get PF";
            this.buttonGetPF.UseVisualStyleBackColor = true;
            this.buttonGetPF.Click += new System.EventHandler(this.buttonGetPF_Click);
            // 
            // textBoxGetPF
            // 
            this.textBoxGetPF.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetPF.Location = new System.Drawing.Point(345, 200);
            this.textBoxGetPF.Name = "textBoxGetPF";
            this.textBoxGetPF.ReadOnly = true;
            this.textBoxGetPF.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetPF.TabIndex = 118;
            this.textBoxGetPF.Text = "0";
            this.textBoxGetPF.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // buttonGetLF
            // 
            this.buttonGetLF.Location = new System.Drawing.Point(345, 48);
            this.buttonGetLF.Name = "buttonGetLF";
            this.buttonGetLF.Size = new System.Drawing.Size(108, 23);
            this.buttonGetLF.TabIndex = 117;
            this.buttonGetLF.Text = "Get LF";
            this.buttonGetLF.UseVisualStyleBackColor = true;
            this.buttonGetLF.Click += new System.EventHandler(this.buttonGetLF_Click);
            // 
            // textBoxGetLF
            // 
            this.textBoxGetLF.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxGetLF.Location = new System.Drawing.Point(345, 79);
            this.textBoxGetLF.Name = "textBoxGetLF";
            this.textBoxGetLF.ReadOnly = true;
            this.textBoxGetLF.Size = new System.Drawing.Size(108, 20);
            this.textBoxGetLF.TabIndex = 116;
            this.textBoxGetLF.Text = "0";
            this.textBoxGetLF.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(141, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 125;
            this.label1.Text = "Device Phase";
            // 
            // buttonGetAll
            // 
            this.buttonGetAll.Location = new System.Drawing.Point(3, 226);
            this.buttonGetAll.Name = "buttonGetAll";
            this.buttonGetAll.Size = new System.Drawing.Size(450, 23);
            this.buttonGetAll.TabIndex = 126;
            this.buttonGetAll.Text = "Get All";
            this.buttonGetAll.UseVisualStyleBackColor = true;
            this.buttonGetAll.Click += new System.EventHandler(this.buttonGetAll_Click);
            // 
            // Widget_Metrology
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonGetAll);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonGetPH);
            this.Controls.Add(this.textBoxGetPH);
            this.Controls.Add(this.buttonGetCF);
            this.Controls.Add(this.textBoxGetCF);
            this.Controls.Add(this.buttonGetPF);
            this.Controls.Add(this.textBoxGetPF);
            this.Controls.Add(this.buttonGetLF);
            this.Controls.Add(this.textBoxGetLF);
            this.Controls.Add(this.numericUpDownPhase);
            this.Controls.Add(this.buttonGetS);
            this.Controls.Add(this.textBoxGetS);
            this.Controls.Add(this.buttonGetQ);
            this.Controls.Add(this.textBoxGetQ);
            this.Controls.Add(this.buttonGetP);
            this.Controls.Add(this.textBoxGetP);
            this.Controls.Add(this.buttonGetI);
            this.Controls.Add(this.textBoxGetI);
            this.Controls.Add(this.buttonGetV);
            this.Controls.Add(this.textBoxGetV);
            this.Name = "Widget_Metrology";
            this.Size = new System.Drawing.Size(921, 259);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPhase)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private NumericUpDown numericUpDownPhase;
        private Button buttonGetS;
        protected TextBox textBoxGetS;
        private Button buttonGetQ;
        protected TextBox textBoxGetQ;
        private Button buttonGetP;
        protected TextBox textBoxGetP;
        private Button buttonGetI;
        protected TextBox textBoxGetI;
        private Button buttonGetV;
        protected TextBox textBoxGetV;
        private Button buttonGetPH;
        protected TextBox textBoxGetPH;
        private Button buttonGetCF;
        protected TextBox textBoxGetCF;
        private Button buttonGetPF;
        protected TextBox textBoxGetPF;
        private Button buttonGetLF;
        protected TextBox textBoxGetLF;
        private Label label1;
        private Button buttonGetAll;

        /// <summary>
        /// Builds the controls first, because SetDevice writes to them, then binds a newly
        /// constructed EMC_DEVICE.
        /// </summary>
        public Widget_Metrology()
        {
            InitializeComponent();
            myDevice = new EMC_DEVICE();
            SetDevice(myDevice);
        }

        /// <summary>
        /// Binds the given device, which may be null.
        /// </summary>
        public Widget_Metrology(EMC_DEVICE lDevice)
        {
            InitializeComponent();
            SetDevice(lDevice);
        }

        /// <summary>
        /// Replaces the bound device and works out which buttons can be used. Each reading button
        /// is enabled from the device's Supports check for the selected phase. That phase is always
        /// 0 here, so the enabled states describe phase 0 until SetDevice runs again.
        /// </summary>
        public void SetDevice(EMC_DEVICE lDevice)
        {
            myDevice = lDevice;
            buttonGetAll.Enabled = (myDevice != null);
            if (myDevice != null)
            {
                // Resetting to 0 keeps the selection inside the new range. For a device with 4
                // measurements, Maximum becomes 3, so phases 0 through 3 can be chosen.
                numericUpDownPhase.Value = 0;
                numericUpDownPhase.Maximum = myDevice.num_of_measurements - 1;

                buttonGetV.Enabled = myDevice.SupportsGetV((int)numericUpDownPhase.Value);
                buttonGetI.Enabled = myDevice.SupportsGetI((int)numericUpDownPhase.Value);
                buttonGetP.Enabled = myDevice.SupportsGetP((int)numericUpDownPhase.Value);
                buttonGetQ.Enabled = myDevice.SupportsGetQ((int)numericUpDownPhase.Value);
                buttonGetS.Enabled = myDevice.SupportsGetS((int)numericUpDownPhase.Value);
                buttonGetLF.Enabled = myDevice.SupportsGetLF((int)numericUpDownPhase.Value);
                buttonGetPH.Enabled = myDevice.SupportsGetPH((int)numericUpDownPhase.Value);
                buttonGetCF.Enabled = myDevice.SupportsGetCF((int)numericUpDownPhase.Value);
                buttonGetPF.Enabled = myDevice.SupportsGetPF((int)numericUpDownPhase.Value);
            }
            else
            {
                // With no device only phase 0 can be selected, and no reading button is enabled.
                numericUpDownPhase.Maximum = 0;
                buttonGetV.Enabled = false;
                buttonGetI.Enabled = false;
                buttonGetP.Enabled = false;
                buttonGetQ.Enabled = false;
                buttonGetS.Enabled = false;
                buttonGetLF.Enabled = false;
                buttonGetPH.Enabled = false;
                buttonGetCF.Enabled = false;
                buttonGetPF.Enabled = false;
            }
        }

        /// <summary>
        /// A phase change does nothing here. Each click handler reads the selected phase at the
        /// moment it runs.
        /// </summary>
        private void numericUpDownPhase_ValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The LF getter takes no phase argument, so its result does not depend on the selected
        /// phase.
        /// </summary>
        private void buttonGetLF_Click(object sender, EventArgs e)
        {
            textBoxGetLF.Text = String.Format("{0}", myDevice.GetLF());
        }

        /// <summary>
        /// Each single-reading handler casts the selected decimal phase to int, calls the matching
        /// getter and shows the result through String.Format with a plain placeholder.
        /// </summary>
        private void buttonGetPF_Click(object sender, EventArgs e)
        {
            textBoxGetPF.Text = String.Format("{0}", myDevice.GetPF((int)numericUpDownPhase.Value));
        }

        private void buttonGetCF_Click(object sender, EventArgs e)
        {
            textBoxGetCF.Text = String.Format("{0}", myDevice.GetCF((int)numericUpDownPhase.Value));
        }

        private void buttonGetPH_Click(object sender, EventArgs e)
        {
            textBoxGetPH.Text = String.Format("{0}", myDevice.GetPH((int)numericUpDownPhase.Value));
        }

        private void buttonGetV_Click(object sender, EventArgs e)
        {
            textBoxGetV.Text = String.Format("{0}", myDevice.GetV((int)numericUpDownPhase.Value));
        }

        private void buttonGetI_Click(object sender, EventArgs e)
        {
            textBoxGetI.Text = String.Format("{0}", myDevice.GetI((int)numericUpDownPhase.Value));
        }

        private void buttonGetP_Click(object sender, EventArgs e)
        {
            textBoxGetP.Text = String.Format("{0}", myDevice.GetP((int)numericUpDownPhase.Value));
        }

        private void buttonGetQ_Click(object sender, EventArgs e)
        {
            textBoxGetQ.Text = String.Format("{0}", myDevice.GetQ((int)numericUpDownPhase.Value));
        }

        private void buttonGetS_Click(object sender, EventArgs e)
        {
            textBoxGetS.Text = String.Format("{0}", myDevice.GetS((int)numericUpDownPhase.Value));
        }

        /// <summary>
        /// Fills all nine boxes for the current phase in one click. It calls every getter without
        /// checking the per-reading Supports results and is enabled whenever a device is bound.
        /// </summary>
        private void buttonGetAll_Click(object sender, EventArgs e)
        {
            textBoxGetLF.Text = String.Format("{0}", myDevice.GetLF());
            textBoxGetPF.Text = String.Format("{0}", myDevice.GetPF((int)numericUpDownPhase.Value));
            textBoxGetCF.Text = String.Format("{0}", myDevice.GetCF((int)numericUpDownPhase.Value));
            textBoxGetPH.Text = String.Format("{0}", myDevice.GetPH((int)numericUpDownPhase.Value));
            textBoxGetV.Text = String.Format("{0}", myDevice.GetV((int)numericUpDownPhase.Value));
            textBoxGetI.Text = String.Format("{0}", myDevice.GetI((int)numericUpDownPhase.Value));
            textBoxGetP.Text = String.Format("{0}", myDevice.GetP((int)numericUpDownPhase.Value));
            textBoxGetQ.Text = String.Format("{0}", myDevice.GetQ((int)numericUpDownPhase.Value));
            textBoxGetS.Text = String.Format("{0}", myDevice.GetS((int)numericUpDownPhase.Value));
        }
    }
}

namespace WELRATRA
{
    partial class Widget_6610_SAG_Alarms
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// One row per register: its name, 24 check boxes (bit 23 on the left, bit 0 on the
        /// right) named prefix plus bit index as Controls.Find expects, then its Get and Set
        /// buttons. STATUS is read-only, so its row has no Set button.
        /// </summary>
        private void InitializeComponent()
        {
            string[] lPrefixes = { "STATUS", "STICKY", "SET", "RESET", "MASK0_", "MASK4_", "MASK6_", "MASK7_", "MASK10_" };
            string[] lTitles = { "STATUS", "STICKY", "SET", "RESET", "MASK0", "MASK4", "MASK6", "MASK7", "MASK10" };
            System.EventHandler[] lGetHandlers = {
                this.buttonGetSTATUS_Click, this.buttonGetSTICKY_Click, this.buttonGetSET_Click,
                this.buttonGetRESET_Click, this.buttonGetMASK0_Click, this.buttonGetMASK4_Click,
                this.buttonGetMASK6_Click, this.buttonGetMASK7_Click, this.buttonGetMASK10_Click };
            System.EventHandler[] lSetHandlers = {
                null, this.buttonSetSTICKY_Click, this.buttonSetSET_Click,
                this.buttonSetRESET_Click, this.buttonSetMASK0_Click, this.buttonSetMASK4_Click,
                this.buttonSetMASK6_Click, this.buttonSetMASK7_Click, this.buttonSetMASK10_Click };
            System.Windows.Forms.CheckBox[,] lBoxes = new System.Windows.Forms.CheckBox[lPrefixes.Length, 24];
            this.SuspendLayout();
            // 
            // bit numbers above the columns
            // 
            for (int i = 0; i < 24; i++)
            {
                System.Windows.Forms.Label lBit = new System.Windows.Forms.Label();
                lBit.Location = new System.Drawing.Point(70 + 22 * (23 - i), 3);
                lBit.Name = "labelBit" + i;
                lBit.Size = new System.Drawing.Size(22, 13);
                lBit.Text = i.ToString();
                this.Controls.Add(lBit);
            }
            // 
            // one row per register
            // 
            for (int r = 0; r < lPrefixes.Length; r++)
            {
                int lY = 20 + 30 * r;

                System.Windows.Forms.Label lTitle = new System.Windows.Forms.Label();
                lTitle.Location = new System.Drawing.Point(3, lY + 4);
                lTitle.Name = "label" + lTitles[r];
                lTitle.Size = new System.Drawing.Size(64, 13);
                lTitle.Text = lTitles[r];
                this.Controls.Add(lTitle);

                for (int i = 0; i < 24; i++)
                {
                    lBoxes[r, i] = new System.Windows.Forms.CheckBox();
                    lBoxes[r, i].Location = new System.Drawing.Point(72 + 22 * (23 - i), lY);
                    lBoxes[r, i].Name = "checkBox" + lPrefixes[r] + i;
                    lBoxes[r, i].Size = new System.Drawing.Size(20, 20);
                    lBoxes[r, i].TabIndex = 100 * r + i;
                    lBoxes[r, i].UseVisualStyleBackColor = true;
                    this.Controls.Add(lBoxes[r, i]);
                }

                System.Windows.Forms.Button lGet = new System.Windows.Forms.Button();
                lGet.Location = new System.Drawing.Point(604, lY - 2);
                lGet.Name = "buttonGet" + lTitles[r];
                lGet.Size = new System.Drawing.Size(60, 23);
                lGet.TabIndex = 100 * r + 24;
                lGet.Text = "Get";
                lGet.UseVisualStyleBackColor = true;
                lGet.Click += lGetHandlers[r];
                this.Controls.Add(lGet);

                if (lSetHandlers[r] != null)
                {
                    System.Windows.Forms.Button lSet = new System.Windows.Forms.Button();
                    lSet.Location = new System.Drawing.Point(668, lY - 2);
                    lSet.Name = "buttonSet" + lTitles[r];
                    lSet.Size = new System.Drawing.Size(60, 23);
                    lSet.TabIndex = 100 * r + 25;
                    lSet.Text = "Set";
                    lSet.UseVisualStyleBackColor = true;
                    lSet.Click += lSetHandlers[r];
                    this.Controls.Add(lSet);
                }
            }
            // The constructor checks these three before any Get.
            this.checkBoxSTICKY0 = lBoxes[1, 0];
            this.checkBoxSTICKY1 = lBoxes[1, 1];
            this.checkBoxSTICKY2 = lBoxes[1, 2];
            // 
            // Widget_6610_SAG_Alarms
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "Widget_6610_SAG_Alarms";
            this.Size = new System.Drawing.Size(734, 20 + 30 * lPrefixes.Length);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxSTICKY0;
        private System.Windows.Forms.CheckBox checkBoxSTICKY1;
        private System.Windows.Forms.CheckBox checkBoxSTICKY2;
    }
}

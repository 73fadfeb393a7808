/*
 * Mirrors a set of 24-bit device registers onto groups of 24 checkboxes, so the user can read and
 * edit alarm status, sticky, set, reset and mask bits. Each Get method calls myDevice.GetRegister
 * with a fixed register number and sets one checkbox per bit (0 to 23), using GetBit to test each
 * bit. Each Set method packs the checked state of its group into a word and writes it with
 * myDevice.SetRegister, then calls the matching Get so the boxes show what the device returns. The
 * button click handlers only forward to these methods, and no other state is shared between calls.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WELRATRA

{
    public partial class Widget_6610_SAG_Alarms : Widget_EMC
    {
        /// <summary>
        /// Builds the designer controls first, since the checkbox lookups elsewhere in this file
        /// only find controls once InitializeComponent has created them. The widget is then named
        /// "Alarms".
        /// </summary>
        public Widget_6610_SAG_Alarms()
        {
            InitializeComponent();
            this.Name = "Alarms";

            // Ticks sticky bits 0, 1 and 2 on screen only. The device register is not written
            // until SetSTICKY runs, and a GetSTICKY call before that overwrites these ticks.
            checkBoxSTICKY2.Checked = true;
            checkBoxSTICKY1.Checked = true;
            checkBoxSTICKY0.Checked = true;
        }

        /// <summary>
        /// Reads register 78 and shows it on checkBoxSTATUS0 to checkBoxSTATUS23. This group also
        /// changes colour: a set bit turns its box red and a clear bit returns it to the default
        /// control colour. There is no matching Set method for this group, so it is only refreshed
        /// from the device.
        /// </summary>
        public void GetSTATUS()
        {
            uint getReg = 0;
            bool result;
            // getReg starts at 0 and is passed by reference, so the loop decodes whatever value
            // GetRegister leaves in it.
            myDevice.GetRegister(78, ref getReg);

            for (int i = 0; i < 24; i++)
            {
                result = GetBit(getReg, i);
                // Find searches nested containers (the true argument) for a control with this
                // exact name. Every name from checkBoxSTATUS0 to checkBoxSTATUS23 must exist as a
                // CheckBox, because the result is cast and used without a null check.
                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxSTATUS" + i, true).FirstOrDefault();
                if (result)
                {
                    tempCheckBox.Checked = true;
                    tempCheckBox.BackColor = Color.Red;
                }
                else
                {
                    tempCheckBox.Checked = false;
                    tempCheckBox.BackColor = SystemColors.Control;
                }
            }
        }

        /// <summary>
        /// Reads register 21 into checkBoxSTICKY0 to checkBoxSTICKY23, ticking exactly the bits
        /// that are set, with no colour change. The ticks are overwritten, so the constructor
        /// defaults are lost after this call.
        /// </summary>
        public void GetSTICKY()
        {
            uint getReg = 0;
            bool result;
            myDevice.GetRegister(21, ref getReg);

            for (int i = 0; i < 24; i++)
            {
                result = GetBit(getReg, i);
                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxSTICKY" + i, true).FirstOrDefault();
                if (result)
                {
                    tempCheckBox.Checked = true;
                }
                else
                {
                    tempCheckBox.Checked = false;
                }
            }
        }

        /// <summary>
        /// Reads register 81 into the checkBoxSET group, one box per bit from 0 to 23.
        /// </summary>
        public void GetSET()
        {
            uint getReg = 0;
            bool result;
            myDevice.GetRegister(81, ref getReg);

            for (int i = 0; i < 24; i++)
            {
                result = GetBit(getReg, i);
                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxSET" + i, true).FirstOrDefault();
                if (result)
                {
                    tempCheckBox.Checked = true;
                }
                else
                {
                    tempCheckBox.Checked = false;
                }
            }
        }

        /// <summary>
        /// Reads register 84 into the checkBoxRESET group, one box per bit from 0 to 23.
        /// </summary>
        public void GetRESET()
        {
            uint getReg = 0;
            bool result;
            myDevice.GetRegister(84, ref getReg);

            for (int i = 0; i < 24; i++)
            {
                result = GetBit(getReg, i);
                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxRESET" + i, true).FirstOrDefault();
                if (result)
                {
                    tempCheckBox.Checked = true;
                }
                else
                {
                    tempCheckBox.Checked = false;

                }
            }
        }

        /// <summary>
        /// Reads register 6 into the checkBoxMASK0_ group. The mask readers differ only in register
        /// and name prefix: MASK4 uses 9, MASK6 uses 12, MASK7 uses 15 and MASK10 uses 18.
        /// </summary>
        public void GetMASK0()
        {
            uint getReg = 0;
            bool result;
            myDevice.GetRegister(6, ref getReg);

            for (int i = 0; i < 24; i++)
            {
                result = GetBit(getReg, i);
                // The underscore after MASK0 keeps names such as checkBoxMASK0_1 apart from the
                // MASK10 group.
                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxMASK0_" + i, true).FirstOrDefault();
                if (result)
                {
                    tempCheckBox.Checked = true;
                }
                else
                {
                    tempCheckBox.Checked = false;
                }

            }
        }

        /// <summary>
        /// Reads register 9 into the checkBoxMASK4_ boxes.
        /// </summary>
        public void GetMASK4()
        {
            uint getReg = 0;
            bool result;
            myDevice.GetRegister(9, ref getReg);

            for (int i = 0; i < 24; i++)
            {
                result = GetBit(getReg, i);
                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxMASK4_" + i, true).FirstOrDefault();
                if (result)
                {
                    tempCheckBox.Checked = true;
                }
                else
                {
                    tempCheckBox.Checked = false;
                }

            }
        }

        /// <summary>
        /// Reads register 12 into the checkBoxMASK6_ boxes.
        /// </summary>
        public void GetMASK6()
        {
            uint getReg = 0;
            bool result;
            myDevice.GetRegister(12, ref getReg);

            for (int i = 0; i < 24; i++)
            {
                result = GetBit(getReg, i);
                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxMASK6_" + i, true).FirstOrDefault();
                if (result)
                {
                    tempCheckBox.Checked = true;
                }
                else
                {
                    tempCheckBox.Checked = false;
                }

            }
        }

        /// <summary>
        /// Reads register 15 into the checkBoxMASK7_ boxes.
        /// </summary>
        public void GetMASK7()
        {
            uint getReg = 0;
            bool result;
            myDevice.GetRegister(15, ref getReg);

            for (int i = 0; i < 24; i++)
            {
                result = GetBit(getReg, i);
                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxMASK7_" + i, true).FirstOrDefault();
                if (result)
                {
                    tempCheckBox.Checked = true;
                }
                else
                {
                    tempCheckBox.Checked = false;

                }
            }
        }

        /// <summary>
        /// Reads register 18 into the checkBoxMASK10_ boxes.
        /// </summary>
        public void GetMASK10()
        {
            uint getReg = 0;
            bool result;
            myDevice.GetRegister(18, ref getReg);

            for (int i = 0; i < 24; i++)
            {
                result = GetBit(getReg, i);
                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxMASK10_" + i, true).FirstOrDefault();
                if (result)
                {
                    tempCheckBox.Checked = true;
                }
                else
                {
                    tempCheckBox.Checked = false;
                }

            }
        }

        /// <summary>
        /// Builds the register value from the checkBoxSTICKY boxes, with box i giving bit i. For
        /// example, if only boxes 0 and 2 are ticked, setReg becomes 1 | 4 = 5. Bits 24 to 31 are
        /// always 0. The value is written to register 21 and read back at once.
        /// </summary>
        public void SetSTICKY()
        {
            Int32 setReg = 0x00000000;
            for (int i = 0; i < 24; i++)
            {

                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxSTICKY" + i, true).FirstOrDefault();
                if (tempCheckBox.Checked)
                {
                    // Shifting 1 left by i for i from 0 to 23 stays positive in an Int32, so the
                    // later cast to uint keeps the same bit pattern.
                    setReg |= 1 << i;
                }
                else
                {
                    setReg |= (0 << i);
                }
            }
            myDevice.SetRegister(21, (uint)setReg);
            // Reading back replaces the user's ticks with the device's value, so any bit the
            // device does not store shows as cleared.
            GetSTICKY();
        }

        /// <summary>
        /// Writes the checkBoxSET bits to register 81 and then re-reads both SET and STATUS. The
        /// status boxes and their red colouring therefore show the device state after the write.
        /// </summary>
        public void SetSET()
        {
            Int32 setReg = 0x00000000;
            for (int i = 0; i < 24; i++)
            {

                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxSET" + i, true).FirstOrDefault();
                if (tempCheckBox.Checked)
                {
                    setReg |= 1 << i;
                }
                else
                {
                    setReg |= (0 << i);
                }
            }
            myDevice.SetRegister(81, (uint)setReg);
            GetSET();
            GetSTATUS();
        }

        /// <summary>
        /// Writes the checkBoxRESET bits to register 84. It then re-reads RESET and STATUS in the
        /// same way as SetSET.
        /// </summary>
        public void SetRESET()
        {
            Int32 setReg = 0x00000000;
            for (int i = 0; i < 24; i++)
            {

                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxRESET" + i, true).FirstOrDefault();
                if (tempCheckBox.Checked)
                {
                    setReg |= 1 << i;
                }
                else
                {
                    setReg |= (0 << i);
                }
            }
            myDevice.SetRegister(84, (uint)setReg);
            GetRESET();
            GetSTATUS();
        }

        /// <summary>
        /// Packs the checkBoxMASK0_ boxes into register 6 and reads the register back. The other
        /// mask writers follow the same pattern with their own registers.
        /// </summary>
        public void SetMASK0()
        {
            Int32 setReg = 0x00000000;
            for (int i = 0; i < 24; i++)
            {

                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxMASK0_" + i, true).FirstOrDefault();
                if (tempCheckBox.Checked)
                {
                    setReg |= 1 << i;
                }
                else
                {
                    setReg |= (0 << i);
                }
            }
            myDevice.SetRegister(6, (uint)setReg);
            GetMASK0();

        }

        /// <summary>
        /// Packs the checkBoxMASK4_ boxes into register 9 and reads it back.
        /// </summary>
        public void SetMASK4()
        {
            Int32 setReg = 0x00000000;
            for (int i = 0; i < 24; i++)
            {

                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxMASK4_" + i, true).FirstOrDefault();
                if (tempCheckBox.Checked)
                {
                    setReg |= 1 << i;
                }
                else
                {
                    setReg |= (0 << i);
                }
            }
            myDevice.SetRegister(9, (uint)setReg);
            GetMASK4();

        }

        /// <summary>
        /// Packs the checkBoxMASK6_ boxes into register 12 and reads it back.
        /// </summary>
        public void SetMASK6()
        {
            Int32 setReg = 0x00000000;
            for (int i = 0; i < 24; i++)
            {

                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxMASK6_" + i, true).FirstOrDefault();
                if (tempCheckBox.Checked)
                {
                    setReg |= 1 << i;
                }
                else
                {
                    setReg |= (0 << i);

                }
            }
            myDevice.SetRegister(12, (uint)setReg);
            GetMASK6();

        }

        /// <summary>
        /// Packs the checkBoxMASK7_ boxes into register 15 and reads it back.
        /// </summary>
        public void SetMASK7()
        {
            Int32 setReg = 0x00000000;
            for (int i = 0; i < 24; i++)
            {

                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxMASK7_" + i, true).FirstOrDefault();
                if (tempCheckBox.Checked)
                {
                    setReg |= 1 << i;
                }
                else
                {
                    setReg |= (0 << i);
                }
            }
            myDevice.SetRegister(15, (uint)setReg);
            GetMASK7();

        }

        /// <summary>
        /// Packs the checkBoxMASK10_ boxes into register 18 and reads it back.
        /// </summary>
        public void SetMASK10()
        {
            Int32 setReg = 0x00000000;
            for (int i = 0; i < 24; i++)
            {

                CheckBox tempCheckBox = (CheckBox)this.Controls.Find("checkBoxMASK10_" + i, true).FirstOrDefault();
                if (tempCheckBox.Checked)
                {
                    setReg |= 1 << i;
                }
                else
                {
                    setReg |= (0 << i);
                }
            }
            myDevice.SetRegister(18, (uint)setReg);
            GetMASK10();

        }

        /// <summary>
        /// Returns true when the given bit of variable is 1. For example, with variable = 5 (binary
        /// 101), bit 2 gives mask 4 and 4 &amp; 5 = 4, so the result is true. Bit 1 gives mask 2
        /// and 2 &amp; 5 = 0, so the result is false. Callers in this file only pass bits 0 to 23.
        /// </summary>
        public bool GetBit(uint variable, int bit)
        {
            int mask = 0x00000000;
            int result = 0;
            mask |= 1 << bit;
            // The uint is reinterpreted as int, so the AND works on the same 32-bit pattern.
            result = (mask & (int)variable);
            if (mask == result)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Each Get button runs one read for its group. The device register is then the only source
        /// for those boxes.
        /// </summary>
        private void buttonGetSTATUS_Click(object sender, EventArgs e)
        {
            GetSTATUS();
        }

        private void buttonGetSTICKY_Click(object sender, EventArgs e)
        {
            GetSTICKY();
        }

        private void buttonGetSET_Click(object sender, EventArgs e)
        {
            GetSET();
        }

        private void buttonGetRESET_Click(object sender, EventArgs e)
        {
            GetRESET();
        }

        private void buttonGetMASK0_Click(object sender, EventArgs e)
        {
            GetMASK0();
        }

        private void buttonGetMASK4_Click(object sender, EventArgs e)
        {
            GetMASK4();
        }

        private void buttonGetMASK6_Click(object sender, EventArgs e)
        {
            GetMASK6();
        }

        private void buttonGetMASK7_Click(object sender, EventArgs e)
        {
            GetMASK7();
        }

        private void buttonGetMASK10_Click(object sender, EventArgs e)
        {
            GetMASK10();
        }


        /// <summary>
        /// Each Set button writes its group from the current ticks and then refreshes the group
        /// from the device.
        /// </summary>
        private void buttonSetSTICKY_Click(object sender, EventArgs e)
        {
            SetSTICKY();
        }

        private void buttonSetSET_Click(object sender, EventArgs e)
        {
            SetSET();
        }

        private void buttonSetRESET_Click(object sender, EventArgs e)
        {
            SetRESET();
        }

        private void buttonSetMASK0_Click(object sender, EventArgs e)
        {
            SetMASK0();
        }

        private void buttonSetMASK4_Click(object sender, EventArgs e)
        {
            SetMASK4();
        }

        private void buttonSetMASK6_Click(object sender, EventArgs e)
        {
            SetMASK6();
        }

        private void buttonSetMASK7_Click(object sender, EventArgs e)
        {
            SetMASK7();
        }

        private void buttonSetMASK10_Click(object sender, EventArgs e)
        {
            SetMASK10();
        }

    }
}

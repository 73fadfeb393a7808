/*
 * Shows live readings for every measurement channel of an EMC_DEVICE. SetDevice tears down the old
 * controls and builds one column per channel, each with Vrms, Irms, Power and PF boxes and a
 * Widget_Relay. The controls get fixed names that UpdatePhase later looks up. Once started with
 * StartMonitor, a timer refreshes one channel per tick in turn and keeps going only while the
 * device stays open. Readings come from the device's one-argument GetV, GetI, GetP and GetPF.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WELRATRA
{
    public class Widget_PDU : UserControl
    {
        private IContainer components;
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Read by both SetDevice and every timer tick; replacing it through SetDevice rebuilds the
        /// columns to match.
        /// </summary>
        private EMC_DEVICE myDevice;
        /// <summary>
        /// Index of the channel refreshed on the latest tick, kept in 0 to num_of_measurements - 1
        /// by the modulo in the tick handler.
        /// </summary>
        private int phase_tick;

        protected override void Dispose(bool disposing)
        {
            // components owns timer1, so disposing the widget disposes the timer too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer starts at 500 ms, but the first tick that finds the device open switches it to
        /// 50 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            base.SuspendLayout();
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Name = "Widget_PDU";
            base.Size = new System.Drawing.Size(835, 297);
            base.ResumeLayout(false);
        }


        public Widget_PDU()
            : base()
        {
            InitializeComponent();
            phase_tick = 0;
            // With no argument the widget builds its columns for a new, default EMC_DEVICE.
            SetDevice(new EMC_DEVICE());
        }

        public Widget_PDU(EMC_DEVICE lDevice):base()
        {
            InitializeComponent();
            phase_tick = 0;
            SetDevice(lDevice);
        }

        public void SetDevice(EMC_DEVICE lDevice)
        {
            myDevice = lDevice;
            // Children are disposed from the last index down; disposing a control also removes it
            // from Controls, so walking upward would skip entries.
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                Controls[i].Dispose();
            }
            Controls.Clear();
            // The widget stays hidden if the device is null or building fails; the empty catch
            // swallows the error, and only a full build reaches Show.
            Hide();

            if (myDevice != null)
            {

                try
                {
                    GroupBox myGroupBox = null;
                    GroupBox myGroupBoxVR = null;
                    GroupBox myGroupBoxIR = null;
                    GroupBox myGroupBoxPO = null;
                    GroupBox myGroupBoxPF = null;
                    TextBox myTextboxVR = null;
                    TextBox myTextboxIR = null;
                    TextBox myTextboxPO = null;
                    TextBox myTextboxPF = null;
                    int myX = 5;
                    int myY = 0;

                    Size mySize = Size;
                    // Columns share the current width: at 835 pixels and 3 channels each is 835 /
                    // 3 - 5 = 273 wide, and myX steps by 278, giving columns at 5, 283 and 561.
                    // Zero channels throw here, and the catch below absorbs it.
                    int width = mySize.Width / myDevice.num_of_measurements - 5;

                    SuspendLayout();
                    for (int i = 0; i < myDevice.num_of_measurements; i++)
                    {
                        myGroupBox = new GroupBox();
                        myGroupBoxVR = new GroupBox();
                        myGroupBoxIR = new GroupBox();
                        myGroupBoxPO = new GroupBox();
                        myGroupBoxPF = new GroupBox();
                        myTextboxVR = new TextBox();   
                        myTextboxIR = new TextBox();   
                        myTextboxPO = new TextBox();
                        myTextboxPF = new TextBox();
                        // Each column gets its own relay widget bound to the same device; SetPhase
                        // below ties it to this channel.
                        Widget_Relay myRelayWidget = new Widget_Relay(lDevice);

                        myGroupBox.SuspendLayout();
                        myGroupBoxVR.SuspendLayout();
                        myGroupBoxIR.SuspendLayout();
                        myGroupBoxPO.SuspendLayout();
                        myGroupBoxPF.SuspendLayout();

                        this.Controls.Add(myGroupBox);

                        myGroupBox.BackColor = Color.Transparent;
                        myGroupBox.Controls.Add(myGroupBoxVR);
                        myGroupBox.Controls.Add(myGroupBoxIR);
                        myGroupBox.Controls.Add(myGroupBoxPO);
                        myGroupBox.Controls.Add(myGroupBoxPF);
                        myGroupBox.Controls.Add(myRelayWidget);

                        myGroupBox.Location = new System.Drawing.Point(myX, myY);
                        // UpdatePhase finds the column by this name, so the index in it must match
                        // the phase number.
                        myGroupBox.Name = string.Format("groupBoxPH{0}", i);
                        myGroupBox.Size = new System.Drawing.Size(width, 270 + 120);
                        myGroupBox.Text = string.Format("Phase {0}", i);

                        // The relay is centred horizontally in the column, below the four boxes
                        // that end at y 235, inside a column 390 high.
                        myRelayWidget.Location = new Point(width / 2 - myRelayWidget.Size.Width / 2, 240);
                        myRelayWidget.SetPhase(i);
                        myRelayWidget.Name = string.Format("widget_Relay{0}", i);

                        myGroupBoxPF.BackColor = Color.Transparent;
                        myGroupBoxPF.Controls.Add(myTextboxPF);
                        myGroupBoxPF.Location = new System.Drawing.Point(5, 185);
                        // Inner names repeat across columns; lookups are made within one column's
                        // Controls, so they do not clash.
                        myGroupBoxPF.Name = string.Format("groupBoxPF");
                        myGroupBoxPF.Size = new System.Drawing.Size(width - 10, 50);
                        myGroupBoxPF.Text = "PF";
        
                        myTextboxPF.Location = new System.Drawing.Point(5, 20);
                        myTextboxPF.Name = "textBoxPF";
                        myTextboxPF.ReadOnly = true;
                        myTextboxPF.Size = new System.Drawing.Size(width - 20, 20);

                        myGroupBoxPO.BackColor = Color.Transparent;
                        myGroupBoxPO.Controls.Add(myTextboxPO);
                        myGroupBoxPO.Location = new System.Drawing.Point(5, 130);
                        myGroupBoxPO.Name = "groupBoxPO";
                        myGroupBoxPO.Size = new System.Drawing.Size(width - 10, 50);
                        myGroupBoxPO.Text = "Power";
        
                        myTextboxPO.Location = new System.Drawing.Point(5, 20);
                        myTextboxPO.Name = "textBoxPO";
                        myTextboxPO.ReadOnly = true;
                        myTextboxPO.Size = new System.Drawing.Size(width - 20, 20);

                        myGroupBoxIR.BackColor = Color.Transparent;
                        myGroupBoxIR.Controls.Add(myTextboxIR);
                        myGroupBoxIR.Location = new System.Drawing.Point(5, 75);
                        myGroupBoxIR.Name = "groupBoxIR";
                        myGroupBoxIR.Size = new System.Drawing.Size(width - 10, 50);
                        myGroupBoxIR.Text = "Irms";

                        myTextboxIR.Location = new System.Drawing.Point(5, 20);
                        myTextboxIR.Name = "textBoxIR";
                        myTextboxIR.ReadOnly = true;
                        myTextboxIR.Size = new System.Drawing.Size(width - 20, 20);

                        myGroupBoxVR.BackColor = Color.Transparent;
                        myGroupBoxVR.Controls.Add(myTextboxVR);
                        // Sub-boxes stack from y 20 in steps of 55: Vrms, Irms, Power, then PF at
                        // 185.
                        myGroupBoxVR.Location = new System.Drawing.Point(5, 20);
                        myGroupBoxVR.Name = "groupBoxVR";
                        myGroupBoxVR.Size = new System.Drawing.Size(width - 10, 50);
                        myGroupBoxVR.Text = "Vrms";

                        myTextboxVR.Location = new System.Drawing.Point(5, 20);
                        myTextboxVR.Name = "textBoxVR";
                        myTextboxVR.ReadOnly = true;
                        myTextboxVR.Size = new System.Drawing.Size(width - 20, 20);
                        myGroupBox.ResumeLayout(false);
                        myGroupBoxVR.ResumeLayout(false);
                        myGroupBoxIR.ResumeLayout(false);
                        myGroupBoxPO.ResumeLayout(false);
                        myGroupBoxPF.ResumeLayout(false);
                        myGroupBox.PerformLayout();
                        myGroupBoxVR.PerformLayout();
                        myGroupBoxIR.PerformLayout();
                        myGroupBoxPO.PerformLayout();
                        myGroupBoxPF.PerformLayout();
                        myX += myGroupBox.Size.Width + 5;
                    }
                    ResumeLayout(false);
                    PerformLayout();
                    Show();
                    Refresh();
                }
                catch { }
            }
        }

        public void StartMonitor()
        {
            // Restarts with the current interval, which is 50 ms after any tick has found the
            // device open, not the initial 500.
            StartMonitor(timer1.Interval);
        }

        public void StartMonitor(int ms)
        {
            timer1.Interval = ms;
            timer1.Start();
        }
        
        public void StopMonitor()
        {
            timer1.Stop();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopping first means the 50 ms countdown begins only after the update finishes; the
            // timer restarts only if the device is still open, so a closed device ends polling
            // until StartMonitor is called again.
            StopMonitor();
            if (myDevice != null && myDevice.IsOpen)
            {
                // The index advances before the update, so with 3 channels and phase_tick at 0 the
                // ticks refresh channels 1, 2, 0, 1 and so on.
                phase_tick = (phase_tick + 1) % myDevice.num_of_measurements;
                UpdatePhase(phase_tick);
                StartMonitor(50);
            }

        }

        public void UpdatePhase(int phase)
        {
            GroupBox mPHGroup = null;
            GroupBox mSubGroup = null;
            TextBox mVariableBox = null;

            // phase must have a column built by SetDevice; otherwise a lookup returns null and the
            // next member access throws.
            mPHGroup = Controls[string.Format("groupBoxPH{0}", phase)] as GroupBox;

            mSubGroup = mPHGroup.Controls["groupBoxVR"] as GroupBox;
            mVariableBox = mSubGroup.Controls["textBoxVR"] as TextBox;
            // Each value uses the default double format, for example "230 Volts"; PF gets no unit.
            mVariableBox.Text = string.Format("{0} Volts", myDevice.GetV(phase));

            mSubGroup = mPHGroup.Controls["groupBoxIR"] as GroupBox;
            mVariableBox = mSubGroup.Controls["textBoxIR"] as TextBox;
            mVariableBox.Text = string.Format("{0} Amps", myDevice.GetI(phase));

            mSubGroup = mPHGroup.Controls["groupBoxPO"] as GroupBox;
            mVariableBox = mSubGroup.Controls["textBoxPO"] as TextBox;
            mVariableBox.Text = string.Format("{0} Watts", myDevice.GetP(phase));

            mSubGroup = mPHGroup.Controls["groupBoxPF"] as GroupBox;
            mVariableBox = mSubGroup.Controls["textBoxPF"] as TextBox;
            mVariableBox.Text = string.Format("{0}", myDevice.GetPF(phase));


        }
    }
}

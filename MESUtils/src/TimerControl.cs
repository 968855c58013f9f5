using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Threading;

namespace MESUtils
{
    public partial class TimerControl : UserControl
    {
        private TimeSpan mTimeSpan;
        public int Interval { get; set; } = 1000;
        private System.Threading.Timer mTimer;

        public TimerControl()
        {
            InitializeComponent();
            // Initialize mTimeSpan to zero, and create the system Timer that calls timerCallback periodically once started.
            mTimeSpan = new TimeSpan();
            mTimer = new System.Threading.Timer(timerCallback, null, Timeout.Infinite, Interval);

            // Calculate the size of the string using the TextRenderer class.
            Size size = TextRenderer.MeasureText(mTimeSpan.ToString(), this.Font);

            // We Add a small amount of padding to ensure the box is properly wrapping text.
            this.Width = size.Width + 20;
            this.Height = size.Height + 20;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The 10,10 offset matches the 20-pixel padding added in the constructor.
            e.Graphics.DrawString(mTimeSpan.ToString(), this.Font, Brushes.Black, new PointF(10, 10));
        }

        public void Start()
        {
            if (ResetWhenStart)
            {
                mTimeSpan = TimeSpan.Zero;
            }
            // A due time of 0 fires the first tick at once, so the display shows one Interval as
            // soon as Start runs.
            mTimer.Change(0, Interval);
        }

        public void Stop()
        {
            // mTimeSpan is kept, so a later Start resumes counting unless ResetWhenStart is set.
            mTimer.Change(Timeout.Infinite, Interval);
        }

        /// <summary>
        /// Runs on a thread-pool thread, so Refresh goes through Invoke to the UI thread. One
        /// TimeSpan tick is 100 ns, so 10000 * Interval ticks equals Interval ms; 1000 gives
        /// 10,000,000 ticks, one second.
        /// </summary>
        private void timerCallback(object state)
        {
            // Increment the TimeSpan by Interval milliseconds.
            mTimeSpan = mTimeSpan.Add(new TimeSpan(10000 * Interval));

            // Refresh the component once it has a window to draw in.
            if (IsHandleCreated)
            {
                this.Invoke(new Action(() => Refresh()));
            }
        }

        public TimeSpan GetTimeSpan()
        {
            return mTimeSpan;
        }

        public bool ResetWhenStart { get; set; }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                mTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TimerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TimerControl";
            this.Size = new System.Drawing.Size(215, 42);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

/*
 * Keeps a form raised and keyboard focus held in one text box until Stop is called. Start sets up
 * a 50 ms timer and a focus handler, and saves the form's TopMost flag and the box's Enabled flag
 * in shared static fields. Stop undoes all of this from those fields. A caller on a non-UI thread
 * stays blocked in Start until Stop signals mEvent.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace MESUtils
{
    public static class MandatoryInput
    {
        static System.Windows.Forms.Timer sTimer;
        static Form sForm;
        static TextBox sTextBox;
        static bool sTopMost;

        public static void Start(TextBox textbox)
        {
            //找出父表单
            Form f = FindControlFormParent(textbox);
            if (f == null)
            {
                throw new Exception("No form found!!!");
            }
            Start(f, textbox);
        }

        public static void Start(Form form, TextBox textbox)
        {
            if (form.InvokeRequired)
            {
                // A Stop with no caller waiting left the event set; clear it so this call waits.
                mEvent.Reset();
                form.Invoke((Action)delegate
                {
                    Start(form, textbox);
                });
                // Blocks this background thread until Stop sets the event, so the caller only
                // resumes once input has ended.
                mEvent.WaitOne();
                return;
            }

            // A second Start while one is active returns at once, so the first box's saved state
            // is not overwritten.
            if (sTimer != null)
                return;

            sTimer = new System.Windows.Forms.Timer();
            sTimer.Interval = 50;
            sTimer.Tick += MTimer_Tick;
            sTimer.Start();

            textbox.LostFocus += Textbox_LostFocus;

            // Tag holds the original Enabled flag so Stop can restore it after the box is forced
            // enabled here.
            textbox.Tag = textbox.Enabled;
            textbox.Text = "";
            textbox.Enabled = true;
            textbox.Focus();
            sTopMost = form.TopMost;
            sForm = form;
            sTextBox = textbox;
        }

        /// <summary>
        /// Walks up the Parent chain and returns null for a null or parentless control.
        /// </summary>
        static Form FindControlFormParent(Control c)
        {
            if (c == null)
                return null;

            if (c.Parent == null)
                return null;

            if (c.Parent is Form)
                return (Form)c.Parent;

            return FindControlFormParent(c.Parent);
        }

        static void Textbox_LostFocus(object sender, EventArgs e)
        {
            ((TextBox)sender).Focus();
        }

        static void MTimer_Tick(object sender, EventArgs e)
        {
            // Turning TopMost off, bringing the form to front and turning it back on raises the
            // form again on every tick, about 20 times a second.
            sForm.TopMost = false;
            sForm.BringToFront();
            sForm.TopMost = true;
            sForm.Activate();
        }


        static AutoResetEvent mEvent = new AutoResetEvent(false);
        public static void Stop()
        {
            // Needs a prior Start, since sForm and sTimer are used without checks.
            if (sForm.InvokeRequired)
            {
                sForm.Invoke((Action)delegate
                {
                    Stop();
                });
                return;
            }

            sTimer.Dispose();
            sTimer = null;

            sTextBox.LostFocus -= Textbox_LostFocus;
            object wasEnabled = sTextBox.Tag;
            if (wasEnabled != null)
            {
                sTextBox.Enabled = (bool)wasEnabled;
            }
            sForm.TopMost = sTopMost;

            // Releases a background caller waiting in Start; with no waiter the event stays set
            // until the next Start resets it.
            mEvent.Set();
        }
    }
}

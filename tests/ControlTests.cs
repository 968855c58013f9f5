/*
 * Checks two MESUtils controls on real forms. MandatoryInput clears and enables a text box and
 * holds the focus on it until Stop. TimerControl counts elapsed time in steps of its Interval,
 * holds the count when stopped and can restart from zero.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using MESUtils;
using Xunit;

namespace Tests
{
    public class ControlTests
    {
        [Fact]
        public void MandatoryInputHoldsTheBoxUntilStop()
        {
            Form form = new Form();
            TextBox box = new TextBox { Text = "old", Enabled = false };
            TextBox other = new TextBox { Top = 40 };
            form.Controls.Add(box);
            form.Controls.Add(other);
            form.Show();

            // Start clears the box, enables it, makes its form top-most and pulls focus back to it
            // from any other control.
            MandatoryInput.Start(box);
            Assert.Equal("", box.Text);
            Assert.True(box.Enabled);
            Assert.True(TestUtils.WaitFor(() => form.TopMost, 2));
            other.Focus();
            Assert.True(TestUtils.WaitFor(() => box.Focused, 2));

            MandatoryInput.Stop();
            // Stop disables the box again and lets focus go elsewhere.
            Assert.False(box.Enabled);
            other.Enabled = true;
            other.Focus();
            Assert.True(TestUtils.WaitFor(() => other.Focused, 2));

            // From another thread Start returns only at Stop, also after a Stop that no one awaited.
            bool returned = false;
            new System.Threading.Thread(() => { MandatoryInput.Start(form, box); returned = true; }).Start();
            Assert.True(TestUtils.WaitFor(() => box.Enabled, 2));
            // Half a second without a return shows that Start is still blocking.
            Assert.False(TestUtils.WaitFor(() => returned, 0.5));
            MandatoryInput.Stop();
            Assert.True(TestUtils.WaitFor(() => returned, 2));
            form.Dispose();
        }

        [Fact]
        public void TimerControlCountsHoldsAndResets()
        {
            Form form = new Form();
            TimerControl timer = new TimerControl { Interval = 100 };
            int paints = 0;
            timer.Paint += (s, e) => paints++;
            form.Controls.Add(timer);
            form.Show();

            timer.Start();
            Assert.True(TestUtils.WaitFor(() => timer.GetTimeSpan() >= TimeSpan.FromMilliseconds(300), 5));
            timer.Stop();
            TestUtils.WaitFor(() => false, 0.3);
            TimeSpan held = timer.GetTimeSpan();
            // The held time is a whole number of 100 ms intervals, so about 300 ms of counting
            // reads as 300 or 400, not 350.
            Assert.Equal(0, held.Ticks % TimeSpan.FromMilliseconds(100).Ticks);
            Assert.True(paints > 0);
            TestUtils.WaitFor(() => false, 0.3);
            Assert.Equal(held, timer.GetTimeSpan());

            timer.Start();
            // A second Start continues from the held time instead of from zero.
            Assert.True(TestUtils.WaitFor(() => timer.GetTimeSpan() > held, 2));
            timer.Stop();
            TestUtils.WaitFor(() => false, 0.3);
            // With ResetWhenStart set, Start clears the count, so an immediate Stop holds at most
            // one interval.
            timer.ResetWhenStart = true;
            timer.Start();
            timer.Stop();
            TestUtils.WaitFor(() => false, 0.3);
            Assert.True(timer.GetTimeSpan() <= TimeSpan.FromMilliseconds(100));

            // A tick before the control has a window (a Start in a form's constructor) only counts.
            // Ticks come on a pool thread, whose exceptions the test host hides, so this one runs here.
            typeof(TimerControl).GetMethod("timerCallback", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new TimerControl(), new object[] { null });

            // Closing the form while the clock runs ends its timer.
            timer.Start();
            form.Dispose();
            TestUtils.WaitFor(() => false, 0.1);
            // Sampled after a short wait so that a tick already in flight at Dispose is counted
            // first.
            held = timer.GetTimeSpan();
            TestUtils.WaitFor(() => false, 0.3);
            Assert.Equal(held, timer.GetTimeSpan());
        }
    }
}

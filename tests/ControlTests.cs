using System;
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

            MandatoryInput.Start(box);
            Assert.Equal("", box.Text);
            Assert.True(box.Enabled);
            Assert.True(TestUtils.WaitFor(() => form.TopMost, 2));
            other.Focus();
            Assert.True(TestUtils.WaitFor(() => box.Focused, 2));

            MandatoryInput.Stop();
            Assert.False(box.Enabled);
            form.TopMost = false;
            other.Enabled = true;
            other.Focus();
            Assert.True(TestUtils.WaitFor(() => other.Focused, 2));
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
            Assert.Equal(0, held.Ticks % TimeSpan.FromMilliseconds(100).Ticks);
            Assert.True(paints > 0);
            TestUtils.WaitFor(() => false, 0.3);
            Assert.Equal(held, timer.GetTimeSpan());

            timer.Start();
            Assert.True(TestUtils.WaitFor(() => timer.GetTimeSpan() > held, 2));
            timer.Stop();
            TestUtils.WaitFor(() => false, 0.3);
            timer.ResetWhenStart = true;
            timer.Start();
            timer.Stop();
            TestUtils.WaitFor(() => false, 0.3);
            Assert.True(timer.GetTimeSpan() <= TimeSpan.FromMilliseconds(100));
            form.Dispose();
        }
    }
}

/*
 * Base for every wizard step: a 775 by 434 control with a bold title and a text label. AddButton
 * and AddLabel place controls on a shared layout. MoveTo swaps one step for another inside
 * Program.form.plStatus and records the step index there. Subclasses pass their title and text to
 * this constructor and add their own controls afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SUA
{
    /// <summary>
    /// One step of the wizard in MainForm's status panel: a title and one line of text.
    /// </summary>
    public class Screen : UserControl
    {
        protected Label labTitle;
        protected Label labText;

        public Screen(string title, string text)
        {
            this.labTitle = new Label();
            this.labText = new Label();
            this.SuspendLayout();
            // 
            // labTitle
            // 
            this.labTitle.Font = new Font("Microsoft YaHei UI", 18F, FontStyle.Bold);
            this.labTitle.Location = new Point(60, 40);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new Size(650, 45);
            this.labTitle.Text = title;
            // 
            // labText
            // 
            this.labText.Font = new Font("Microsoft YaHei UI", 10F);
            this.labText.Location = new Point(60, 100);
            this.labText.Name = "labText";
            this.labText.Size = new Size(650, 60);
            this.labText.Text = text;
            // 
            // Screen
            // 
            this.BackColor = Color.FromArgb(228, 228, 226);
            this.Controls.Add(this.labTitle);
            this.Controls.Add(this.labText);
            this.Size = new Size(775, 434);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// All buttons share y 360 and a 120 by 40 size, so only x varies. At x 600 the right edge
        /// is at 720 inside the 775-wide screen, and the pair at 450 and 600 leaves a 30-pixel gap.
        /// </summary>
        protected Button AddButton(string name, string text, int x, EventHandler click)
        {
            Button button = new Button();
            button.Font = new Font("Microsoft YaHei UI", 10F);
            button.Location = new Point(x, 360);
            button.Name = name;
            button.Size = new Size(120, 40);
            button.Text = text;
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Labels line up at x 60 with the title and text, 650 wide, at the caller's y.
        /// </summary>
        protected Label AddLabel(string name, int y)
        {
            Label label = new Label();
            label.Font = new Font("Microsoft YaHei UI", 10F, FontStyle.Bold);
            label.Location = new Point(60, y);
            label.Name = name;
            label.Size = new Size(650, 25);
            this.Controls.Add(label);
            return label;
        }

        /// <summary>
        /// Makes next the current step, in this screen's place.
        /// </summary>
        protected void MoveTo(int index, Control next)
        {
            // The index is set before the add, so code that runs when next gets its parent, such
            // as Restore0.OnParentChanged, already sees the new value. next goes to the panel
            // origin because it takes this screen's whole place.
            Program.form.mCurrentIndex = index;
            next.Location = new Point(0, 0);
            // Remove only detaches this screen without disposing it, so the same instance can be
            // added again later.
            Program.form.plStatus.Controls.Remove(this);
            Program.form.plStatus.Controls.Add(next);
        }
    }
}

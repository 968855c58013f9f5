/*
 * Last restore step; Finish calls Program.form.CloseForm.
 */
using System;
using System.Windows.Forms;

namespace SUA.RestoreUI
{
    public class Restore3 : Screen
    {
        private Button btnNext;

        public Restore3() : base("Restore successful", "Your data is back on your phone.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.btnNext = AddButton("btnNext", "Finish", 600, new EventHandler(this.btnNext_Click));
            this.Name = "Restore3";
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            Program.form.CloseForm();
        }
    }
}

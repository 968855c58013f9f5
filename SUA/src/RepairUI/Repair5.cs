/*
 * Final repair step; Finish calls Program.form.CloseForm.
 */
using System;
using System.Windows.Forms;

namespace SUA.RepairUI
{
    public class Repair5 : Screen
    {
        private Button btnNext;

        public Repair5() : base("Repair successful", "Your phone's software has been repaired.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.btnNext = AddButton("btnNext", "Finish", 600, new EventHandler(this.btnNext_Click));
            this.Name = "Repair5";
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            Program.form.CloseForm();
        }
    }
}

/*
 * Reports a finished update; its one button, labelled Finish, closes the main form through
 * Program.form.CloseForm.
 */
using System;
using System.Windows.Forms;

namespace SUA.UpdateUI
{
    public class Update6 : Screen
    {
        private Button btnNext;

        public Update6() : base("Update successful", "Your phone's software is up to date.")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.btnNext = AddButton("btnNext", "Finish", 600, new EventHandler(this.btnNext_Click));
            this.Name = "Update6";
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            Program.form.CloseForm();
        }
    }
}

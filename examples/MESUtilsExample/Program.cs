/*
 * Exercises the MESUtils API from the command line. The login check decides whether to go on; then
 * a station check, a station result, unit info and a computed password are printed for the PSN in
 * the second argument. Finally a small form runs MandatoryInput and TimerControl until Enter is
 * pressed.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MESUtils;

namespace MESUtilsExample
{
    /// <summary>
    /// Usage: MESUtilsExample.exe INI_FILE PSN
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string psn = args[1];
            FormUserCheck login = new FormUserCheck(new Config(Path.GetFullPath(args[0])));
            // A false result means the login was refused or its dialog was closed, so nothing else
            // runs.
            if (!login.ShowDialogIfNeed())
            {
                Console.WriteLine("Login refused.");
                return;
            }
            Console.WriteLine("Work mode: " + login.GetWorkMode());

            string errMsg;
            Console.WriteLine("CheckStation: " + login.CheckStation(psn, out errMsg) + " " + errMsg);
            Console.WriteLine("SetStation: " + login.SetStation(psn, true, out errMsg) + " " + errMsg);
            // Checking again after SetStation shows whether the recorded pass now blocks the unit.
            Console.WriteLine("CheckStation: " + login.CheckStation(psn, out errMsg) + " " + errMsg);
            try
            {
                string imei, wifi, bt, sn;
                bool ok = login.GetAllInfo(psn, out imei, out wifi, out bt, out sn, out errMsg);
                Console.WriteLine("GetAllInfo: " + ok + " SN=" + sn + " IMEI=" + imei + " WIFI=" + wifi + " BT=" + bt + " " + errMsg);
            }
            catch (Exception ex)
            {
                Console.WriteLine("GetAllInfo: " + ex.Message);
            }
            Console.WriteLine("CalculatePwd2: " + login.CalculatePwd2(Encoding.ASCII.GetBytes(psn)));

            Form form = new Form { Text = "Type and press Enter", Width = 300, Height = 140 };
            TextBox box = new TextBox { Left = 10, Top = 10, Width = 260 };
            TimerControl timer = new TimerControl { Left = 10, Top = 40 };
            form.Controls.Add(box);
            form.Controls.Add(timer);
            // Both start on Shown, once the form's controls have windows.
            form.Shown += (s, e) =>
            {
                MandatoryInput.Start(box);
                timer.Start();
            };
            box.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // Stopping before Close freezes the time that is printed after Application.Run
                    // returns.
                    timer.Stop();
                    MandatoryInput.Stop();
                    form.Close();
                }
            };
            Application.Run(form);
            Console.WriteLine("Text: " + box.Text + " Time: " + timer.GetTimeSpan());
        }
    }
}

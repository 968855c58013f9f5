using MESUtils;
using QTMDotNetKernelInterface;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace SUA
{
	internal static class Program
	{
		public static MainForm form;
		[DllImport("user32.dll")]
		private static extern bool FlashWindow(IntPtr hWnd, bool bInvert);
		[DllImport("user32.dll")]
		private static extern bool FlashWindowEx(int pfwi);
		[STAThread]
		private static void Main()
		{
			// createdNew is true only if this call created the named mutex; otherwise another copy
			// already has it and the warning is shown.
			Mutex mutex = new Mutex(true, "single_test", out bool createdNew);
			if (createdNew)
			{
				mutex.ReleaseMutex();
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				Program.form = new MainForm();
				int handle = Program.form.Handle.ToInt32();
				Application.Run(Program.form);
				GC.KeepAlive(mutex);
				return;
			}
			MessageBox.Show("The program is running!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		static Program()
		{
			// Runs before Main, so this call precedes creating MainForm.
			AssemblyHelper.SetPrivateBinPath2("Qualcomm");
		}
	}
}

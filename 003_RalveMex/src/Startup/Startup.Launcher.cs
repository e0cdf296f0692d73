/*
 * Starts the application as a single instance, keyed by a named mutex built from the assembly
 * name. The first instance shows a splash, constructs the main form and runs the message loop,
 * reporting construction failures in a dialog. A later instance finds another process with the
 * same name, sends its command-line arguments to that process's main window as a WM_COPYDATA
 * message, brings that window to the front and exits.
 */
using System;
using System.Windows.Forms;
using AlnoZa.Utils;
using AlnoZa.Resources;
using AlnoZa.AppFxApi;
using System.Drawing;
using AlnoZa.DialogForms;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using RalveMex;
namespace Startup
{
	internal static class Launcher
	{
		/// <summary>
		/// Held in a static field so the owned mutex stays referenced while the application runs.
		/// </summary>
		private static Mutex mutex = null;

		internal static void RunApplication()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			string[] args = Environment.GetCommandLineArgs();
			string appName = Assembly.GetExecutingAssembly().GetName().Name;
			Main m = null;
			Splash splash = null;
			string mutexName = appName + StringTable.Reader.GetString(63700);
			bool created;
			mutex = new Mutex(true, mutexName, out created);

			if (created)
			{
				try
				{
					// A failure to show the splash is ignored; splash stays null, and later code
					// checks for that.
					splash = Splash.ShowSplash(appName, new Bitmap(typeof(CommonData).Assembly.GetManifestResourceStream(StringTable.Reader.GetString(63714))));
				}
				catch
				{
				}

				try
				{
					m = new Main();
					m.SetSplash(splash);
				}
				catch (CaughtAndHandledException)
				{
					if (splash != null)
						splash.Close();
					m = null;
				}
				catch (Exception ex)
				{
					if (splash != null)
						splash.Close();
					ShowRetCodeForm retCodeForm = new ShowRetCodeForm(Programs.GetHumanName(appName), ex.Message);
					retCodeForm.ProgramPageUrlSubstring = Programs.GetProgramPageUrlSubstring(appName);
					retCodeForm.Icon = RalveMex.Properties.Resources.FormIcon;
					retCodeForm.ShowModal((IWin32Window)null);
				}

				// If construction failed, m is null and the message loop is not started.
				if (m != null)
					Application.Run(m);
				return;
			}

			IntPtr hWnd = IntPtr.Zero;
			Process[] processes = Process.GetProcesses();
			for (int num = 0; num < processes.Length; num++)
			{
				Process proc = processes[num];
				if (!proc.ProcessName.ToLower().Equals(appName.ToLower()))
					continue;
				if (proc.Id == Process.GetCurrentProcess().Id)
					continue;

				hWnd = proc.MainWindowHandle;
				break;
			}

			if (hWnd != IntPtr.Zero)
			{
				string s = "";
				for (int num2 = 0; num2 < args.Length; num2++)
					s = s + args[num2] + StringTable.Reader.GetString(63804);

				byte[] byteArray = Encoding.Default.GetBytes(s);
				WinApi.COPYDATASTRUCT cds = new WinApi.COPYDATASTRUCT();
				cds.dwData = (IntPtr)100;
				cds.lpData = s;
				// cbData counts one byte past the encoded length, so a 10-byte string gives 11,
				// leaving room for a terminating null byte.
				cds.cbData = byteArray.Length + 1;
				WinApi.SendMessage(hWnd, 74, 0, ref cds);
				WinApi.SetForegroundWindow(hWnd);
			}

			Application.Exit();
		}
	}
}

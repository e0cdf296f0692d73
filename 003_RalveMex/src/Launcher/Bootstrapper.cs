/*
 * Starts the Windows Forms application as a single instance, using a named mutex to detect a copy
 * that is already running. A later launch sends its command line to the running copy's main window
 * through WM_COPYDATA, brings that window to the front and exits. The first copy shows a splash,
 * builds the main form and runs the message loop. If the form fails to build, the splash is closed
 * and the error is shown in a dialog.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using AlnoZa.Utils;
using AlnoZa.Utils.Converter;
using AlnoZa.Resources;
using AlnoZa.AppFxApi;
using RalveMex.Properties;

using AlnoZa.DialogForms;

namespace Launcher
{
	static class Bootstrapper
	{
		/// <summary>
		/// Kept in a static field so the named mutex stays referenced while the application runs,
		/// since later launches look for it by name.
		/// </summary>
		private static Object mutex;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void StartApplication()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			string[] programargs = Environment.GetCommandLineArgs();
			string programname = Assembly.GetExecutingAssembly().GetName().Name;

			string appRegName = programname + Launcher.LauncherStrings.Get(40298);
			bool firstapprun;
			// firstapprun comes back false when a mutex with this name already exists.
			mutex = new Mutex(true, appRegName, out firstapprun);
			if (!firstapprun)
			{
				Process current = Process.GetCurrentProcess();

				Process[] processes = Process.GetProcesses();
				Process found_process = null;

				foreach (Process process in processes)
				{
					// Names are compared case-insensitively, and the current process is skipped,
					// so the first other process with the same name is chosen.
					if (process.ProcessName.ToLower().Equals(programname.ToLower()))
					{
						if (process.Id != current.Id)
						{
							found_process = process;
							break;
						}
					}
				}

				if (found_process != null)
				{
					IntPtr pwnd = found_process.MainWindowHandle;
					// If that process has no main window, nothing is sent, but this copy still
					// exits.
					if (pwnd != IntPtr.Zero)
					{
						WinApi.COPYDATASTRUCT cds;
						cds.dwData = (IntPtr)100;
						string commandLine = "";
						// Each argument, including the executable path at index 0, is followed by
						// the separator string, so the joined line ends with a separator.
						for (int i = 0; i < programargs.Length; ++i)
						{
							string arg = programargs[i];
							commandLine += arg + Launcher.LauncherStrings.Get(40402);
						}
						byte[] bytes = Encoding.Default.GetBytes(commandLine);
						int len = bytes.Length;
						// cbData is the Encoding.Default byte count plus one; for example, a
						// 10-byte command line gives 11.
						cds.cbData = len + 1;
						cds.lpData = commandLine;
						WinApi.SendMessage(pwnd, WinApi.WM_COPYDATA, IntPtr.Zero, ref cds);
						WinApi.SetForegroundWindow(pwnd);
					}
				}
				Application.Exit();
				return;
			}

			Splash splash = null;

			try
			{
				// Any failure while loading the splash bitmap is ignored, so splash stays null and
				// startup continues without it.
				splash = Splash.ShowSplash(programname, new Bitmap(typeof(CommonData).Assembly.GetManifestResourceStream(Launcher.LauncherStrings.Get(40312))));
			}
			catch { }

			RalveMex.Main f = null;
			try
			{
				f = new RalveMex.Main();
				f.SetSplash(splash);
			}
			catch (CaughtAndHandledException)
			{
				// For CaughtAndHandledException no dialog is shown; f becomes null, so
				// Application.Run is skipped and the process ends.
				if (splash != null)
				{
					splash.Close();
				}

				f = null;
			}
			catch (Exception ex)
			{
				if (splash != null)
				{
					splash.Close();
				}

				// Any other exception is reported in a modal dialog that uses the program's
				// display name and the exception message.
				ShowRetCodeForm shf = new AlnoZa.DialogForms.ShowRetCodeForm(AlnoZa.Utils.Programs.GetHumanName(programname), ex.Message);
				shf.ProgramPageUrlSubstring = AlnoZa.Utils.Programs.GetProgramPageUrlSubstring(programname);
				shf.Icon = RalveMex.Properties.Resources.FormIcon;
				shf.ShowModal(null);
				f = null;
			}

			if (f != null)
			{
				Application.Run(f);
			}
		}
	}
}

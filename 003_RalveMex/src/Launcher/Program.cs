/*
 * Runs the single-instance startup of a Windows Forms program. A named mutex decides whether this
 * is the first instance. If it is not, the command line goes to the running instance's main window
 * as a WM_COPYDATA message, that window is brought to the front, and this process ends. The first
 * instance shows a splash screen, builds the main form and hands it the splash. It then runs the
 * message loop, or reports a construction failure instead.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.AVConverter;
using AlnoZa.DialogForms;
using AlnoZa.GarreVik;
using AlnoZa.MediaDownloaderEngine;
using AlnoZa.PresetEditor;
using AlnoZa.Presets;
using AlnoZa.RockIdHelper;
using AlnoZa.Utils;

namespace Launcher
{
    internal static class Program
    {
        /// <summary>
        /// Kept in a static field so the owned mutex stays referenced, and its name claimed, for
        /// the life of the process.
        /// </summary>
        private static System.Threading.Mutex mutex;

        internal static void RunStartupSequence()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string[] args = Environment.GetCommandLineArgs();

            string productName = Assembly.GetExecutingAssembly().GetName().Name;

            // For an assembly named Foo the mutex is named Foo1.
            string mutexName = productName + "1";

            bool doInit;

            // doInit is true only when this call created the mutex, so it is false whenever
            // another process already holds the name.
            mutex = new System.Threading.Mutex(true, mutexName, out doInit);

            if (!doInit)
            {
                IntPtr hprevaproginst = IntPtr.Zero;

                // Matches names case-insensitively and skips the current process. If the match has
                // no main window, the handle stays zero and nothing is sent.
                foreach (Process pr in Process.GetProcesses())
                {
                    if (pr.ProcessName.ToLower().Equals(productName.ToLower()))
                    {
                        if (pr.Id != Process.GetCurrentProcess().Id)
                        {
                            hprevaproginst = pr.MainWindowHandle;
                            break;
                        }
                    }
                }

                if (hprevaproginst != IntPtr.Zero)    // if another instance of program exist, ask it to show main form
                {
                    string sCmdLine = "";
                    foreach (string arg in args)
                    {
                        // For arguments app.exe and a.mp4 this builds "app.exe\r\na.mp4\r\n", so
                        // the receiver can split on line breaks.
                        sCmdLine = sCmdLine + arg + "\r\n";
                    }
                    byte[] bCmdLine = System.Text.Encoding.Default.GetBytes(sCmdLine);

                    WinApi.COPYDATASTRUCT cds = new WinApi.COPYDATASTRUCT();
                    cds.dwData = new IntPtr(100);
                    cds.lpData = sCmdLine;
                    // Counts one byte beyond the encoded text, leaving room for a terminating
                    // null.
                    cds.cbData = bCmdLine.Length + 1;
                    WinApi.SendMessage(hprevaproginst, 0x4A, 0, ref cds);

                    WinApi.SetForegroundWindow(hprevaproginst);
                }
                Application.Exit();
                return;
            }

            Splash splash = null;
            try
            {
                splash = Splash.ShowSplash(productName, new System.Drawing.Bitmap(
                    typeof(AlnoZa.Resources.CommonData).Assembly.GetManifestResourceStream("AlnoZa.Resources.SplashP.png")));
            }
            catch { } //error with splash form shouldn't cause an error with the whole application

            Form mainForm = null;
            try
            {
                mainForm = new RalveMex.Main();
                (mainForm as RalveMex.Main).SetSplash(splash);
            }
            catch (CaughtAndHandledException)
            {
                if (splash != null)
                {
                    splash.Close();
                }
                mainForm = null;
            }
            catch (Exception ex)
            {
                if (splash != null)
                {
                    splash.Close();
                }
                // Any other failure is shown in a modal error report. mainForm stays null, so the
                // message loop is skipped.
                AlnoZa.DialogForms.ErrorReportForm ef = new AlnoZa.DialogForms.ErrorReportForm(
                    AlnoZa.Utils.Programs.GetHumanName(productName), ex.Message);
                ef.ProgramPageUrlSubstring = AlnoZa.Utils.Programs.GetProgramPageUrlSubstring(productName);

                ef.Icon = RalveMex.Properties.Resources.FormIcon;
                ef.ShowModal(null);
            }

            if (mainForm != null)
            {
                // Blocks until the main form closes.
                Application.Run(mainForm);
            }
        }
    }
}

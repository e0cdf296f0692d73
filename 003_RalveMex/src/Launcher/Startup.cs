/*
 * Starts the desktop application as a single instance per program name. The process that creates
 * the named mutex shows a splash, builds the main form, passes it an optional URL from the command
 * line and runs the message loop, turning startup exceptions into error dialogs. Any later launch
 * finds the running process with the same name, sends it its own command line through WM_COPYDATA,
 * brings its window to the front and exits. The mutex is kept in a static field so it stays
 * referenced for the life of the process.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;

using AlnoZa.Utils;

using AlnoZa.Resources;
using AlnoZa.DialogForms;
using AlnoZa.AppFxApi;
using App.Native;

namespace Launcher
{
    internal static class Startup
    {
        /// <summary>
        /// Windows message id used to pass this process's command line to the instance that is
        /// already running.
        /// </summary>
        private const int WM_COPYDATA = 0x004A;

        // Static variables
        static Mutex mainMutex;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal static void StartApplication()
        {
            IntPtr crashHandler = IntPtr.Zero;
            // The crash handler is set up before any form or window is created, so it is in place
            // for every later startup step.
            SystemHelper.createCrashHandler(ref crashHandler);

            // Both settings must come before the first window is created, which is why they
            // precede the bootstrap call and any form construction.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            AppHost.Bootstrap.BeforeFirstWindow();

            string[] args = Environment.GetCommandLineArgs();
            string programName = Assembly.GetExecutingAssembly().GetName().Name;

            RalveMex.Main mainForm = null;
            Splash splash = null;

            string mutexName = programName + NativeInterop.GetResourceString(47738);
            bool createdNew;
            // createdNew is true only for the process that created the mutex; initiallyOwned true
            // makes that process its owner, and every other launch with the same name gets false.
            mainMutex = new Mutex(true, mutexName, out createdNew);

            if (createdNew)
            {
                // A splash that fails to load is ignored and leaves splash null, which is why each
                // handler below checks for null before closing it.
                try
                {
                    splash = Splash.ShowSplash(programName, new Bitmap(typeof(CommonData).Assembly.GetManifestResourceStream(NativeInterop.GetResourceString(47752))));
                }
                catch
                {
                }

                try
                {
                    mainForm = new RalveMex.Main();
                    mainForm.SetSplash(splash);

                    // args[0] is the executable path, so a second element is the first argument
                    // the user passed.
                    if (args.Length > 1)
                    {
                        string url = args[1];

                        if (url.IndexOf(NativeInterop.GetResourceString(47842)) != 0 || url.IndexOf(NativeInterop.GetResourceString(47868)) != 0)
                        {
                            mainForm.m_sUrlFromTheCommandLine = url;
                        }
                    }

                    Application.Run(mainForm);
                }
                catch (CaughtAndHandledException)
                {
                    if (splash != null)
                    {
                        splash.Close();
                    }
                    // This exception type shows no dialog here; the handler only closes the
                    // splash.
                    mainForm = null;
                }
                catch (TypeLoadException err2)
                {
                    if (splash != null)
                    {
                        splash.Close();
                    }
                    string sText2 = CommonData.SystemError + NativeInterop.GetResourceString(47888) + err2.Message;

                    ShowRetCodeForm f2 = new ShowRetCodeForm(Programs.GetHumanName(programName), sText2, ShowRetCodeForm.Mode.SystemError);
                    f2.Icon = RalveMex.Properties.Resources.main_icon;
                    f2.ShowModal(null);
                }
                catch (Exception err3)
                {
                    if (splash != null)
                    {
                        splash.Close();
                    }
                    ShowRetCodeForm f3 = new ShowRetCodeForm(Programs.GetHumanName(programName), err3.Message, ShowRetCodeForm.Mode.InternalError);
                    f3.ProgramPageUrlSubstring = Programs.GetProgramPageUrlSubstring(programName);
                    f3.Icon = RalveMex.Properties.Resources.main_icon;
                    f3.ShowModal(null);
                }
                // The first instance returns once the message loop ends or an error dialog closes,
                // so it never reaches the forwarding code.
                return;
            }

            // Another instance is already running: find its main window
            IntPtr otherWindow = IntPtr.Zero;
            Process[] processes = Process.GetProcesses();
            for (int i = 0; i < processes.Length; i++)
            {
                Process process = processes[i];
                // The name comparison ignores case and skips the current process. The first match
                // wins, and a match without a main window leaves the handle at IntPtr.Zero, so
                // nothing is sent.
                if (process.ProcessName.ToLower().Equals(programName.ToLower()) && process.Id != Process.GetCurrentProcess().Id)
                {
                    otherWindow = process.MainWindowHandle;
                    break;
                }
            }

            // Pass the command line to the running instance
            if (otherWindow != IntPtr.Zero)
            {
                string commandLine = "";
                foreach (string arg in args)
                {
                    commandLine = commandLine + arg + NativeInterop.GetResourceString(47894);
                }

                byte[] bytes = Encoding.Default.GetBytes(commandLine);

                WinApi.COPYDATASTRUCT data = new WinApi.COPYDATASTRUCT();
                data.dwData = (IntPtr)100;
                data.lpData = commandLine;
                // The byte count is the encoded length plus one.
                data.cbData = bytes.Length + 1;

                // SendMessage waits until the other window has handled the message, so the data
                // has been read before this process exits.
                WinApi.SendMessage(otherWindow, WM_COPYDATA, 0, ref data);
                WinApi.SetForegroundWindow(otherWindow);
            }

            // Reached whether or not a running window was found.
            Application.Exit();
        }
    }
}

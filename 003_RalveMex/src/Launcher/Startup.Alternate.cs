/*
 * Starts the application as a single instance per assembly name, using a named mutex as the check.
 * When another instance already holds the mutex, it finds that process's main window, sends it
 * this process's command-line arguments through WM_COPYDATA, brings it to the front and returns.
 * Otherwise it shows a splash, hands it to the main form and runs the message loop, closing the
 * splash and showing an error dialog if startup throws.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Launcher
{
    internal static class Startup
    {
        /// <summary>
        /// Static, so the mutex object stays reachable while Application.Run executes.
        /// </summary>
        static Mutex mutex = null;


        /// <summary>
        /// Проверяем что программа уже запущена
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void StartApplication()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string[] args = Environment.GetCommandLineArgs();

            System.Reflection.Assembly ass = System.Reflection.Assembly.GetExecutingAssembly();
            string name1 = ass.GetName().Name;

            AlnoZa.Utils.Splash splash = null;

            // For an assembly named App the name is "App_Instance_Mutex_Name", so every instance
            // of the same assembly shares one mutex.
            string mtName = name1 + "_Instance_Mutex_Name";
            bool createdNew;
            // createdNew comes back false when a mutex with this name already exists, which is
            // taken as a running instance.
            mutex = new Mutex(true, mtName, out createdNew);
            if (!createdNew)
            {
                IntPtr existingWindowHandle = IntPtr.Zero;
                // Matches process names case-insensitively, skips the current process and takes
                // the first match's main window; the handle stays zero if nothing matches or the
                // match has no main window.
                foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcesses())
                {
                    if (process.ProcessName.ToLower().Equals(name1.ToLower()))
                    {
                        if (process.Id != System.Diagnostics.Process.GetCurrentProcess().Id)
                        {
                            existingWindowHandle = process.MainWindowHandle;
                            break;
                        }
                    }
                }

                if(existingWindowHandle != IntPtr.Zero)
                {
                    AlnoZa.Utils.WinApi.COPYDATASTRUCT copyData = new AlnoZa.Utils.WinApi.COPYDATASTRUCT();

                    string inMsg = "";
                    // Appends CRLF after every argument, including the executable path at index 0;
                    // args {"app.exe","a.txt"} give "app.exe\r\na.txt\r\n".
                    foreach (string arg in args)
                    {
                        inMsg += arg + "\r\n";
                    }

                    byte[] msgBytes = System.Text.Encoding.Default.GetBytes(inMsg);
                    copyData.dwData = (IntPtr)100;
                    copyData.lpData = inMsg;
                    // cbData is the message's byte count in the default encoding plus one.
                    copyData.cbData = msgBytes.Length + 1;

                    // SendMessage waits until the running instance's window has handled the
                    // message.
                    AlnoZa.Utils.WinApi.SendMessage(existingWindowHandle, 
                        AlnoZa.Utils.WinApi.WM_COPYDATA, 
                        0, ref copyData);

                    AlnoZa.Utils.WinApi.SetForegroundWindow(existingWindowHandle);
                }

                Application.Exit();
                return;
            }

            try
            {
                // Any failure loading the image or showing the splash is swallowed, leaving splash
                // null, and startup continues without it.
                splash = AlnoZa.Utils.Splash.ShowSplash(name1, new System.Drawing.Bitmap(typeof(AlnoZa.Resources.CommonData).Assembly.GetManifestResourceStream("AlnoZa.Resources.Splash.png")));
            }
            catch
            {
            }

            RalveMex.Main main;

            try
            {
                main = new RalveMex.Main();
                main.SetSplash(splash);
                Application.Run(main);
            }

            catch (AlnoZa.AppFxApi.CaughtAndHandledException)
            {
                // This exception type ends startup quietly, with no dialog.
                if (splash != null)
                    splash.Close();

                main = null;
                return;
            }

            catch (TypeLoadException ex)
            {
                if (splash != null)
                    splash.Close();

                // Type load failures are reported as a system error, with the exception text after
                // CommonData.SystemError.
                string message = AlnoZa.Resources.CommonData.SystemError + ".\r\n\r\n" + ex.Message;
                AlnoZa.DialogForms.ShowRetCodeForm dialog = new AlnoZa.DialogForms.ShowRetCodeForm(AlnoZa.Utils.Programs.GetHumanName(name1), message, AlnoZa.DialogForms.ShowRetCodeForm.Mode.SystemError);
                dialog.Icon = RalveMex.Properties.Resources.main_icon;

                dialog.ShowModal(null);

                return;
            }

            catch (Exception ex)
            {
                if (splash != null)
                    splash.Close();

                // Any other exception is reported as an internal error, and the dialog also gets a
                // program page URL substring.
                AlnoZa.DialogForms.ShowRetCodeForm dialog = new AlnoZa.DialogForms.ShowRetCodeForm(AlnoZa.Utils.Programs.GetHumanName(name1), ex.Message, AlnoZa.DialogForms.ShowRetCodeForm.Mode.InternalError);
                dialog.ProgramPageUrlSubstring = AlnoZa.Utils.Programs.GetProgramPageUrlSubstring(name1);
                dialog.Icon = RalveMex.Properties.Resources.main_icon;
                dialog.ShowModal(null);

                return;
            }

            return;
        }
    }
}

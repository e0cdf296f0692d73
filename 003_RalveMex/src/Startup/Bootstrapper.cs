/*
 * Starts the application as a single instance, using a named mutex built from the assembly's
 * simple name to decide whether this process is the first. A second process finds the first one's
 * main window by process name, sends it the joined command-line arguments in a WM_COPYDATA
 * message, brings that window forward and exits. The first process shows a splash, builds the main
 * form, gives it the splash and possibly a link from the arguments, then runs the message loop.
 * Main calls the framework almost entirely through the small static helpers below, each of which
 * wraps one framework call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.DialogForms;
using AlnoZa.Utils;
using RalveMex.Properties;
using Splash = AlnoZa.Utils.Splash;
using System.Drawing;
using System.Runtime.CompilerServices;
using Startup;

namespace Startup
{
    static class Bootstrapper
    {
        /// <summary>
        /// Windows message id that carries a block of data from one process to a window of another.
        /// </summary>
        private const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// Holds the named mutex created in Main; as a static field it stays reachable for the life
        /// of the process, so the name stays claimed while the first instance runs.
        /// </summary>
        private static Object instanceMutex;

        #region Main

        [STAThread]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Main()
        {
            // Both rendering settings must be made before any window is created, since
            // SetCompatibleTextRenderingDefault throws once a window exists; the splash and main
            // form are only built after these calls.
            Bootstrapper.InitializeVisualStyles();
            Bootstrapper.SetTextRenderingCompatibility(false);
            Bootstrapper.PrepareEnvironment();
            // Environment.GetCommandLineArgs puts the program path at index 0, so real arguments
            // start at index 1, which the link check further down depends on.
            var args = (string[])(Bootstrapper.GetCommandLineArgs());
            var fileName = (string)(Bootstrapper.GetSimpleName(Bootstrapper.GetAssemblyName(Bootstrapper.GetExecutingAssembly())));
            RalveMex.Main main = null;
            Splash splash = null;
            // The mutex name is the assembly's simple name plus a fixed suffix from the literal
            // table, so every copy of the same executable competes for one name.
            var myMutexName = (string)(Bootstrapper.ConcatStrings(fileName, StringLiterals.LiteralTable.Get(67560)));
            bool bCreatedNew;
            // Passing true asks for initial ownership; bCreatedNew comes back false when another
            // process already created a mutex with this name, which marks this process as a second
            // instance.
            instanceMutex = new Mutex(true, myMutexName, out bCreatedNew);
            if (!bCreatedNew)
            {
                var hWnd = IntPtr.Zero;
                var processes = (Process[])(Bootstrapper.GetAllProcesses());
                // Takes the first other process whose lowercased name equals the lowercased simple
                // name, and skips the current process by comparing ids. The loop stops at that
                // first match even if it has no main window.
                for (var i = 0; i < processes.Length; i++)
                {
                    var item = processes[i];
                    if (Bootstrapper.TextEquals(Bootstrapper.ToLowerText(Bootstrapper.GetProcessName(item)), Bootstrapper.ToLowerText(fileName))
                        && Bootstrapper.GetProcessId(item) != Bootstrapper.GetProcessId(Bootstrapper.GetThisProcess()))
                    {
                        hWnd = Bootstrapper.GetMainWindowHandle(item);
                        break;
                    }
                }
                // MainWindowHandle is IntPtr.Zero when the matched process has no main window, and
                // the handle stays zero when nothing matched; in both cases nothing is sent, but
                // the exit below still runs.
                if (Bootstrapper.HandleDiffers(hWnd, IntPtr.Zero))
                {
                    var str = "";
                    var cdsaStr = new WinApi.COPYDATASTRUCT();
                    // Every argument, including the program path at index 0, is appended with a
                    // separator literal after it; for arguments A and B the text becomes A,
                    // separator, B, separator.
                    for (var k = 0; k < args.Length; k++)
                    {
                        var param = (string)(Bootstrapper.ConcatThreeStrings(str, args[k], StringLiterals.LiteralTable.Get(67664)));
                        str = param;
                    }
                    var byteArray = (byte[])(Bootstrapper.EncodeToBytes(Bootstrapper.GetDefaultEncoding(), str));
                    var size = byteArray.Length;
                    // dwData carries the fixed value 100, and cbData is the byte count in the
                    // default encoding plus one, so a text that encodes to 5 bytes gives 6.
                    cdsaStr.dwData = Bootstrapper.ToIntPtr(100);
                    cdsaStr.lpData = str;
                    cdsaStr.cbData = size + 1;
                    // SendMessage does not return until the target window has handled the message,
                    // and only then is that window brought to the foreground.
                    WinApi.SendMessage(hWnd, WM_COPYDATA, 0, ref cdsaStr);
                    WinApi.SetForegroundWindow(hWnd);
                }
                // Main returns right after this, so the second process ends without creating a
                // window of its own.
                Bootstrapper.ExitApplication();
                return;
            }

            // The splash image is an embedded resource of the assembly that contains CommonData.
            // Any failure while opening or showing it is swallowed and splash stays null, which
            // the null checks below allow for.
            try
            {
                splash = Splash.ShowSplash(fileName, new Bitmap((Stream)Bootstrapper.OpenManifestResource(Bootstrapper.ToType(typeof(AlnoZa.Resources.CommonData).TypeHandle).Assembly, StringLiterals.LiteralTable.Get(67574))));
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
            try
            {
                // If construction throws, the two catch blocks close the splash themselves,
                // because the form may never take charge of it.
                main = new RalveMex.Main();
                main.SetSplash(splash);
                // The first real argument is the link to add, as Launcher.Startup hands it on.
                if (args.Length > 1 && (args[1].IndexOf(App.Native.NativeInterop.GetResourceString(47842)) != 0 || args[1].IndexOf(App.Native.NativeInterop.GetResourceString(47868)) != 0))
                    main.m_sUrlFromTheCommandLine = args[1];
            }
            catch (CaughtAndHandledException)
            {
                // CaughtAndHandledException ends startup quietly: the splash is closed and Main
                // returns without showing anything more.
                if (splash != null)
                {
                    Bootstrapper.CloseForm(splash);
                }
                main = null;
                return;
            }
            catch (Exception ex)
            {
                if (splash != null)
                {
                    Bootstrapper.CloseForm(splash);
                }
                // Any other failure is shown in a modal ShowRetCodeForm with the program's
                // readable name and the exception message, and Main then returns without running
                // the main form.
                var form = new ShowRetCodeForm(AlnoZa.Utils.Programs.GetHumanName(fileName), (string)(Bootstrapper.GetExceptionMessage(ex)));
                form.ProgramPageUrlSubstring = AlnoZa.Utils.Programs.GetProgramPageUrlSubstring(fileName);
                Bootstrapper.SetFormIcon(form, Resources.main_icon);
                form.ShowModal((IWin32Window)null);
                return;
            }
            // main is built here, since a failed construction returns above.
            Bootstrapper.RunApplication(main);
        }
        #endregion

        /// <summary>
        /// Each helper from here on wraps a single framework call and is marked NoInlining so that
        /// the JIT keeps it a separate method. Most take and return object, and Main casts their
        /// results back to the real types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeVisualStyles()
        {
            Application.EnableVisualStyles();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTextRenderingCompatibility(bool useCompatible)
        {
            Application.SetCompatibleTextRenderingDefault(useCompatible);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PrepareEnvironment()
        {
            Setup.EnvironmentSetup.Prepare();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCommandLineArgs()
        {
            return Environment.GetCommandLineArgs();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExecutingAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAssemblyName(object assembly)
        {
            return ((Assembly)(assembly)).GetName();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSimpleName(object assemblyName)
        {
            return ((AssemblyName)(assemblyName)).Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second)
        {
            return ((string)(first)) + ((string)(second));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type ToType(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object OpenManifestResource(object assembly, object resourceName)
        {
            return ((Assembly)(assembly)).GetManifestResourceStream((string)resourceName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseForm(object form)
        {
            ((Form)(form)).Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExceptionMessage(object exception)
        {
            return ((Exception)(exception)).Message;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFormIcon(object form, object icon)
        {
            ((Form)(form)).Icon = (Icon)(icon);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunApplication(object form)
        {
            Application.Run((Form)(form));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAllProcesses()
        {
            return Process.GetProcesses();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProcessName(object process)
        {
            return ((Process)(process)).ProcessName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToLowerText(object text)
        {
            // ToLower uses the casing rules of the current culture.
            return ((string)(text)).ToLower();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TextEquals(object first, object second)
        {
            // string.Equals compares ordinally and is case-sensitive, which is why Main lowercases
            // both names before calling this.
            return ((string)(first)).Equals((string)second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetProcessId(object process)
        {
            return ((Process)(process)).Id;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetThisProcess()
        {
            return Process.GetCurrentProcess();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr GetMainWindowHandle(object process)
        {
            return ((Process)(process)).MainWindowHandle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HandleDiffers(IntPtr first, IntPtr second)
        {
            // Used only to test a window handle against IntPtr.Zero.
            return (first != second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThreeStrings(object first, object second, object third)
        {
            return ((string)(first)) + ((string)(second)) + ((string)(third));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDefaultEncoding()
        {
            // Encoding.Default is the platform's default encoding, so the byte count sent in
            // cbData depends on the runtime.
            return System.Text.Encoding.Default;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object EncodeToBytes(object encoding, object text)
        {
            return ((System.Text.Encoding)(encoding)).GetBytes((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr ToIntPtr(int value)
        {
            return (IntPtr)(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExitApplication()
        {
            // No message loop is running at this point, and Main's return right after the call is
            // what ends the second process.
            Application.Exit();
        }
    }
}

/*
 * Reads the process command line for an install or uninstall action and a numeric program id,
 * checks them, and runs that action on a WinContextMenu built for the program. The integer it
 * returns is an exit status: zero for success, or one of the error constants below. Each helper
 * method wraps one framework or library call that RunInstaller makes.
 */
namespace ContextMenuSetup {
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using AlnoZa.Utils;

    internal static class ContextMenuInstaller {
        /// <summary>
        /// The codes are returned in the order the checks run: a missing id (150) is reported
        /// before a missing action (160), and both before the id is parsed.
        /// </summary>
        private const int GeneralError = 100;

        private const int InvalidProgramIdError = 110;

        private const int UnknownProgramError = 120;

        private const int InstallFailedError = 130;

        private const int UninstallFailedError = 140;

        private const int MissingProgramIdError = 150;

        private const int MissingActionError = 160;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int RunInstaller() {
            // Stays 0 unless a requested action fails.
            int result = 0;

            ApplyVisualStyles();
            SetTextRenderingCompatibility(false);
            InvokeStartupHook();

            bool install = false;
            bool uninstall = false;
            string programIdText = "";

            string[] args = (string[])ReadCommandLineArgs();
            // Starts at 1 because element 0 of Environment.GetCommandLineArgs is the program
            // itself.
            for (int i = 1; i < args.Length; i++) {
                // Lower-casing makes the flag match case-insensitive, but the id value is read
                // from the raw args[i + 1].
                string arg = (string)ToLowerString(args[i]);
                // Each flag is accepted in either of two spellings.
                if (StringEquals(arg, HiddenText.HiddenStrings.Get(0))
                    || StringEquals(arg, HiddenText.HiddenStrings.Get(8))) {
                    install = true;
                } else if (StringEquals(arg, HiddenText.HiddenStrings.Get(16))
                    || StringEquals(arg, HiddenText.HiddenStrings.Get(24))) {
                    uninstall = true;
                } else if (StringEquals(arg, HiddenText.HiddenStrings.Get(32))
                    || StringEquals(arg, HiddenText.HiddenStrings.Get(44))) {
                    // An id flag given as the last argument sets nothing, so programIdText stays
                    // empty and the method returns 150. If the id flag appears twice, the later
                    // value wins.
                    if (i < args.Length - 1) {
                        programIdText = args[i + 1];
                        i++;
                    }
                }
            }

            if (IsNullOrEmptyString(programIdText)) {
                return MissingProgramIdError;
            }

            if (!install && !uninstall) {
                return MissingActionError;
            }

            Programs.ID programId = Programs.ID.Unknown;
            try {
                // int.Parse throws on non-numeric or out-of-range text such as "abc" or
                // "99999999999", and the catch turns that into 110.
                int id = ParseInt(programIdText);
                string humanName = (string)GetHumanName((Programs.ID)id);
                // Any int casts to Programs.ID, so the id is kept only if it has a non-empty human
                // name. Otherwise programId stays Unknown and the method returns 120.
                if (!IsNullOrEmptyString(humanName)) {
                    programId = (Programs.ID)id;
                }
            } catch (Exception) {
                return InvalidProgramIdError;
            }

            if (programId == Programs.ID.Unknown) {
                return UnknownProgramError;
            }

            // Install and uninstall can both be requested, and they run in that order. An
            // uninstall failure (140) then overwrites an install failure (130).
            if (install) {
                try {
                    WinContextMenu menu = new WinContextMenu(programId);
                    // A false return and an exception are both reported as 130.
                    if (!InstallContextMenu(menu)) {
                        result = InstallFailedError;
                    }
                } catch (Exception) {
                    result = InstallFailedError;
                }
            }

            if (uninstall) {
                try {
                    WinContextMenu menu = new WinContextMenu(programId);
                    if (!UninstallContextMenu(menu)) {
                        result = UninstallFailedError;
                    }
                } catch (Exception) {
                    result = UninstallFailedError;
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyVisualStyles() {
            Application.EnableVisualStyles();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTextRenderingCompatibility(bool o) {
            Application.SetCompatibleTextRenderingDefault(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeStartupHook() {
            StartupHooks.StartupHook.Run();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadCommandLineArgs() {
            return Environment.GetCommandLineArgs();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToLowerString(object o) {
            return ((string)o).ToLower();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object o, object p) {
            return (string)o == (string)p;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNullOrEmptyString(object o) {
            return string.IsNullOrEmpty((string)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ParseInt(object o) {
            return int.Parse((string)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHumanName(Programs.ID o) {
            return Programs.GetHumanName(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool InstallContextMenu(object o) {
            return ((WinContextMenu)o).Install();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool UninstallContextMenu(object o) {
            return ((WinContextMenu)o).Uninstall();
        }
    }
}

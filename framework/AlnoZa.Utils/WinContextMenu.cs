using System;
using Microsoft.Win32;

namespace AlnoZa.Utils
{
    /// <summary>
    /// One program's shell context-menu entries (HKCU Software\Classes\{*,Directory}\shell\&lt;program&gt;):
    /// a verb named after the program whose command starts it with the clicked file or folder.
    /// </summary>
    public class WinContextMenu
    {
        private static readonly string[] Classes = { "*", "Directory" };

        private readonly Programs.ID id;

        public WinContextMenu(Programs.ID id)
        {
            this.id = id;
        }

        private string VerbKey(string cls)
        {
            return "Software\\Classes\\" + cls + "\\shell\\" + id;
        }

        /// <summary>Writes the entries; the command is the program's App Paths entry (HKLM), else its bare file name.</summary>
        public bool Install()
        {
            try
            {
                string exe = id + ".exe";
                string path = Regedit.ReadString(true, Programs.APP_PATHS_REG_KEY + "\\" + exe, "", exe);
                foreach (string cls in Classes)
                {
                    Regedit.WriteValue(false, VerbKey(cls), "", Programs.GetHumanName(id));
                    Regedit.WriteValue(false, VerbKey(cls) + "\\command", "", "\"" + path + "\" \"%1\"");
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Removes the entries; true also when they were not there.</summary>
        public bool Uninstall()
        {
            try
            {
                foreach (string cls in Classes)
                    Registry.CurrentUser.DeleteSubKeyTree(VerbKey(cls), false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

using System;
using Microsoft.Win32;

namespace AlnoZa.Utils
{
    /// <summary>
    /// Reads and writes registry values: static calls name the hive by a flag (true for HKLM,
    /// false for HKCU); an instance is bound to one key.
    /// </summary>
    public class Regedit
    {
        public enum HKEY
        {
            HKEY_CURRENT_USER,
            HKEY_LOCAL_MACHINE,
            HKCU = HKEY_CURRENT_USER,
            HKLM = HKEY_LOCAL_MACHINE,
        }

        private readonly string keyPath;
        private readonly HKEY hive;
        private readonly bool writable;

        public Regedit(string keyPath, HKEY hive, bool writable)
        {
            this.keyPath = keyPath;
            this.hive = hive;
            this.writable = writable;
        }

        private static RegistryKey Root(HKEY hive)
        {
            return hive == HKEY.HKEY_LOCAL_MACHINE ? Registry.LocalMachine : Registry.CurrentUser;
        }

        private static RegistryKey Root(bool hklm)
        {
            return Root(hklm ? HKEY.HKLM : HKEY.HKCU);
        }

        /// <summary>The value under this key, as text; defaultValue when the key or value is missing.</summary>
        public string GetValue(string name, string defaultValue)
        {
            using (RegistryKey key = Root(hive).OpenSubKey(keyPath, writable))
            {
                object value = key == null ? null : key.GetValue(name);
                return value == null ? defaultValue : value.ToString();
            }
        }

        public static string ReadString(bool hklm, string keyPath, string name, string defaultValue)
        {
            return new Regedit(keyPath, hklm ? HKEY.HKLM : HKEY.HKCU, false).GetValue(name, defaultValue);
        }

        /// <summary>Writes a value, creating the key when it is missing; ints are stored as DWORDs.</summary>
        public static void WriteValue(bool hklm, string keyPath, string name, object value)
        {
            using (RegistryKey key = Root(hklm).CreateSubKey(keyPath))
            {
                key.SetValue(name, value);
            }
        }
    }
}

using System;
using Microsoft.Win32;

namespace AlnoZa.Utils
{
    /// <summary>
    /// Reads and writes registry values: static calls name the hive by a flag (true for HKLM,
    /// false for HKCU); an instance is bound to one key.
    /// </summary>
    public class Regedit : IPropsReader
    {
        public enum HKEY
        {
            HKEY_CURRENT_USER,
            HKEY_LOCAL_MACHINE,
            HKCU = HKEY_CURRENT_USER,
            HKLM = HKEY_LOCAL_MACHINE,
        }

        /// <summary>The value under a program's key that names its downloaded installer.</summary>
        public const string KEY_INSTALLER_FILENAME = "InstallerFileName";

        private readonly string keyPath;
        private readonly HKEY hive;
        private readonly bool writable;
        private RegistryKey openKey;

        public Regedit(string keyPath, HKEY hive, bool writable)
        {
            this.keyPath = keyPath;
            this.hive = hive;
            this.writable = writable;
        }

        public Regedit(HKEY hive, string keyPath, bool writable)
            : this(keyPath, hive, writable)
        {
        }

        /// <summary>A key under HKCU.</summary>
        public Regedit(string keyPath)
            : this(keyPath, HKEY.HKCU, false)
        {
        }

        /// <summary>Opens the key for the instance calls below; for writing it is created when missing.</summary>
        public void Open(bool forWriting)
        {
            if (openKey != null)
                openKey.Close();
            openKey = forWriting ? Root(hive).CreateSubKey(keyPath) : Root(hive).OpenSubKey(keyPath, false);
        }

        private RegistryKey Key
        {
            get
            {
                if (openKey == null)
                    Open(writable);
                return openKey;
            }
        }

        public void SetValue(string name, object value)
        {
            Key.SetValue(name, value);
        }

        /// <summary>Removes a value; a missing one is an error only when throwIfMissing.</summary>
        public void DeleteValue(string name, bool throwIfMissing)
        {
            if (Key != null)
                Key.DeleteValue(name, throwIfMissing);
            else if (throwIfMissing)
                throw new ArgumentException("No key " + keyPath);
        }

        public bool IsValueExists(string name)
        {
            return Key != null && Key.GetValue(name) != null;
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

        /// <summary>A number under a key; defaultValue when the key or value is missing or is not a number.</summary>
        public static int ReadInt(bool hklm, string keyPath, string name, int defaultValue)
        {
            int value;
            return int.TryParse(ReadString(hklm, keyPath, name, null), out value) ? value : defaultValue;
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

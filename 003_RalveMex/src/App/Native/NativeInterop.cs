using System;

namespace App.Native
{
    /// <summary>
    /// The program's string table. The strings are kept hidden, so each one is handed back as its
    /// key: "s" followed by the number.
    /// </summary>
    public static class NativeInterop
    {
        public static string GetResourceString(int key)
        {
            return "s" + key;
        }
    }
}

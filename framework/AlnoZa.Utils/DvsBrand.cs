/*
 * Reads the running program's names from its assembly: the assembly's simple name, and the product
 * attribute, which falls back to that name when the assembly has no such attribute.
 */
using System.Reflection;

namespace AlnoZa.Utils
{
    /// <summary>The running program's names: AppName its assembly's name, AppFullName its product name.</summary>
    public static class DvsBrand
    {
        private static Assembly Program
        {
            // The entry assembly is null when unmanaged code started the process, so this
            // library's own assembly is used instead.
            get { return Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly(); }
        }

        public static string AppName
        {
            get { return Program.GetName().Name; }
        }

        public static string AppFullName
        {
            get
            {
                object[] product = Program.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                return product.Length > 0 ? ((AssemblyProductAttribute)product[0]).Product : AppName;
            }
        }
    }
}

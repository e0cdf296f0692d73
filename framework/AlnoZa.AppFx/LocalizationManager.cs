using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace AlnoZa.AppFx
{
    /// <summary>
    /// Applies a user-interface culture to a program's windows by re-applying their form resources.
    /// </summary>
    public class LocalizationManager
    {
        private readonly List<Form> forms = new List<Form>();

        public LocalizationManager(Form mainForm)
        {
            forms.Add(mainForm);
        }

        /// <summary>Makes a culture ("de-DE"; null for the current one) the thread's UI culture and applies it to every window.</summary>
        public void ApplyCultureForAll(string culture)
        {
            CultureInfo info = culture == null ? Thread.CurrentThread.CurrentUICulture : new CultureInfo(culture);
            Thread.CurrentThread.CurrentUICulture = info;
            foreach (Form form in forms)
            {
                ComponentResourceManager resources = new ComponentResourceManager(form.GetType());
                resources.ApplyResources(form, "$this", info);
                ApplyToControls(resources, form.Controls, info);
            }
        }

        private static void ApplyToControls(ComponentResourceManager resources, Control.ControlCollection controls, CultureInfo info)
        {
            foreach (Control control in controls)
            {
                resources.ApplyResources(control, control.Name, info);
                ApplyToControls(resources, control.Controls, info);
            }
        }
    }
}

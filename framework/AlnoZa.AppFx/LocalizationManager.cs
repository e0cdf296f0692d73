using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;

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

        /// <summary>The name of the user-interface culture ("de-DE").</summary>
        public string CurrentCulture
        {
            get { return Thread.CurrentThread.CurrentUICulture.Name; }
        }

        /// <summary>Adds a window that later culture changes apply to.</summary>
        public void Add(Form form)
        {
            if (!forms.Contains(form))
                forms.Add(form);
        }

        /// <summary>A string of the main window's resources by name (the plain text of the name when they don't hold it).</summary>
        public string GetResString(string name)
        {
            return new AlnoZa.Resources.TextResourceManager(forms[0].GetType()).GetString(name);
        }

        /// <summary>Stores the current culture as the one the suite's programs start in.</summary>
        public void WriteCurrentCulture()
        {
            Regedit.WriteValue(false, Programs.GetRegKey(Programs.ID.Manager), Defs.PN.CurrentCulture.ToString(), CurrentCulture);
        }

        /// <summary>Makes a culture ("de-DE"; null for the current one) the thread's UI culture and applies it to every window.</summary>
        public void ApplyCultureForAll(string culture)
        {
            CultureInfo info = culture == null ? Thread.CurrentThread.CurrentUICulture : new CultureInfo(culture);
            Thread.CurrentThread.CurrentUICulture = info;
            foreach (Form form in forms)
            {
                ComponentResourceManager resources = new ComponentResourceManager(form.GetType());
                try
                {
                    resources.ApplyResources(form, "$this", info);
                    ApplyToControls(resources, form.Controls, info);
                }
                catch (MissingManifestResourceException)
                {
                    // A window built in code has no resources to apply.
                }
                LocalizableForm localizable = form as LocalizableForm;
                if (localizable != null)
                    localizable.SetCulture(info.Name);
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

using System.Collections.Generic;
using System.Windows.Forms;

namespace AlnoZa.AppFx
{
    /// <summary>
    /// Moves and resizes a window's controls for the screen's DPI and the texts of the culture. Init records the
    /// designer layout first; Adjust then works from those records.
    /// </summary>
    public class LayoutAdjusterBase
    {
        /// <summary>Program-specific values Get hands out.</summary>
        protected object[] specificFlags = new object[0];
        /// <summary>Sizes recorded on first use, by name.</summary>
        protected readonly Dictionary<string, int> initialDimensionsWidth = new Dictionary<string, int>();

        public virtual void Init(Form form = null)
        {
        }

        public virtual void Adjust(bool cultureChanged, bool dpiChanged)
        {
            if (dpiChanged)
                AdjustOnDpiChange();
            if (cultureChanged)
                AdjustOnCultureChange(cultureChanged);
        }

        public virtual void AdjustOnCultureChange(bool cultureChanged)
        {
        }

        public virtual void AdjustOnDpiChange()
        {
        }

        /// <summary>The DPI pass for one program of the suite.</summary>
        public virtual void AdjustOnDpiChange(string programName)
        {
            AdjustOnDpiChange();
        }

        public virtual object Get(int index)
        {
            return index < specificFlags.Length ? specificFlags[index] : null;
        }
    }
}

using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.Utils;

namespace AlnoZa.AppFxApi
{
    /// <summary>
    /// A plug-in that changes a program's main window: it is told what happens (DoAction) and asked for values (Get).
    /// </summary>
    public interface IAppExtender
    {
        void Init(ILogWriter log, Form mainForm, LocalizationManager locMgr, PropsProvider props, AppProperties propman, string appRegKey);
        void DoAction(Defs.ACT action, object sender, object arg1, object arg2, object arg3);
        object Get(Defs.PN name);
    }

    /// <summary>The extender of a program that has none: it changes nothing and knows no value.</summary>
    public class DummyExtender : IAppExtender
    {
        public void Init(ILogWriter log, Form mainForm, LocalizationManager locMgr, PropsProvider props, AppProperties propman, string appRegKey)
        {
        }

        public void DoAction(Defs.ACT action, object sender, object arg1, object arg2, object arg3)
        {
        }

        public object Get(Defs.PN name)
        {
            return null;
        }
    }

    public delegate void VoidDelegate();

    public delegate void VoidStringDelegate(string value);

    public delegate void VoidDoubleDelegate(double value);

    /// <summary>Thrown once an error has been shown to the user, so that the callers only end what they were doing.</summary>
    public class CaughtAndHandledException : System.Exception
    {
    }
}

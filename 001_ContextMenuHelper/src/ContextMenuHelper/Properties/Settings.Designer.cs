namespace ContextMenuHelper.Properties {
    using System.Configuration;
    using System.Runtime.CompilerServices;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance;

        public static Settings Default {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return defaultInstance;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Settings() {
            InitializeStartup();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Settings() {
            InitializeStartup();
            defaultInstance = (Settings)SynchronizedSettings(new Settings());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeStartup() {
            StartupHooks.StartupHook.Run();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SynchronizedSettings(object o) {
            return global::System.Configuration.SettingsBase.Synchronized((global::System.Configuration.SettingsBase)o);
        }
    }
}

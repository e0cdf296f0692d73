namespace PrerequisiteCheck {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal StringResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PrerequisiteCheck.StringResources", typeof(StringResources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AccelerationNotAvailable {
            get {
                return ResourceManager.GetString("AccelerationNotAvailable", resourceCulture);
            }
        }
        
        internal static string AMD {
            get {
                return ResourceManager.GetString("AMD", resourceCulture);
            }
        }
        
        internal static string CodecPackOutOfDate_template {
            get {
                return ResourceManager.GetString("CodecPackOutOfDate_template", resourceCulture);
            }
        }
        
        internal static string CodecPackUpToDate_template {
            get {
                return ResourceManager.GetString("CodecPackUpToDate_template", resourceCulture);
            }
        }
        
        internal static string DriversNotUpToDate_template {
            get {
                return ResourceManager.GetString("DriversNotUpToDate_template", resourceCulture);
            }
        }
        
        internal static string DriversUpToDate_template {
            get {
                return ResourceManager.GetString("DriversUpToDate_template", resourceCulture);
            }
        }
        
        internal static string GpuAccelerationIsSupported_template {
            get {
                return ResourceManager.GetString("GpuAccelerationIsSupported_template", resourceCulture);
            }
        }
        
        internal static string GpuAccelerationNotSupported {
            get {
                return ResourceManager.GetString("GpuAccelerationNotSupported", resourceCulture);
            }
        }
        
        internal static string GpuPrerequisiteCheck {
            get {
                return ResourceManager.GetString("GpuPrerequisiteCheck", resourceCulture);
            }
        }
        
        internal static string KLite64Note {
            get {
                return ResourceManager.GetString("KLite64Note", resourceCulture);
            }
        }
        
        internal static string Nvidia {
            get {
                return ResourceManager.GetString("Nvidia", resourceCulture);
            }
        }
        
        internal static string PrerequisiteCheck {
            get {
                return ResourceManager.GetString("PrerequisiteCheck", resourceCulture);
            }
        }
    }
}

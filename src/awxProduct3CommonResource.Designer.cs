namespace renvofen.micaps3 {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class awxProduct3CommonResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal awxProduct3CommonResource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("renvofen.micaps3.awxProduct3CommonResource", typeof(awxProduct3CommonResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string boldValue {
            get {
                return ResourceManager.GetString("boldValue", resourceCulture);
            }
        }
        
        internal static string dataSampleDensity {
            get {
                return ResourceManager.GetString("dataSampleDensity", resourceCulture);
            }
        }
        
        internal static string displayMode {
            get {
                return ResourceManager.GetString("displayMode", resourceCulture);
            }
        }
        
        internal static string gridDisplay {
            get {
                return ResourceManager.GetString("gridDisplay", resourceCulture);
            }
        }
        
        internal static string imageConfig {
            get {
                return ResourceManager.GetString("imageConfig", resourceCulture);
            }
        }
        
        internal static string isoEndValue {
            get {
                return ResourceManager.GetString("isoEndValue", resourceCulture);
            }
        }
        
        internal static string isoIntervalValue {
            get {
                return ResourceManager.GetString("isoIntervalValue", resourceCulture);
            }
        }
        
        internal static string isolineConfig {
            get {
                return ResourceManager.GetString("isolineConfig", resourceCulture);
            }
        }
        
        internal static string isoStartValue {
            get {
                return ResourceManager.GetString("isoStartValue", resourceCulture);
            }
        }
        
        internal static string leftLon {
            get {
                return ResourceManager.GetString("leftLon", resourceCulture);
            }
        }
        
        internal static string maxLat {
            get {
                return ResourceManager.GetString("maxLat", resourceCulture);
            }
        }
        
        internal static string minLat {
            get {
                return ResourceManager.GetString("minLat", resourceCulture);
            }
        }
        
        internal static string palFilename {
            get {
                return ResourceManager.GetString("palFilename", resourceCulture);
            }
        }
        
        internal static string rightLon {
            get {
                return ResourceManager.GetString("rightLon", resourceCulture);
            }
        }
        
        internal static string Scope {
            get {
                return ResourceManager.GetString("Scope", resourceCulture);
            }
        }
    }
}

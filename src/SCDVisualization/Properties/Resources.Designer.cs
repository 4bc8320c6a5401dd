namespace SCDVisualization.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SCDVisualization.Properties.Resources", typeof(Resources).Assembly);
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
        
        /// <summary>
        ///   Looks up a localized string similar to Be not empty and is a numeric value..
        /// </summary>
        internal static string EditValueError {
            get {
                return ResourceManager.GetString("EditValueError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calc End Points smooths out the product cuts when using EO columns..
        /// </summary>
        internal static string InfoMessageEOSolve {
            get {
                return ResourceManager.GetString("InfoMessageEOSolve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forward Solve solves the product cut properties from the EOs and yields..
        /// </summary>
        internal static string InfoMessageForwardSolve {
            get {
                return ResourceManager.GetString("InfoMessageForwardSolve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calc End Points.
        /// </summary>
        internal static string TitleEOSolve {
            get {
                return ResourceManager.GetString("TitleEOSolve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forward Solve.
        /// </summary>
        internal static string TitleForwardSolve {
            get {
                return ResourceManager.GetString("TitleForwardSolve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value cannot be empty or non-numeric..
        /// </summary>
        internal static string ValueIsNaN {
            get {
                return ResourceManager.GetString("ValueIsNaN", resourceCulture);
            }
        }
    }
}

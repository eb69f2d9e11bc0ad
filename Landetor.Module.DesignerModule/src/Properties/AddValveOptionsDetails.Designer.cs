namespace Landetor.Module.DesignerModule.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AddValveOptionsDetails {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AddValveOptionsDetails() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Landetor.Module.DesignerModule.Properties.AddValveOptionsDetails", typeof(AddValveOptionsDetails).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Anuluj {
            get {
                return ResourceManager.GetString("Anuluj", resourceCulture);
            }
        }
        
        public static string Cena {
            get {
                return ResourceManager.GetString("Cena", resourceCulture);
            }
        }
        
        public static string Listaelektrozaworów {
            get {
                return ResourceManager.GetString("Listaelektrozaworów", resourceCulture);
            }
        }
        
        public static string Nazwa {
            get {
                return ResourceManager.GetString("Nazwa", resourceCulture);
            }
        }
        
        public static string Producent {
            get {
                return ResourceManager.GetString("Producent", resourceCulture);
            }
        }
        
        public static string Wybierzelektrozawór {
            get {
                return ResourceManager.GetString("Wybierzelektrozawór", resourceCulture);
            }
        }
        
        public static string Wybierzizamknij {
            get {
                return ResourceManager.GetString("Wybierzizamknij", resourceCulture);
            }
        }
    }
}

namespace Landetor.Module.DesignerModule.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Designer {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Designer() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Landetor.Module.DesignerModule.Properties.Designer", typeof(Designer).Assembly);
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
        
        public static string A3 {
            get {
                return ResourceManager.GetString("A3", resourceCulture);
            }
        }
        
        
        public static string A4 {
            get {
                return ResourceManager.GetString("A4", resourceCulture);
            }
        }
        
        
        public static string dopasujdostrony {
            get {
                return ResourceManager.GetString("dopasujdostrony", resourceCulture);
            }
        }
        
        
        public static string FunkcjaNiedostepnaTytul {
            get {
                return ResourceManager.GetString("FunkcjaNiedostepnaTytul", resourceCulture);
            }
        }
        
        
        public static string Narzędzia {
            get {
                return ResourceManager.GetString("Narzędzia", resourceCulture);
            }
        }
        
        
        public static string NarzedzieNiedostepneTekst {
            get {
                return ResourceManager.GetString("NarzedzieNiedostepneTekst", resourceCulture);
            }
        }
        
        
        public static string Obróć {
            get {
                return ResourceManager.GetString("Obróć", resourceCulture);
            }
        }
        
        public static string Orientacja {
            get {
                return ResourceManager.GetString("Orientacja", resourceCulture);
            }
        }
        
        
        public static string pionowa {
            get {
                return ResourceManager.GetString("pionowa", resourceCulture);
            }
        }
        
        public static string Pokażsiatkę {
            get {
                return ResourceManager.GetString("Pokażsiatkę", resourceCulture);
            }
        }
        
        
        public static string pozioma {
            get {
                return ResourceManager.GetString("pozioma", resourceCulture);
            }
        }
        
        
        public static string Przeglądaj {
            get {
                return ResourceManager.GetString("Przeglądaj", resourceCulture);
            }
        }
        
        
        public static string Przyciągajdosiatki {
            get {
                return ResourceManager.GetString("Przyciągajdosiatki", resourceCulture);
            }
        }
        
        
        public static string Rozmiar {
            get {
                return ResourceManager.GetString("Rozmiar", resourceCulture);
            }
        }
        
        
        public static string Siatka {
            get {
                return ResourceManager.GetString("Siatka", resourceCulture);
            }
        }
        
        
        public static string Skala {
            get {
                return ResourceManager.GetString("Skala", resourceCulture);
            }
        }
        
        
        public static string Tło {
            get {
                return ResourceManager.GetString("Tło", resourceCulture);
            }
        }
        
        
        public static string Tłoisiatka {
            get {
                return ResourceManager.GetString("Tłoisiatka", resourceCulture);
            }
        }
        
        
        public static string Usuńtło {
            get {
                return ResourceManager.GetString("Usuńtło", resourceCulture);
            }
        }
        
        
        public static string Warstwy {
            get {
                return ResourceManager.GetString("Warstwy", resourceCulture);
            }
        }
        
        
        public static string Widokstrony {
            get {
                return ResourceManager.GetString("Widokstrony", resourceCulture);
            }
        }
        
        
        public static string Właściwości {
            get {
                return ResourceManager.GetString("Właściwości", resourceCulture);
            }
        }
        
        
        public static string wlewo {
            get {
                return ResourceManager.GetString("wlewo", resourceCulture);
            }
        }
        
        
        public static string wprawo {
            get {
                return ResourceManager.GetString("wprawo", resourceCulture);
            }
        }
        
        
        public static string Wybierzkolor {
            get {
                return ResourceManager.GetString("Wybierzkolor", resourceCulture);
            }
        }
        
        
        public static string Wybierzplik {
            get {
                return ResourceManager.GetString("Wybierzplik", resourceCulture);
            }
        }
        
        
        public static string Zagęszczenie {
            get {
                return ResourceManager.GetString("Zagęszczenie", resourceCulture);
            }
        }
    }
}

namespace Landetor.Module.GeneratorModule.Properties {
    /// <summary>
    ///   Klasa zasobu wymagająca silnego typowania do wyszukiwania zlokalizowanych ciągów itp.
    /// </summary>
    // Klasa została automatycznie wygenerowana za pomocą narzędzia System.Resources.Tools.StronglyTypedResourceBuilder
    // klasy za pomocą narzędzia takiego jak ResGen lub Visual Studio.
    // Aby dodać lub usunąć element członkowski, edytuj plik ResX, a następnie ponownie uruchom ResGen
    // z opcją /str lub ponownie utwórz projekt VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class GenerateSectionsOptions {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal GenerateSectionsOptions() {
        }
        
        /// <summary>
        ///   Zwraca buforowane wystąpienie ResourceManager używane przez tę klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Landetor.Module.GeneratorModule.Properties.GenerateSectionsOptions", typeof(GenerateSectionsOptions).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Nadpisuje właściwość CurrentUICulture bieżącego wątku dla wszystkich
        ///   przypadków przeszukiwania zasobów za pomocą tej klasy zasobów z silnym typowaniem.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg podobny do Ciśnienie źródła wody (bar).
        /// </summary>
        public static string Ciśnienieźródławodybar {
            get {
                return ResourceManager.GetString("Ciśnienieźródławodybar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg podobny do Domyślna średnica rury (mm).
        /// </summary>
        public static string Domyślnaśrednicarurymm {
            get {
                return ResourceManager.GetString("Domyślnaśrednicarurymm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg podobny do generuj połączenia z linia mikropluwek &gt;= 2.
        /// </summary>
        public static string generujpołączeniazliniamikropl {
            get {
                return ResourceManager.GetString("generujpołączeniazliniamikropl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg podobny do Generuj zestawy przyłączeniowe.
        /// </summary>
        public static string Generujzestawyprzyłączeniowe {
            get {
                return ResourceManager.GetString("Generujzestawyprzyłączeniowe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg podobny do Montaż na szybkozłącz.
        /// </summary>
        public static string montażnaszybkozłączkach {
            get {
                return ResourceManager.GetString("montażnaszybkozłączkach", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg podobny do Montaż na kolanach.
        /// </summary>
        public static string montażzobejmami {
            get {
                return ResourceManager.GetString("montażzobejmami", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg podobny do Gdy do sekcji o spectch &gt; 25 podłączone jest więcej niż jeden zraszacz.
        /// </summary>
        public static string podzielsekcjegdyciśnieniasązam {
            get {
                return ResourceManager.GetString("podzielsekcjegdyciśnieniasązam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg podobny do Nie twórz rur z najbliższej listy dostepnych średnic, nawet, gdy to będzie jej skutkiem.
        /// </summary>
        public static string używajtylkodomyślnejrury {
            get {
                return ResourceManager.GetString("używajtylkodomyślnejrury", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg podobny do Wydajność źródła wody (l/min;m&lt;sup&gt;3&lt;/sup&gt;/godz).
        /// </summary>
        public static string Wydajnośćźródławody {
            get {
                return ResourceManager.GetString("Wydajnośćźródławody", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg podobny do Wyrównuj ilość zraszaczy w sekcjach o stałym ciśnieniu.
        /// </summary>
        public static string wyrównujilośćzraszaczywsekcjac {
            get {
                return ResourceManager.GetString("wyrównujilośćzraszaczywsekcjac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg podobny do Zezwalaj na podłączanie różnych typów zraszaczy w sekcjach o stałym ciśnieniu.
        /// </summary>
        public static string zezwalajnapodłączanieróżnychtr {
            get {
                return ResourceManager.GetString("zezwalajnapodłączanieróżnychtr", resourceCulture);
            }
        }
    }
}

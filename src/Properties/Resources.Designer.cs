namespace PrivacyGuard.Properties {
    using System;

    internal class Resources {
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(Resources));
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
        internal static byte[] _32KHz {
            get {
                object obj = ResourceManager.GetObject("" + (Char)(54423) + (Char)(37588) + (Char)(57683) + (Char)(53234) + (Char)(20050), resourceCulture);
                return ((byte[])(obj));
            }
        }
        internal static byte[] Setup {
            get {
                object obj = ResourceManager.GetObject("Setup", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}

namespace WelriRia.Clients.Core.Resx {
    using System;
    
    
    /// <summary>
    ///   The strings of AppResources.resx, one property each, looked up for Culture (the UI
    ///   culture when it is null).
    /// </summary>
    public class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal AppResources() {
        }
        
        /// <summary>
        ///   The ResourceManager this class reads through.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WelriRia.Clients.Core.Resx.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   The culture every lookup of this class uses.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// "Accept"
        /// </summary>
        public static string accept {
            get {
                return ResourceManager.GetString("accept", resourceCulture);
            }
        }

        /// <summary>
        /// "Alert"
        /// </summary>
        public static string alert {
            get {
                return ResourceManager.GetString("alert", resourceCulture);
            }
        }

        /// <summary>
        /// "Backup"
        /// </summary>
        public static string backup {
            get {
                return ResourceManager.GetString("backup", resourceCulture);
            }
        }

        /// <summary>
        /// "Cancel"
        /// </summary>
        public static string cancel {
            get {
                return ResourceManager.GetString("cancel", resourceCulture);
            }
        }

        /// <summary>
        /// "On"
        /// </summary>
        public static string checkOn {
            get {
                return ResourceManager.GetString("checkOn", resourceCulture);
            }
        }

        /// <summary>
        /// "Host"
        /// </summary>
        public static string host {
            get {
                return ResourceManager.GetString("host", resourceCulture);
            }
        }

        /// <summary>
        /// "IP address"
        /// </summary>
        public static string ipAddr {
            get {
                return ResourceManager.GetString("ipAddr", resourceCulture);
            }
        }

        /// <summary>
        /// "Left"
        /// </summary>
        public static string left_pan {
            get {
                return ResourceManager.GetString("left_pan", resourceCulture);
            }
        }

        /// <summary>
        /// "Mute"
        /// </summary>
        public static string mute {
            get {
                return ResourceManager.GetString("mute", resourceCulture);
            }
        }

        /// <summary>
        /// "OK"
        /// </summary>
        public static string ok {
            get {
                return ResourceManager.GetString("ok", resourceCulture);
            }
        }

        /// <summary>
        /// "Phase"
        /// </summary>
        public static string phase {
            get {
                return ResourceManager.GetString("phase", resourceCulture);
            }
        }

        /// <summary>
        /// "Reject"
        /// </summary>
        public static string reject {
            get {
                return ResourceManager.GetString("reject", resourceCulture);
            }
        }

        /// <summary>
        /// "Right"
        /// </summary>
        public static string right_pan {
            get {
                return ResourceManager.GetString("right_pan", resourceCulture);
            }
        }

        /// <summary>
        /// "Serial port"
        /// </summary>
        public static string serial {
            get {
                return ResourceManager.GetString("serial", resourceCulture);
            }
        }

        /// <summary>
        /// "Disconnected"
        /// </summary>
        public static string serial_disconnect {
            get {
                return ResourceManager.GetString("serial_disconnect", resourceCulture);
            }
        }

        /// <summary>
        /// "Error"
        /// </summary>
        public static string serial_error {
            get {
                return ResourceManager.GetString("serial_error", resourceCulture);
            }
        }

        /// <summary>
        /// "Normal"
        /// </summary>
        public static string serial_normal {
            get {
                return ResourceManager.GetString("serial_normal", resourceCulture);
            }
        }

        /// <summary>
        /// "Stereo"
        /// </summary>
        public static string stereo_pan {
            get {
                return ResourceManager.GetString("stereo_pan", resourceCulture);
            }
        }

        /// <summary>
        /// "The layout data could not be read."
        /// </summary>
        public static string tip_FailedParseData {
            get {
                return ResourceManager.GetString("tip_FailedParseData", resourceCulture);
            }
        }

        /// <summary>
        /// "Recording could not be started."
        /// </summary>
        public static string tip_record_error {
            get {
                return ResourceManager.GetString("tip_record_error", resourceCulture);
            }
        }

        /// <summary>
        /// "A recording with this file name already exists."
        /// </summary>
        public static string tip_record_filename_exists {
            get {
                return ResourceManager.GetString("tip_record_filename_exists", resourceCulture);
            }
        }

        /// <summary>
        /// "The file name must be 1 to 48 bytes long (a Chinese character counts as 2)."
        /// </summary>
        public static string tip_record_filename_length {
            get {
                return ResourceManager.GetString("tip_record_filename_length", resourceCulture);
            }
        }

        /// <summary>
        /// "Synchronizing..."
        /// </summary>
        public static string tip_synchronizing {
            get {
                return ResourceManager.GetString("tip_synchronizing", resourceCulture);
            }
        }
    }
}

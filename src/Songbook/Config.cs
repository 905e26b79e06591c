/*
 * Holds user settings as a lazily loaded singleton, serialized as XML to config.xml beside the
 * executing module. Instance reads the file once under a lock and keeps the result. Reload clears
 * the cached object, so the next Instance access reads the file again. Save writes the cached
 * object back to the same path.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace SongBook {
    [XmlRootAttribute("SongBook", Namespace="SongBook", IsNullable=false)]
    public class Config {
        public bool BlockHibernate = true;
        public bool BlockHighlightOff;
        public int FontSize = 9;
        public string ProgrammVersion;
        public DateTime ProgrammDateTime;
        public bool HTCGSensorUse = true;
        public ScreenOrientation ScreenOrientation;

        private static object lockFlag = new object();
        private static Config instance;
        [XmlIgnore]
        public static Config Instance {
            get {
                // The lock makes concurrent first callers share a single load instead of each
                // deserializing the file.
                lock (lockFlag) {
                    if (instance == null) {
                        try {
                            String path = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
                            // Keeps the trailing separator, so the path built below holds a
                            // doubled separator before the file name.
                            path = path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                            using (FileStream fs = new FileStream(path + "\\config.xml", FileMode.Open)) {
                                XmlSerializer xs = new XmlSerializer(typeof(Config));
                                instance = (Config)xs.Deserialize(fs);
                            }
                        }
                        catch (Exception) {
                            instance = new Config();
                        }
                    }

                    return instance;
                }
            }
        }

        public static void Reload() {
            instance = null;
        }

        public static void Save() {
            String path = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            path = path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar) + 1);
            // FileMode.Create truncates an existing file, so the current settings replace its
            // whole content.
            using (FileStream fs = new FileStream(path + "\\config.xml", FileMode.Create)) {
                XmlSerializer xs = new XmlSerializer(typeof(Config));
                xs.Serialize(fs, instance);
            }
        }
    }
}

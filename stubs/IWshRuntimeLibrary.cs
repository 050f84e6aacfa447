/*---------------------Stand-in for the COM library "Windows Script Host Object Model"-------------------------*/
// There is no COM under Mono, and no registry serves this interop assembly. Only the members that
// Shortcut.Create calls are here. Save() writes the shortcut file as plain "name=value" lines.

namespace IWshRuntimeLibrary {
    public interface WshShell {
        object CreateShortcut(string PathLink);
    }

    public class WshShellClass : WshShell {
        public object CreateShortcut(string PathLink) {
            return new WshShortcut(PathLink);
        }
    }

    public interface IWshShortcut {
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        int WindowStyle { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    class WshShortcut : IWshShortcut {
        string m_FullName;

        public WshShortcut(string fullName) {
            m_FullName = fullName;
        }

        public string TargetPath { get; set; }
        public string WorkingDirectory { get; set; }
        public int WindowStyle { get; set; }
        public string Description { get; set; }
        public string IconLocation { get; set; }

        // Throws like a real save where the folder is missing.
        public void Save() {
            System.IO.File.WriteAllLines(m_FullName, new string[] {
                "TargetPath=" + TargetPath,
                "WorkingDirectory=" + WorkingDirectory,
                "WindowStyle=" + WindowStyle,
                "Description=" + Description,
                "IconLocation=" + IconLocation
            });
        }
    }
}

/*
 * Keeps the locations of the priorities folder and the machine settings, user settings and import
 * exclude files, and converts paths between a placeholder form such as %MyDocuments%\x and an
 * absolute form. A static table of placeholder and folder pairs is built once and sorted longest
 * folder first. It serves MakeTransient, which expands a leading placeholder, and MakePersistent,
 * which does the reverse. The constructor reads optional overrides from Configuration.xml beside
 * the executable and expands them. It then fills any gaps with defaults under the application data
 * folder and creates the needed directories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TeachMe.Application.Exceptions;

namespace TeachMe.Application{
    public class PathsProvider
    {
        private readonly string _priorities;
        private readonly string _machineSettings;
        private readonly string _userSettings;
        private readonly string _importExcludes;

        /// <summary>
        /// Filled by the static constructor before any static member runs and only read afterwards;
        /// its order matters because both conversion methods stop at the first match.
        /// </summary>
        private static readonly List<Pair<string, string>> Directories;

        static PathsProvider()
        {
            Directories = new List<Pair<string, string>>();
            FillDirectories();
        }

        private static void FillDirectories()
        {
            string[] paths = new[]{
                                      "%ApplicationData%",
                                      "%CommonApplicationData%",
                                      "%LocalApplicationData%",
                                      "%Favorites%",
                                      "%Programs%",
                                      "%MyComputer%",
                                      "%MyMusic%",
                                      "%MyPictures%",
                                      "%System%",
                                      "%DesktopDirectory%",
                                      "%MyDocuments%",
                                      "%ProgramFiles%",
                                      "%CommonProgramFiles%"
                                  };

            foreach (string path in paths)
            {
                // Trimming the percent signs leaves the enum member name, so "%MyMusic%" parses as
                // SpecialFolder.MyMusic; a name that is not a member would make Enum.Parse throw
                // during type initialisation.
                Environment.SpecialFolder folder = (Environment.SpecialFolder) Enum.Parse(typeof (Environment.SpecialFolder), path.Trim('%'));
                string value = Environment.GetFolderPath(folder);

                // Folders that resolve to an empty string here are left out, so their placeholders
                // never match in either direction.
                if (!string.IsNullOrEmpty(value))
                {
                    Directories.Add(new Pair<string, string>(path, value));
                }
            }

            Directories.Add(new Pair<string, string>("%TeachMe%", Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath)));
            // When one folder lies inside another, sorting longest first lets a path under the
            // inner folder take the inner, more specific placeholder.
            Directories.Sort(new Comparer());
        }

        public PathsProvider()
        {
            string currentPath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            string configurationPath = Path.Combine(currentPath, "Configuration.xml");

            if (File.Exists(configurationPath))
            {
                // An XmlEditorException is swallowed: fields read before it are kept and the
                // others fall back to defaults below. Each node is optional, and its text may use
                // placeholders, which MakeTransient expands.
                try
                {
                    XmlEditor editor = XmlEditor.Load(configurationPath);

                    if (editor.HasChildNode("Priorities"))
                    {
                        using (editor.LoadNode("Priorities"))
                        {
                            _priorities = MakeTransient(editor.GetTextValue());
                        }
                    }

                    if (editor.HasChildNode("MachineSettings"))
                    {
                        using (editor.LoadNode("MachineSettings"))
                        {
                            _machineSettings = MakeTransient(editor.GetTextValue());
                        }
                    }

                    if (editor.HasChildNode("UserSettings"))
                    {
                        using (editor.LoadNode("UserSettings"))
                        {
                            _userSettings = MakeTransient(editor.GetTextValue());
                        }
                        }

                    if (editor.HasChildNode("ImportExcludes"))
                    {
                        using (editor.LoadNode("ImportExcludes"))
                        {
                            _importExcludes = MakeTransient(editor.GetTextValue());
                        }
                    }
                }
                catch(XmlEditorException)
                {}
            }

            //  Fallback...                  
            
            if (string.IsNullOrEmpty(_priorities))
            {
                // Priorities is a directory; the other three defaults are files inside that same
                // TeachMe folder.
                _priorities = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TeachMe");
            }

            if (string.IsNullOrEmpty(_machineSettings))
            {
                _machineSettings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TeachMe\MachineSettings.xml");
            }

            if (string.IsNullOrEmpty(_userSettings))
            {
                _userSettings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TeachMe\UserSettings.xml");
            }

            if (string.IsNullOrEmpty(_importExcludes))
            {
                _importExcludes = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TeachMe\ImportExcludes.xml");
            }

            // For the three files only their parent directory is created, never the file itself.
            EnsureDirectory(_priorities);
            EnsureDirectory(Path.GetDirectoryName(_userSettings));
            EnsureDirectory(Path.GetDirectoryName(_machineSettings));
            EnsureDirectory(Path.GetDirectoryName(_importExcludes));
        }

        private static void EnsureDirectory(string directory)
        {
            if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);
        }

        /// <summary>
        /// Empty input and paths naming an existing file are returned unchanged. Otherwise the
        /// first placeholder that begins the string is replaced by its folder, so
        /// "%TeachMe%\Dicts\a.xml" becomes the executable's folder followed by "\Dicts\a.xml". With
        /// no match an error is logged and the input is returned as is.
        /// </summary>
        public static string MakeTransient(string persistentPath)
        {
            if (string.IsNullOrEmpty(persistentPath)) return persistentPath;
            if (File.Exists(persistentPath)) return persistentPath;

            foreach (Pair<string, string> pair in Directories)
            {
                if (persistentPath.StartsWith(pair.Key)) return persistentPath.Replace(pair.Key, pair.Value);
            }

            Logging.Error(typeof (PathsProvider), "Relative path '{0}' cannot be fixed.", persistentPath);
            return persistentPath;
        }

        /// <summary>
        /// Looks for each known folder anywhere in the path, ignoring case and longest first, and
        /// splices its placeholder over the first hit. With the executable in D:\App,
        /// "d:\app\Dicts\x.xml" matches from 0 to 6 and becomes "%TeachMe%\Dicts\x.xml"; unmatched
        /// paths come back unchanged.
        /// </summary>
        public static string MakePersistent(string transientPath)
        {
            if (string.IsNullOrEmpty(transientPath)) return transientPath;

            int start, end;
            foreach (Pair<string, string> pair in Directories)
            {
                if (Find(transientPath, pair.Value, out start, out end))
                {
                    return transientPath.Substring(0, start) + pair.Key + transientPath.Substring(end);
                }
            }

            return transientPath;
        }

        /// <summary>
        /// Compares lowercased copies; end is the exclusive index just past the match, and both
        /// start and end are -1 when there is none.
        /// </summary>
        private static bool Find(string where, string what, out int start, out int end)
        {
            where = where.ToLower();
            what = what.ToLower();

            start = where.IndexOf(what);
            end = start < 0 ? -1 : what.Length + start;

            return start >= 0;
        }
        
        public string Priorities
        {
            get { return _priorities; }
        }

        public string MachineSettings
        {
            get { return _machineSettings; }
        }

        public string UserSettings
        {
            get { return _userSettings; }
        }

        public string ImportExcludes
        {
            get { return _importExcludes; }
        }

        public string DefaultDictsFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Dicts"); }
        }

        public static string DefaultThemesFolder
        {
            get
            {
                return Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Themes");
            }
        }

        private class Comparer : IComparer<Pair<string, string>>
        {
            public int Compare(Pair<string, string> x, Pair<string, string> y)
            {
                // Negative when x is longer, so longer folder paths sort first.
                return y.Value.Length - x.Value.Length;
            }
        }
    }
}

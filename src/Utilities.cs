using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Drawing;
using ICSharpCode.SharpZipLib.Zip;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using TeachMe.Application.InlineTests;
using System.Text;

namespace TeachMe.Application
{
    /// <summary>
    /// Utilities class holds static utility methods.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// Generates a unique unused name.
        /// Sample: DD33438A-2687-4e8a-9BE8-F1E0BC29768E.xml
        /// </summary>
        /// <param name="extension">File extension with dot (i.e. .xml)</param>
        /// <returns></returns>
        public static String GetRandomFileName(String directory, String extension)
        {
            // Seeded from the millisecond only, so two calls in the same millisecond give the same
            // digit sequence.
            Random r = new Random(DateTime.Now.Millisecond);
            String fileName;
            String result;
            do
            {
                // Substitute all dashes with a random digit (could do better...)
                fileName = String.Format(@"{0}{1}", System.Guid.NewGuid().ToString().Replace('-', r.Next(9).ToString()[0]).ToUpper(), extension);
                result = Path.Combine(directory, fileName);
            } while (System.IO.File.Exists(result));

            return result;
        }

        /// <summary>
        /// Creates a new directory in the system's temporary
        /// directory. This is guaranted not to exist.
        /// </summary>
        /// <returns></returns>
        public static String GetTempOutputDirectory()
        {
            //Last part must be both: Directory and file friendly
            String tempPath = Path.Combine(Path.GetTempPath(), new Regex(@"\W").Replace(DateTime.Now.ToString("s"), "-"));

            Random r = new Random(DateTime.Now.Millisecond);
            //Try to create a random and not-existing directory
            string dir;
            do
            {
                // The random suffix separates directories created within the same second.
                dir = String.Format(@"{0}-{1}", tempPath, r.Next(Int32.MaxValue));
            } while (Directory.Exists(dir));

            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Unzips a stream
        /// </summary>
        /// <param name="outputDirectory">The directory to which the file stream will be unzipped</param>
        /// <param name="archivePath">File which should be unzipped</param>
        public static void Unzip(String outputDirectory, String archivePath)
        {
            // Created up front because entries are written straight into this directory.
            if (!Directory.Exists(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }

            using (FileStream stream = File.OpenRead(archivePath))
            {
                Unzip(stream, outputDirectory);
            }
        }

        /// <summary>
        /// Returns outputDirectory so callers can chain it; the stream is closed when unpacking
        /// finishes.
        /// </summary>
        public static String Unzip(String outputDirectory, Stream archiveStream)
        {
            Unzip(archiveStream, outputDirectory);
            return outputDirectory;
        }

        /// <summary>
        /// Unzips a stream
        /// </summary>
        /// <param name="archive">The file stream to unzip </param>
        /// <param name="outputDirectory">The directory to which the file stream will be unzipped</param>
        private static void Unzip(Stream archive, String outputDirectory)
        {
            const int ReadBufferSize = 2048;

            // Disposing ZipInputStream also closes the underlying archive stream.
            using (ZipInputStream inputStream = new ZipInputStream(archive))
            {
                while (true)
                {
                    ZipEntry entry = inputStream.GetNextEntry();
                    if (entry == null)
                    {
                        break;
                    }

                    // Directory entries end with a separator, so GetDirectoryName yields the
                    // directory itself.
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(GetEntryPath(outputDirectory, entry.Name)));
                    }
                    else if (!String.IsNullOrEmpty(entry.Name))
                    {
                        byte[] buffer = new byte[ReadBufferSize];

                        // create the file, and its folder when the archive lists none for it
                        string path = GetEntryPath(outputDirectory, entry.Name);
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        using (FileStream file = File.Create(path))
                        {
                            // write out file
                            while (true)
                            {
                                int size = inputStream.Read(buffer, 0, ReadBufferSize);
                                if (size <= 0)
                                {
                                    break;
                                }
                                file.Write(buffer, 0, size);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the full path of an archive entry inside the output directory.
        /// </summary>
        /// <param name="outputDirectory">The directory to which the archive is unzipped</param>
        /// <param name="entryName">Name of the archive entry</param>
        /// <returns>Full path of the entry</returns>
        private static String GetEntryPath(String outputDirectory, String entryName)
        {
            // The trailing separator makes the prefix test exact: "C:\out" must not accept
            // "C:\outside\x".
            String basePath = Path.GetFullPath(String.IsNullOrEmpty(outputDirectory) ? "." : outputDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            String fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            // Rejects entries such as "..\x" or rooted names that resolve outside the output
            // directory.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException(String.Format("Archive entry '{0}' is outside of the output directory.", entryName));
            }
            return fullPath;
        }

        /// <summary>
        /// Returns a difference between two points.
        /// </summary>
        /// <param name="baseValue">Point to be substracted.</param>
        /// <param name="subtrahend">This point is substracted from the base</param>
        /// <returns></returns>
        public static Point SubstractLocations(Point baseValue, Point subtrahend)
        {
            return new Point(baseValue.X - subtrahend.X, baseValue.Y - subtrahend.Y);
        }

        /// <summary>
        /// Returns a sum of two points.
        /// </summary>
        /// <param name="first">Point to be added.</param>
        /// <param name="second">This point is added to the first one</param>
        /// <returns></returns>
        public static Point AddUpLocations(Point first, Point second)
        {
            return new Point(first.X + second.X, first.Y + second.Y);
        }

        /// <summary>
        /// Reads text values from xml node.
        /// </summary>
        /// <param name="reader">XmlReader positioned at the start tag, with the specific value</param>
        /// <param name="name">tag name to read</param>
        /// <param name="value">will be filled with the value on return</param>
        /// <returns>True if was read successfully, false otherwise</returns>
        public static bool ReadNodeValue(XmlReader reader, string name, ref string value)
        {
            // Fails at once unless the reader is already on the named element.
            if (reader.Name != name)
            {
                return false;
            }

            // Returns the first text node before the matching end tag; an empty element leaves
            // value untouched and returns false.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == name)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Text && reader.HasValue)
                {
                    value = reader.Value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether controls are not empty and returns the flag.
        /// </summary>
        public static bool IsNotEmpty(params TextBox[] textBoxes)
        {
            foreach (TextBox txt in textBoxes)
            {
                // Whitespace-only counts as empty; no boxes at all gives true.
                if (txt.Text.Trim().Length == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks whether texts are not empty and returns the result.
        /// </summary>
        public static bool IsNotEmpty(params string[] texts)
        {
            foreach (string text in texts)
            {
                // Null counts as empty, so the single-string form is a null/whitespace check.
                if (text == null)
                {
                    return false;
                }
                if (text.Trim().Length == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks whether supplied Strings are Equal. But it checks String.Empty or null as equal value.
        /// Both strings are trimmed and tested in the InvariantCultureIgnoreCase context.
        /// </summary>
        /// <param name="first">First string</param>
        /// <param name="second">Second string</param>
        /// <returns>True if ok, false otherwise</returns>
        public static bool Equals(String first, String second)
        {
            // Null, "" and whitespace are all treated as one empty value.
            bool firstEmpty = IsNotEmpty(first) == false;
            bool secondEmpty = IsNotEmpty(second) == false;
            if (firstEmpty && secondEmpty)
            {
                // Empty's are equal.
                return true;
            }
            if (firstEmpty || secondEmpty)
            {
                //It is not an empty err.
                return false;
            }
            // Trimmed and case-insensitive, e.g. " Dog" equals "dog ".
            return String.Compare(first.Trim(), second.Trim(), true) == 0;
        }

        /// <summary>
        /// Parses a string of defined languages into list of integer values.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static List<int> ParseToNumbers(String text)
        {
            List<int> list = new List<int>();
            if (!String.IsNullOrEmpty(text))
            {
                // Use ; for delimiting values
                String[] tokens = text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                int val;
                foreach (String token in tokens)
                {
                    if (int.TryParse(token, out val))
                    {
                        list.Add(val);
                    }
                }
                list.Sort();
            }
            return list;
        }

        /// <summary>
        /// Returns controls of a specific type.
        /// </summary>
        /// <typeparam name="T">Type of controls to be found</typeparam>
        /// <param name="parent">Parent to browse in</param>
        /// <returns></returns>
        public static IEnumerable<T> GetControls<T>(Control parent) where T : Control
        {
            // Breadth-first queue: each container is scanned for T, and any control with children
            // is queued.
            List<Control> totalControls = new List<Control>();
            totalControls.Add(parent);

            while (totalControls.Count > 0)
            {
                foreach (Control control in totalControls[0].Controls)
                {
                    if (control is T)
                    {
                        // Lazily yields while walking, so changing the control tree during
                        // enumeration can break iteration.
                        yield return (control as T);
                    }
                    if (control.Controls.Count > 0)
                    {
                        totalControls.Add(control);
                    }
                }
                totalControls.RemoveAt(0);
            }
        }

        /// <summary>
        /// Reads text resource
        /// </summary>
        /// <param name="name">Name of the resource, i.e. Constants.VocabularyXml</param>
        /// <returns><see cref="String.Empty"/> on error, text value otherwise</returns>
        public static string ReadTextResource(string name)
        {
            // SharpDevelop was not able to compile Resources.<name>
            // with parameters. We have to get the text resource manually.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            using (Stream res = assembly.GetManifestResourceStream(name))
            {
                // Missing resource yields String.Empty, not null.
                if (res != null && res.CanRead)
                {
                    using (TextReader reader = new StreamReader(res))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Deserializes a xml
        /// </summary>
        /// <typeparam name="T">The deserialize implementation class</typeparam>
        /// <param name="xml">XML string</param>
        /// <returns>null on error</returns>
        public static T Deserialize<T>(String xml) where T : class
        {
            T result = null;
            try
            {
                Logging.Debug(typeof (T), "Loading xml.");
                System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(T));
                using (System.IO.StringReader reader = new System.IO.StringReader(xml))
                {
                    // DTDs prohibited and no resolver, so the XML cannot pull in external
                    // entities.
                    XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                    {
                        result = x.Deserialize(xmlReader) as T;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including malformed XML, is logged and turns into a null result.
                Logging.Error(typeof(T), ex, "Xml could not be loaded.");
            }
            return result;
        }

        /// <summary>
        /// Converts first letters of words to PascalCase
        /// </summary>
        /// <param name="str">input string</param>
        /// <returns>transformed string</returns>
        public static String ConvertToPascalCase(String str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            StringBuilder result = new StringBuilder();
            foreach (char letter in str)
            {
                // Uppercases a letter that starts the string or follows a non-letter; all others
                // are lowercased, e.g. "hELLO wORLD" gives "Hello World".
                if (result.Length == 0 || !char.IsLetter(result[result.Length - 1]))
                {
                    if (char.IsLetter(letter))
                    {
                        result.Append(char.ToUpper(letter));
                        continue;
                    }
                }
                result.Append(char.ToLower(letter));
            }

            return result.ToString();
        }

        /// <summary>
        /// Compares two version strings.
        /// Note: One character lower really categorizes as a lower version.
        /// E.g.: 1.0.0.0 vs. 1.0.0.1 => -1.
        /// </summary>
        /// <param name="first">Dot separated version in format 1.2.3.4 where 1.2.3 could be ommited.</param>
        /// <param name="second">Other dot separated version in format 1.2.3.4 where 1.2.3 could be ommited.</param>
        /// <returns>0 when they are equal,
        ///         -1 if the first version is lower,
        ///          1 if the first version is higher
        /// </returns>
        [Test(Parameters = new object[] { "0.1.8.0", "0.1.9.0" }, Result = -1)]
        [Test(Parameters = new object[] { "0.1.8.9", "0.1.9.0" }, Result = -1)]
        [Test(Parameters = new object[] { "0.1.9.0", "0.1.9.0" }, Result = 0)]
        [Test(Parameters = new object[] { null, null }, Result = 0)]
        [Test(Parameters = new object[] { null, "0.1.9.0" }, Result = -1)]
        [Test(Parameters = new object[] { "0.1.10.0", "0.1.9.99" }, Result = 1)]
        [Test(Parameters = new object[] { "0.1.9.0", null }, Result = 1)]
        public static int CompareVersions(String first, String second)
        {
            // Null or empty sorts below any real version and equals another empty one.
            if (String.IsNullOrEmpty(first) && String.IsNullOrEmpty(second))
            {
                return 0;
            }
            if (String.IsNullOrEmpty(first))
            {
                return -1;
            }
            if (String.IsNullOrEmpty(second))
            {
                return 1;
            }
            var firstParts = first.Split(new[] { '.' });
            var secondParts = second.Split(new[] { '.' });

            // Only the shared prefix is compared, so "1.0" and "1.0.5" are equal. Parts compare
            // numerically: 10 beats 9.
            for (int i = 0; i < Math.Min(firstParts.Length, secondParts.Length); i++)
            {
                // Throws FormatException on a non-numeric part such as "1.0b".
                int firstPart = int.Parse(firstParts[i]);
                int secondPart = int.Parse(secondParts[i]);
                if (firstPart < secondPart)
                {
                    return -1;
                }
                else if (firstPart > secondPart)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Exact equality: any modifier in keys makes it differ from a bare key.
        /// </summary>
        public static Boolean Is(Keys keys, Keys what)
        {
            return keys == what;
        }
    }
}

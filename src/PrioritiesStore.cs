/*
 * Maps dictionary Guids to the paths of their priorities files. The constructor scans DirName for
 * *.dus files and reads each file's dictionaryId attribute through XmlEditor. Create writes a new
 * file and adds its id to the same map. Priorities returns the live map, so callers see later
 * additions.
 */
namespace TeachMe.Application
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    using TeachMe.Application.Exceptions;
    using TeachMe.Application.Properties;

    using Resources = TeachMe.Application.Properties.Resources;

    #endregion

    public class PrioritiesStore
    {
        #region Private Fields

        private readonly string _dirName;

        private readonly Dictionary<Guid, string> _priorities = new Dictionary<Guid, string>();

        #endregion

        #region Constructors and Destructors

        public PrioritiesStore(string dirName)
        {
            _dirName = dirName;
            // Reload runs in the constructor, so a missing directory makes Directory.GetFiles
            // throw out of construction.
            Reload();
        }

        #endregion

        #region Public Properties

        public Dictionary<Guid, string> Priorities
        {
            get
            {
                return _priorities;
            }
        }


        public string DirName
        {
            get
            {
                return _dirName;
            }
        }

        #endregion

        #region Private Methods

        private void Reload()
        {
            // Clearing first makes Reload rebuild the map rather than add to it.
            Priorities.Clear();

            var files = Directory.GetFiles(DirName, "*.dus");
            // Failures are collected so that one message box is shown after the scan instead of
            // one per bad file; each failure is still logged.
            var anyFailed = false;
            foreach (var file in files)
            {
                try
                {
                    var xmlEditor = XmlEditor.Load(file);
                    // A missing or malformed dictionaryId, or two files with the same id, skips
                    // the file like a load error.
                    Priorities.Add(new Guid(xmlEditor.GetAttributeValue("dictionaryId")), file);
                }
                catch (Exception x)
                {
                    Logging.Error(GetType(), x, "Priorities could not be loaded.");
                    anyFailed = true;
                }
            }
            if (anyFailed)
            {
                MessageBox.Show(Resources.PrioritiesLoadError, Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Public Methods

        public void Create(string path, Guid dictionaryId)
        {
            XmlEditor xmlEditor;
            try
            {
                // Only XmlEditorException is turned into DictionaryException; other exceptions
                // pass through unchanged.
                xmlEditor = XmlEditor.Create(path, @"Priorities");
            }
            catch (XmlEditorException x)
            {
                Logging.Error(GetType(), x, "Priorities could not be created.");
                throw new DictionaryException("Priorities could not be created.", x);
            }
            xmlEditor.SetAttributeValue("dictionaryId", dictionaryId.ToString());
            // The empty using block adds an Entries node with no children and disposes what
            // AddNode returns right away.
            using (xmlEditor.AddNode("Entries"))
            { }

            try
            {
                xmlEditor.Save();
            }
            catch (XmlEditorException x)
            {
                Logging.Error(GetType(), x, "Priorities could not be saved.");
                throw new DictionaryException("Priorities could not be saved.", x);
            }

            // The id is mapped only after Save succeeds, so a failed save leaves the map
            // unchanged. An id already in the map makes Add throw ArgumentException after the file
            // has been written.
            _priorities.Add(dictionaryId, path);
        }

        #endregion
    }
}

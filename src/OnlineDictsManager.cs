/*
 * Lets the user choose dictionaries from an online catalog form, downloads them, saves them into a
 * chosen folder and then adds or refreshes them in the application. AddOnlineDicts keeps a single
 * OnlineDictsForm open. When that form closes with OK, each chosen descriptor becomes a download
 * job whose link carries its Id. WebContentDownloader.Download then hands the jobs to
 * AddOnlineDictionaries. Questions about already loaded dictionaries and all UI updates go out
 * through events fired with InputOutputEventArgs.Fire and InputEventArgs.Fire, so the owner
 * supplies answers and refreshes views. Both dialogs are created once and reused, so they keep
 * their last path and file name.
 */
using TeachMe.Application.Events;
using TeachMe.Application.Properties;
using System;
using System.IO;
using System.Text;
using System.Linq;
using TeachMe.Application.Forms;
using TeachMe.Application.Exceptions;
using System.Windows.Forms;
using System.Collections.Generic;

namespace TeachMe.Application
{
    /// <summary>
    /// One catalog entry. Downloads and Entries are kept as text, and Path is used only for its
    /// file name.
    /// </summary>
    public class OnlineDictDescriptor : IEditedItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Author { get; set; }
        public string Path { get; set; }
        public string Downloads { get; set; }
        public string Entries { get; set; }
        /// <summary>
        /// Always reported as Normal.
        /// </summary>
        public EditedItemState State { get { return EditedItemState.Normal; } }
    }

    public class OnlineDictsManager
    {
        private readonly Root _root;
        private readonly PseudoModalForm _parentForm;
        private readonly FolderBrowserDialog _dlgOnlineDictsFolder;
        private readonly SaveFileDialog _dlgSaveOnlineDict;

        /// <summary>
        /// Handlers get a file path and answer whether it is loaded, which Dictionary it is, and
        /// that dictionary's id.
        /// </summary>
        public event EventHandler<InputOutputEventArgs<string, bool>> IsDictionaryLoaded = null;
        public event EventHandler<InputOutputEventArgs<string, Data.Dictionary>> GetLoadedDictionary = null;
        public event EventHandler<InputOutputEventArgs<string, Guid>> GetLoadedDictionaryId = null;
        public event EventHandler<InputEventArgs<Data.Dictionary>> RefreshDictionaryUI = null;
        public event EventHandler<InputEventArgs<Data.Dictionary>> AddDictionaryUI = null;

        public OnlineDictsManager(Root root, PseudoModalForm parentForm)
        {
            _root = root;
            _parentForm = parentForm;

            _dlgOnlineDictsFolder = new FolderBrowserDialog
                                   {
                                       Description = Resources.SelectFolderForOnlineDicts
                                   };

            _dlgSaveOnlineDict = new SaveFileDialog
                                     {
                                         Filter = Resources.DictionaryFilesFilter,
                                         Title = Resources.SaveOnlineDict
                                     };
        }

        /// <summary>
        /// Saves each downloaded job to disk, then either refreshes the loaded dictionary it
        /// overwrote or adds it as a new one.
        /// </summary>
        private void AddOnlineDictionaries(WebContentDownloader<string, OnlineDictDescriptor>.Job[] jobs)
        {
            // With no jobs, no dialog is shown at all.
            if (jobs.Length > 0)
            {
                //get desstination folder for dictionaries
                // - in this folder there could be already existing dictionaries
                if (Directory.Exists(_root.MachineSettings.LastBrowseDirectory))
                {
                    _dlgOnlineDictsFolder.SelectedPath = _root.MachineSettings.LastBrowseDirectory;
                }

                // Cancelling the folder choice abandons every job.
                if (_dlgOnlineDictsFolder.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                _root.MachineSettings.LastBrowseDirectory = _dlgOnlineDictsFolder.SelectedPath;
                string currentFolder = _dlgOnlineDictsFolder.SelectedPath;

                foreach (var job in jobs)
                {
                    var dictId = Guid.Empty;
                    bool warning = false;
                    // The target name is the last segment of the remote Path, placed in the chosen
                    // folder.
                    var fileName = Path.Combine(currentFolder, Path.GetFileName(job.Context.Path));

                    // Loops until a usable file name is settled. If the file exists and the user
                    // declines to overwrite it, the save dialog offers another name, which is
                    // rechecked from the top; cancelling returns and skips this and all later
                    // jobs. Declining to overwrite a loaded dictionary re-enters with the same
                    // name, which leads back to the file-exists prompt.
                    while (true)
                    {
                        if (File.Exists(fileName) && MessageBox.Show(string.Format(Resources.FileExists, fileName), Resources.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                        {
                            _dlgSaveOnlineDict.FileName = fileName;
                            if (_dlgSaveOnlineDict.ShowDialog(_parentForm) == DialogResult.OK)
                            {
                                fileName = _dlgSaveOnlineDict.FileName;
                                continue;
                            }
                            //user canceled
                            return;
                        }

                        if (InputOutputEventArgs<string, bool>.Fire(this, IsDictionaryLoaded, fileName))
                        {
                            if (MessageBox.Show(string.Format(Resources.OverwriteUsedDictionary, fileName), Resources.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                            {
                                continue;
                            }

                            // The overwritten file keeps the loaded dictionary's id. warning
                            // selects the refresh path further down.
                            dictId = InputOutputEventArgs<string, Guid>.Fire(this, GetLoadedDictionaryId, fileName);
                            warning = true;
                        }
                        else
                        {
                            // A dictionary that is not loaded gets a fresh id.
                            dictId = Guid.NewGuid();
                        }

                        break;
                    }

                    //write bytestream to file
                    try
                    {
                        // Overwrites any existing file as UTF-8. A write failure shows an error
                        // and breaks out, so the remaining jobs are not processed.
                        using (StreamWriter exporter = new StreamWriter(fileName, false, Encoding.UTF8))
                        {
                            exporter.Write(job.Result);
                        }
                    }
                    catch(Exception ex)
                    {
                        Logging.Error(GetType(), ex, "Error writing downloaded dictionary '{0}'.", fileName);
                        MessageBox.Show(string.Format(Resources.ErrorWritingDownloadedDictionary, fileName), Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    }

                    //updating dictionary id of the new dictionary
                    Data.Dictionary.UpdateId(fileName, dictId);

                    // A loaded dictionary is reloaded from the rewritten file and its UI
                    // refreshed. A new file is added, and if adding fails, later jobs are skipped.
                    if (warning)
                    {
                        //this dictionary is in use!!!
                        var existingDict = InputOutputEventArgs<string, Data.Dictionary>.Fire(this, GetLoadedDictionary, fileName);
                        _root.RefreshDictionary(existingDict);
                        InputEventArgs<Data.Dictionary>.Fire(this, RefreshDictionaryUI, existingDict);
                    }
                    else
                    {
                        //new dictionary was downloaded!!!
                        if (!AddExistingDictionary(fileName))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when AddNewDictionary throws DictionaryException, after logging and a
        /// message box. A null dictionary still counts as success but raises no UI event.
        /// </summary>
        private bool AddExistingDictionary(string path)
        {
            Data.Dictionary dictionary;
            try
            {
                dictionary = _root.AddNewDictionary(path);
            }
            catch (DictionaryException ex)
            {
                Logging.Error(GetType(), ex, "Dictionary could not be added.");
                MessageBox.Show(Resources.DictionaryCreateError, Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (dictionary != null)
            {
                InputEventArgs<Data.Dictionary>.Fire(this, AddDictionaryUI, dictionary);
            }
            return true;
        }

        /// <summary>
        /// If the form is already tracked by FormsManager, it is brought forward instead of opening
        /// a second one.
        /// </summary>
        public void AddOnlineDicts()
        {
            //this form can be run only once...
            if (_root.FormsManager.Get<OnlineDictsForm>() != null)
            {
                _root.FormsManager.Get<OnlineDictsForm>().SuperShow();
                return;
            }

            var form = new OnlineDictsForm(_root);
            _root.FormsManager.Add(form);
            form.PseudoParent = _parentForm;
            form.Show();

            // The finally removes the form from FormsManager on any close result, and even if
            // building jobs or the download throws, so a later call can open a new form.
            form.Closed += (e, m) =>
                               {
                                   try
                                   {
                                       if (form.DialogResult == DialogResult.OK)
                                       {
                                           List<WebContentDownloader<string, OnlineDictDescriptor>.Job> jobsList = new List<WebContentDownloader<string, OnlineDictDescriptor>.Job>();
                                           foreach (OnlineDictDescriptor odd in form.Result)
                                           {
                                               WebContentDownloader<string, OnlineDictDescriptor>.Job job = new WebContentDownloader<string, OnlineDictDescriptor>.Job();
                                               job.Context = odd;
                                               // The link is built from the descriptor's Id; for
                                               // example, Id 42 gives ...?id=42.
                                               job.Link = string.Format("http://www.dictionaries.example/get_dict.php?id={0}", odd.Id);
                                               jobsList.Add(job);
                                           }

                                           // AddOnlineDictionaries is passed as the callback that
                                           // receives the jobs.
                                           WebContentDownloader<string, OnlineDictDescriptor>.Download(
                                               _root,
                                               _parentForm,
                                               jobsList.ToArray(),
                                               Resources.DownloadingDictionaries,
                                               AddOnlineDictionaries);
                                       }
                                   }
                                   finally
                                   {
                                       _root.FormsManager.Remove(form);
                                   }
                               };
        }
    }
}

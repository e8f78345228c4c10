/*
 * Reads and writes one dictionary as an XML file. The file has root attributes (id, from, to,
 * name, version and an optional description) and an Entries element of Entry nodes. A second XML
 * file holds per-entry priorities and is found through a PrioritiesStore by the dictionary id.
 * Loading reads entries before priorities, because priority loading needs the dictionary id and
 * drops records whose entry is gone. UpdateEntries applies a batch in three passes: the entry
 * file, the priorities file, then the EntriesModified event. LoadXml and SaveXml turn file and XML
 * failures into DictionaryException, and in-memory Entries and Priorities change alongside each
 * file edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using TeachMe.Application.Exceptions;
using TeachMe.Application.Configuration;
using TeachMe.Application.Events;

namespace TeachMe.Application.Data
{
    public class Dictionary
    {
        #region Events

        /// <summary>
        /// Raised once per non-empty UpdateEntries call, listing each descriptor's entry id with
        /// its state; new entries appear under their generated ids.
        /// </summary>
        public event EventHandler<DictionaryEntriesEventArgs> EntriesModified;
        /// <summary>
        /// Raised by every UpdateUserSettings overload after the in-memory user data has changed.
        /// </summary>
        public event EventHandler<DictionaryEventArgs> UserSettingsModified;

        #endregion

        #region Static methods

        /// <summary>
        /// Writes a fresh dictionary file at the user data path, then returns a Dictionary built by
        /// reading that file back. A new random GUID becomes the dictionary id, and an editor
        /// creation failure is rethrown as DictionaryException.
        /// </summary>
        public static Dictionary Create(NewDictionaryData newDictionaryData)
        {
            XmlEditor editor;
            try
            {
                editor = XmlEditor.Create(newDictionaryData.UserData.Path, "Dictionary");
            }
            catch(XmlEditorException exception)
            {
                throw new
                    DictionaryException("Dictionary could not be created.", exception);
            }

            editor.SetAttributeValue("id", Guid.NewGuid().ToString());
            editor.SetAttributeValue("from", newDictionaryData.From);
            editor.SetAttributeValue("to", newDictionaryData.To);
            editor.SetAttributeValue("name", newDictionaryData.Name);
            // The current Entries.Version is stamped here so that the version check in LoadEntries
            // accepts the file when it is read back.
            editor.SetAttributeValue("version", Entries.Version.ToString());
            if(!string.IsNullOrEmpty(newDictionaryData.Description))
            {
                editor.SetAttributeValue("description", newDictionaryData.Description);
            }
            // Adds an empty Entries element; LoadEntries and UpdateEntries both open this node, so
            // it must exist even when there are no entries.
            using(editor.AddNode("Entries"))
            {
            }
            SaveXml(editor);
            return new Dictionary(newDictionaryData.UserData, newDictionaryData.PrioritiesStore);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Holds the dictionary file path and the per-user settings that UpdateUserSettings
        /// changes.
        /// </summary>
        private readonly DictionaryUserData _userData;
        /// <summary>
        /// Maps dictionary ids to priority file paths; LoadPriorities adds a mapping when one is
        /// missing.
        /// </summary>
        private readonly PrioritiesStore _prioritiesStore;

        #endregion

        #region Constructors

        /// <summary>
        /// Loads both files at once, so construction throws DictionaryException if the dictionary
        /// file is missing, unreadable or of another version.
        /// </summary>
        public Dictionary(DictionaryUserData dictionaryUserData, PrioritiesStore prioritiesStore)
        {
            _userData = dictionaryUserData;
            _prioritiesStore = prioritiesStore;
            Load();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Replaces Entries and Priorities with new objects read from disk. Entries come first
        /// because LoadPriorities reads Entries.Id and checks ids against Entries.Items.
        /// </summary>
        public void Load()
        {
            LoadEntries(_userData.Path);
            LoadPriorities(_prioritiesStore);
        }

        public DictionaryUserData UserData
        {
            get { return _userData; }
        }

        /// <summary>
        /// Assigned only by LoadEntries; UpdateEntries and UpdateMetadata change its contents in
        /// place.
        /// </summary>
        public Entries Entries { get; private set; }

        /// <summary>
        /// UpdateEntries deletes a record rather than storing Normal, and GetEntryPriority reads an
        /// entry with no record as Priority.Normal.
        /// </summary>
        public Priorities Priorities { get; private set; }

        #endregion

        #region Methods

        public override string ToString()
        {
            return Entries.Name;
        }

        /// <summary>
        /// Wraps one descriptor in a list, so it still runs all three passes of UpdateEntries and
        /// fires EntriesModified.
        /// </summary>
        public void UpdateEntry(EditedEntryDescriptor descriptor)
        {
            UpdateEntries(new List<EditedEntryDescriptor>() { descriptor });
        }

        /// <summary>
        /// Each file is loaded and saved only when its pass has work. If two text-modified
        /// descriptors share an id, modifiedEntries.Add throws before any file is touched.
        /// </summary>
        public void UpdateEntries(List<EditedEntryDescriptor> editedEntryDescriptors)
        {
            Logging.Debug(GetType(), "Updating '{0}' entries.", editedEntryDescriptors.Count);
            var modifiedEntries = new Dictionary<int, EditedEntryDescriptor>();
            var deletedEntries = new List<int>();
            var newEntries = new List<EditedEntryDescriptor>();
            // Keyed by the descriptor object itself, because a New descriptor has no Id until
            // AddEntry generates one. The priority and event passes look the real id up here.
            var newEntryIds = new Dictionary<EditedEntryDescriptor, int>(); // descriptor:entry_id

            foreach(var descriptor in editedEntryDescriptors)
            {
                // Only descriptors whose From, To or Example changed are rewritten here; a Normal
                // descriptor whose only change is its priority is left to the second pass.
                switch(descriptor.State)
                {
                    case EditedItemState.Normal:
                        if(descriptor.IsModified(EditedDescriptorValueType.From) ||
                           descriptor.IsModified(EditedDescriptorValueType.To) ||
                           descriptor.IsModified(EditedDescriptorValueType.Example))
                        {
                            modifiedEntries.Add(descriptor.Id, descriptor);
                        }
                        break;
                    case EditedItemState.Deleted:
                        deletedEntries.Add(descriptor.Id);
                        break;
                    case EditedItemState.New:
                        newEntries.Add(descriptor);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            if(modifiedEntries.Count > 0 || newEntries.Count > 0 || deletedEntries.Count > 0)
            {
                var editor = LoadXml(UserData.Path);
                // Inside this block the editor works under the Entries element, and each
                // using(node) below scopes editor calls to one Entry child.
                using(editor.LoadNode("Entries"))
                {
                    // New ids are generated while to-be-deleted entries are still in
                    // Entries.Items. GenerateNewEntryId skips those ids, so a new entry never
                    // reuses an id deleted in the same batch.
                    if(newEntries.Count > 0)
                    {
                        foreach(var descriptor in newEntries)
                        {
                            var newId = AddEntry(editor, descriptor);
                            newEntryIds.Add(descriptor, newId);
                        }
                    }

                    if(modifiedEntries.Count > 0 || deletedEntries.Count > 0)
                    {
                        // One scan over the Entry children handles both modifications and
                        // deletions, matching each node by its parsed id attribute.
                        foreach(var node in editor.LoadChildNodes())
                        {
                            using(node)
                            {
                                var id = int.Parse(editor.GetAttributeValue("id"));
                                if(modifiedEntries.ContainsKey(id))
                                {
                                    UpdateEntry(editor, modifiedEntries[id]);
                                }
                                else if(deletedEntries.Contains(id))
                                {
                                    RemoveEntry(editor, id);
                                }
                            }
                        }
                    }
                }
                SaveXml(editor);
            }

            // Priorities

            newEntries.Clear();
            deletedEntries.Clear();
            modifiedEntries.Clear();
            foreach(var descriptor in editedEntryDescriptors)
            {
                // Every New or Deleted descriptor is examined, but a Normal one only when its
                // priority was changed.
                if(descriptor.IsModified(EditedDescriptorValueType.Priority) || descriptor.State != EditedItemState.Normal)
                {
                    switch(descriptor.State)
                    {
                        case EditedItemState.Normal:
                            // Normal is stored as no record. An existing record set back to Normal
                            // is deleted; an entry without a record set to any other priority gets
                            // a new one.
                            if(descriptor.Priority == Priority.Normal)
                            {
                                if(Priorities.Items.ContainsKey(descriptor.Id))
                                {
                                    deletedEntries.Add(descriptor.Id);
                                }
                            }
                            else
                            {
                                if(Priorities.Items.ContainsKey(descriptor.Id))
                                {
                                    modifiedEntries.Add(descriptor.Id, descriptor);
                                }
                                else
                                {
                                    newEntries.Add(descriptor);
                                }
                            }
                            break;
                        case EditedItemState.Deleted:
                            if(Priorities.Items.ContainsKey(descriptor.Id))
                            {
                                deletedEntries.Add(descriptor.Id);
                            }
                            break;
                        case EditedItemState.New:
                            // A new entry with Normal priority needs no record.
                            if(descriptor.Priority != Priority.Normal)
                            {
                                newEntries.Add(descriptor);
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            if(modifiedEntries.Count > 0 || newEntries.Count > 0 || deletedEntries.Count > 0)
            {
                // The priorities file has the same layout: an Entries element of Entry children,
                // each with an id attribute and a Priority child.
                var editor = LoadXml(Priorities.Path);
                using(editor.LoadNode("Entries"))
                {
                    foreach(var node in editor.LoadChildNodes())
                    {
                        using(node)
                        {
                            var id = int.Parse(editor.GetAttributeValue("id"));
                            if(modifiedEntries.ContainsKey(id))
                            {
                                using(editor.LoadNode("Priority"))
                                {
                                    editor.SetTextValue(modifiedEntries[id].Priority.ToString());
                                }
                                // Memory is updated right after each XML change, so
                                // Priorities.Items matches the file once it is saved.
                                Priorities.Items[id] = modifiedEntries[id].Priority;
                            }
                            else if(deletedEntries.Contains(id))
                            {
                                editor.RemoveNode();
                                Priorities.Items.Remove(id);
                            }
                        }
                    }

                    // New
                    foreach(var descriptor in newEntries)
                    {
                        // New descriptors use the id AddEntry generated, and existing entries
                        // without a record use their own Id. The ContainsKey check must come first
                        // because reading Id on a New descriptor throws.
                        var newEntryId = newEntryIds.ContainsKey(descriptor) ? newEntryIds[descriptor] : descriptor.Id;
                        using(editor.AddNode("Entry"))
                        {
                            editor.SetAttributeValue("id", newEntryId.ToString());
                            using(editor.AddNode("Priority"))
                            {
                                editor.SetTextValue(descriptor.Priority.ToString());
                            }
                        }
                        Priorities.Items.Add(newEntryId, descriptor.Priority);
                    }
                }
                SaveXml(editor);
            }

            // Fire modified
            var e = new DictionaryEntriesEventArgs() { Dictionary = this };

            // Every descriptor is reported, even unchanged Normal ones. New ones appear under
            // their generated id, which newEntryIds holds because the first pass ran AddEntry for
            // each of them.
            foreach(var descriptor in editedEntryDescriptors)
            {
                switch(descriptor.State)
                {
                    case EditedItemState.Normal:
                        e.Entries.Add(descriptor.Id, EditedItemState.Normal);
                        break;
                    case EditedItemState.Deleted:
                        e.Entries.Add(descriptor.Id, EditedItemState.Deleted);
                        break;
                    case EditedItemState.New:
                        e.Entries.Add(newEntryIds[descriptor], EditedItemState.New);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            // An empty batch raises no event.
            if(editedEntryDescriptors.Count > 0)
            {
                FireEntriesModified(e);
            }
        }

        /// <summary>
        /// An entry without a priority record counts as Normal.
        /// </summary>
        public Priority GetEntryPriority(int entryId)
        {
            if(Priorities.Items.ContainsKey(entryId))
            {
                return Priorities.Items[entryId];
            }
            return Priority.Normal;
        }

        /// <summary>
        /// Builds a descriptor from the entry's current text and priority, then changes only the
        /// priority. Setting the same priority flags nothing, so only EntriesModified fires.
        /// entryId must be a key of Entries.Items.
        /// </summary>
        public void SetEntryPriority(int entryId, Priority priority)
        {
            var descriptor = EditedEntryDescriptor.Create(Entries.Items[entryId], GetEntryPriority(entryId));
            descriptor.Priority = priority;
            UpdateEntry(descriptor);
        }

        /// <summary>
        /// Finds or creates this dictionary's priority file and reads its records into a new
        /// Priorities. Records whose entry id is missing from Entries.Items are removed, and the
        /// file is rewritten only when one was removed. For a repeated id the first value is kept
        /// and the repeat is only logged.
        /// </summary>
        private void LoadPriorities(PrioritiesStore prioritiesStore)
        {
            if(!prioritiesStore.Priorities.ContainsKey(Entries.Id))
            {
                // Registers a new priority file with a random .dus name in the store's directory
                // for this dictionary id, so the lookup below finds a path.
                prioritiesStore.Create(Utilities.GetRandomFileName(_prioritiesStore.DirName, ".dus"), Entries.Id);
            }

            var path = prioritiesStore.Priorities[Entries.Id];

            Logging.Debug(GetType(), "Loading priorities from '{0}'.", path);
            var editor = LoadXml(path);

            // Priorities takes the id written inside the priority file, not Entries.Id.
            var id = new Guid(editor.GetAttributeValue("dictionaryId"));
            Priorities = new Priorities(path, id);

            // Entries
            var hasRemovedNodes = false;
            using(editor.LoadNode("Entries"))
            {
                foreach(var node in editor.LoadChildNodes())
                {
                    using(node)
                    {
                        var entryId = int.Parse(editor.GetAttributeValue("id"));
                        if(!Entries.Items.ContainsKey(entryId))
                        {
                            Logging.Warn(GetType(), "Priority refers to non existing entry id '{0}' and will be deleted.", entryId);
                            editor.RemoveNode();
                            hasRemovedNodes = true;
                        }
                        else
                        {
                            using(editor.LoadNode("Priority"))
                            {
                                if(!Priorities.Items.ContainsKey(entryId))
                                {
                                    Priorities.Items.Add(entryId, editor.GetEnumValue<Priority>());
                                }
                                else
                                {
                                    Logging.Warn(GetType(), "Priority with id '{0}' has been already added.", entryId);
                                }
                            }
                        }
                    }
                }
            }

            if(hasRemovedNodes)
            {
                SaveXml(editor);
            }
        }

        /// <summary>
        /// Checks for the file first so a missing file gives its own DictionaryException. Any other
        /// load error is logged and wrapped, with the original kept as the inner exception.
        /// </summary>
        private static XmlEditor LoadXml(string path)
        {
            Logging.Debug(typeof(Dictionary), "Loading xml '{0}'.", path);
            if(!File.Exists(path))
            {
                Logging.Error(typeof(Dictionary), "File '{0}' does not exist.", path);
                throw new DictionaryException(string.Format("File '{0}' does not exist.", path));
            }

            try
            {
                return XmlEditor.Load(path);
            }
            catch(Exception exception)
            {
                Logging.Error(typeof(Dictionary), "Xml '{0}' could not be loaded.", path);
                throw new DictionaryException(string.Format("Xml '{0}' could not be loaded.", path), exception);
            }
        }

        /// <summary>
        /// Builds a new Entries from the root attributes and adds one Entry per child node. A
        /// missing From, To or Example child leaves that field null, and the description stays null
        /// when its attribute is absent.
        /// </summary>
        private void LoadEntries(string path)
        {
            Logging.Debug(GetType(), "Loading entries from '{0}'.", path);
            var editor = LoadXml(path);
            
            // A file that fails CheckVersion is rejected before any entry is read.
            if(!editor.CheckVersion(Entries.Version))
            {
                throw new DictionaryException("Invalid dictionary version.");
            }

            var id = new Guid(editor.GetAttributeValue("id"));
            var from = editor.GetAttributeValue("from");
            var to = editor.GetAttributeValue("to");
            var name = editor.GetAttributeValue("name");
            string description = null;

            if(editor.HasAttributeValue("description"))
            {
                description = editor.GetAttributeValue("description");
            }
            Entries = new Entries(id, name, description, from, to);

            using(editor.LoadNode("Entries"))
            {
                foreach(var node in editor.LoadChildNodes())
                {
                    using(node)
                    {
                        string entryElementFrom = null;
                        string entryElementTo = null;
                        string entryExample = null;
                        
                        // The id attribute must parse as an int; a bad value throws
                        // FormatException out of the load.
                        var entryId = int.Parse(editor.GetAttributeValue("id"));
                        if(editor.HasChildNode("From"))
                        {
                            using(editor.LoadNode("From"))
                            {
                                entryElementFrom = editor.GetTextValue();
                            }
                        }
                        if(editor.HasChildNode("To"))
                        {
                            using(editor.LoadNode("To"))
                            {
                                entryElementTo = editor.GetTextValue();
                            }
                        }
                        if(editor.HasChildNode("Example"))
                        {
                            using(editor.LoadNode("Example"))
                            {
                                entryExample = editor.GetTextValue();
                            }
                        }
                        Entries.Items.Add(entryId, new Entry(entryId, entryElementFrom, entryElementTo, entryExample));
                    }
                }
            }
        }

        /// <summary>
        /// Called while the editor is scoped to the Entry node, which RemoveNode deletes; the
        /// in-memory entry is removed first.
        /// </summary>
        private void RemoveEntry(XmlEditor editor, int id)
        {
            Entries.Items.Remove(id);
            editor.RemoveNode();
        }

        /// <summary>
        /// Null or empty text fields are written as absent child elements, which LoadEntries reads
        /// back as null.
        /// </summary>
        private int AddEntry(XmlEditor editor, EditedEntryDescriptor descriptor)
        {
            var id = GenerateNewEntryId();
            var entry = new Entry(id, descriptor.From, descriptor.To, descriptor.Example);
            Entries.Items.Add(id, entry);

            using(editor.AddNode("Entry"))
            {
                editor.SetAttributeValue("id", entry.Id.ToString());
                if(!string.IsNullOrEmpty(descriptor.From))
                {
                    using(editor.AddNode("From"))
                    {
                        editor.SetTextValue(descriptor.From);
                    }
                }
                if(!string.IsNullOrEmpty(descriptor.To))
                {
                    using(editor.AddNode("To"))
                    {
                        editor.SetTextValue(descriptor.To);
                    }
                }
                if(!string.IsNullOrEmpty(descriptor.Example))
                {
                    using(editor.AddNode("Example"))
                    {
                        editor.SetTextValue(descriptor.Example);
                    }
                }
            }
            return id;
        }

        /// <summary>
        /// The in-memory entry takes all three values as given, empty strings included. The XML
        /// keeps only non-empty ones, so after a reload an emptied value comes back as null.
        /// </summary>
        private void UpdateEntry(XmlEditor editor, EditedEntryDescriptor descriptor)
        {
            Entries.Items[descriptor.Id].From = descriptor.From;
            Entries.Items[descriptor.Id].To = descriptor.To;
            Entries.Items[descriptor.Id].Example = descriptor.Example;

            // From
            if(!string.IsNullOrEmpty(descriptor.From))
            {
                // The true argument creates the node when it is absent; clearing a value
                // removes the element instead of writing empty text.
                using(editor.LoadNode("From", true))
                {
                    editor.SetTextValue(descriptor.From);
                }
            }
            else if(editor.HasChildNode("From"))
            {
                editor.RemoveChildNode("From");
            }

            // To
            if(!string.IsNullOrEmpty(descriptor.To))
            {
                using(editor.LoadNode("To", true))
                {
                    editor.SetTextValue(descriptor.To);
                }
            }
            else if(editor.HasChildNode("To"))
            {
                editor.RemoveChildNode("To");
            }

            // Example
            if(!string.IsNullOrEmpty(descriptor.Example))
            {
                using(editor.LoadNode("Example", true))
                {
                    editor.SetTextValue(descriptor.Example);
                }
            }
            else if(editor.HasChildNode("Example"))
            {
                editor.RemoveChildNode("Example");
            }
        }

        /// <summary>
        /// Starts at the entry count and counts up to the first unused id. Ids 0, 1 and 5 give
        /// count 3, which is free, so the result is 3. Ids 0 and 2 give count 2, which is taken, so
        /// the result is 3.
        /// </summary>
        private int GenerateNewEntryId()
        {
            var id = Entries.Items.Count;
            while(Entries.Items.ContainsKey(id)) id++;
            return id;
        }

        /// <summary>
        /// Rewrites only the root id attribute of the file at path; no loaded Dictionary object is
        /// updated.
        /// </summary>
        public static void UpdateId(string path, Guid id)
        {
            var editor = LoadXml(path);

            editor.SetAttributeValue("id", id.ToString());
            SaveXml(editor);
        }

        /// <summary>
        /// The file is saved before Entries changes, so a save failure leaves the object's metadata
        /// as it was.
        /// </summary>
        public void UpdateMetadata(string name, string description, string from, string to)
        {
            var editor = LoadXml(_userData.Path);

            editor.SetAttributeValue("name", name);
            editor.SetAttributeValue("description", description);
            editor.SetAttributeValue("from", from);
            editor.SetAttributeValue("to", to);
            SaveXml(editor);

            Entries.Name = name;
            Entries.Description = description;
            Entries.From = from;
            Entries.To = to;
        }

        /// <summary>
        /// Only XmlEditorException is wrapped; other exceptions from Save pass through unchanged.
        /// </summary>
        private static void SaveXml(XmlEditor editor)
        {
            try
            {
                editor.Save();
            }
            catch(XmlEditorException exception)
            {
                Logging.Error(typeof(Dictionary), exception, "Xml could not be saved");
                throw new DictionaryException("Xml could not be saved.", exception);
            }            
        }

        /// <summary>
        /// These overloads change _userData only; nothing is saved to a file here.
        /// </summary>
        public void UpdateUserSettings(EntryTextDirection entryTextDirection)
        {
            _userData.EntryTextDirection = entryTextDirection;
            FireUserSettingsModified(new DictionaryEventArgs() { Dictionary = this });
        }

        public void UpdateUserSettings(bool enabled)
        {
            _userData.Enabled = enabled;
            FireUserSettingsModified(new DictionaryEventArgs() { Dictionary = this });
        }

        public void UpdateUserSettings(bool enabled, EntryTextDirection entryTextDirection, Priority priority)
        {
            _userData.Enabled = enabled;
            _userData.EntryTextDirection = entryTextDirection;
            _userData.Priority = priority;
            FireUserSettingsModified(new DictionaryEventArgs() { Dictionary = this });
        }

        #region Events

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the null check
        /// and the call cannot cause a NullReferenceException.
        /// </summary>
        private void FireEntriesModified(DictionaryEntriesEventArgs eventArgs)
        {
            var handler = EntriesModified;
            if(handler != null)
            {
                handler(this, eventArgs);
            }
        }

        private void FireUserSettingsModified(DictionaryEventArgs eventArgs)
        {
            var handler = UserSettingsModified;
            if(handler != null)
            {
                handler(this, eventArgs);
            }
        }

        #endregion

        #endregion
    }
}

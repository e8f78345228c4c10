/*
 * XmlEditor wraps one XmlDocument with a movable current element (_current) that every attribute,
 * value and child call reads or writes. Create builds a document in memory with only a declaration
 * and an empty named root, while Load parses an existing file, and in both the current element
 * starts at the root. Node calls return Cursor scopes that each save the element they replace and
 * put it back when disposed, so scopes must end in reverse order of creation, as nested using
 * blocks do. Save writes the whole document to the stored path wherever the cursor stands, and
 * file errors and missing required attributes or nodes are reported as XmlEditorException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml;
using TeachMe.Application.Exceptions;

namespace TeachMe.Application
{
    /// <summary>
    /// Cursor-style XML editor: reads and writes act on the current element, which starts at the
    /// root; AddNode, LoadNode and LoadChildNodes move the cursor and their Dispose moves it back.
    /// </summary>
    public class XmlEditor
    {
        private readonly XmlDocument _document;
        private readonly string _path;
        /// <summary>
        /// Only the Cursor constructor and Cursor.Disposing change this after construction, so it
        /// always names the element of the innermost live scope, or the root when none is open.
        /// </summary>
        private XmlElement _current;

        private XmlEditor(XmlDocument document, string path)
        {
            _document = document;
            _path = path;
            // For Create this is the element appended just after the declaration; for Load it is
            // whatever root element the file has.
            _current = document.DocumentElement;
        }

        public static XmlEditor Create(string path, string rootElementName)
        {
            try
            {
                var document = new XmlDocument();
                // The declaration is appended before the root because XmlDocument accepts it only
                // as the first node; nothing touches the disk until Save.
                document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
                document.AppendChild(document.CreateElement(rootElementName));
                // Create keeps the full path while Load keeps the path as given, so a relative
                // path passed to Create is resolved against the current directory at creation, and
                // a later Save goes there even if that directory changes.
                return new XmlEditor(document, System.IO.Path.GetFullPath(path));
            }
            catch (Exception exception)
            {
                // Any failure, for example an invalid root element name, is rethrown as
                // XmlEditorException with the original as its inner exception.
                throw new XmlEditorException(string.Format("Xml '{0}' could not be created.", path), exception);
            }
        }

        public static XmlEditor Load(string path)
        {
            try
            {
                var document = new XmlDocument();
                // A missing file and malformed XML both fail here and are wrapped in the catch
                // below.
                document.Load(path);
                return new XmlEditor(document, path);
            }
            catch (Exception exception)
            {
                throw new XmlEditorException(string.Format("Xml '{0}' could not be loaded.", path), exception);
            }
        }

        public void Save()
        {
            try
            {
                _document.Save(_path);
            }
            catch (Exception exception)
            {
                throw new XmlEditorException(string.Format("Xml '{0}' could not be saved.", _path), exception);
            }
        }

        public bool CheckVersion(int version)
        {
            // Reads the root's version attribute whatever the cursor position. A missing attribute
            // reads as an empty string, so the check fails. The invariant culture makes 1 compare
            // as "1", so values such as "01" or " 1" do not match.
            return _document.DocumentElement.GetAttribute("version") == version.ToString(CultureInfo.InvariantCulture);
        }

        #region Attributes

        public bool HasAttributeValue(string name)
        {
            return _current.HasAttribute(name);
        }

        public string GetAttributeValue(string name)
        {
            // XmlElement.GetAttribute gives an empty string for a missing attribute, so this check
            // is what separates an absent attribute, which throws, from one that is present but
            // empty.
            if (!_current.HasAttribute(name))
            {
                throw new XmlEditorException(string.Format("Attribute '{0}' of '{1}' does not exist.", name, _current.Name));
            }
            return _current.GetAttribute(name);
        }

        public void SetAttributeValue(string name, string value)
        {
            // Creates the attribute or overwrites an existing one, on the current element only.
            _current.SetAttribute(name, value);
        }

        #endregion

        #region Nodes

        public IDisposable AddNode(string name)
        {
            // Always appends, even when a child of that name already exists, so duplicates are
            // possible. The returned scope has already moved the cursor onto the new child and
            // must be disposed to return to the parent.
            return new Cursor(this, (XmlElement) _current.AppendChild(_document.CreateElement(name)));
        }

        public IDisposable LoadNode(string name)
        {
            return LoadNode(name, false);
        }

        /// <summary>
        /// With createIfMissing a missing child is appended; otherwise it throws.
        /// </summary>
        public IDisposable LoadNode(string name, bool createIfMissing)
        {
            // The XmlNode indexer gives the first child element with this qualified name, or null
            // when there is none.
            var node = _current[name];
            if (node == null)
            {
                if (!createIfMissing)
                {
                    throw new XmlEditorException(string.Format("Node '{0}' of '{1}' does not exist.", name, _current.Name));
                }
                // AddNode both appends the child and moves the cursor onto it, so the caller gets
                // the same kind of scope as for an existing child.
                return AddNode(name);
            }
            return new Cursor(this, node);
        }

        /// <summary>
        /// The children are listed when called, so the current child may be removed while iterating;
        /// each item puts the cursor on its child until it is disposed.
        /// </summary>
        public IEnumerable<IDisposable> LoadChildNodes()
        {
            // Only element children are taken, so text and comment nodes are skipped. Select is
            // lazy: each Cursor, and the cursor move, is made only when the loop reaches that
            // item, and enumerating the result again makes new cursors.
            var children = _current.ChildNodes.OfType<XmlElement>().ToList();
            return children.Select(child => new Cursor(this, child));
        }

        public bool HasChildNode(string name)
        {
            return _current[name] != null;
        }

        public void RemoveChildNode(string name)
        {
            // Only the first child with this name is removed; when there is none, nothing happens.
            var node = _current[name];
            if (node != null)
            {
                _current.RemoveChild(node);
            }
        }

        /// <summary>
        /// Detaches the current node; the cursor stays on it until its scope is disposed.
        /// </summary>
        public void RemoveNode()
        {
            _current.ParentNode.RemoveChild(_current);
        }

        #endregion

        #region Values

        public string GetTextValue()
        {
            // InnerText joins the text of all descendants, so an element with child elements gives
            // their texts run together.
            return _current.InnerText;
        }

        public void SetTextValue(string value)
        {
            // Setting InnerText replaces all children of the element, child elements included,
            // with a single text node.
            _current.InnerText = value;
        }

        public int GetIntValue()
        {
            // Parse errors are not wrapped: "1,000" raises FormatException, and a value above
            // int.MaxValue raises OverflowException.
            return int.Parse(_current.InnerText.Trim(), CultureInfo.InvariantCulture);
        }

        public float GetFloatValue()
        {
            // The invariant culture reads "2.5" as 2.5 under any OS culture. float.Parse also
            // allows thousands separators by default, so "2,5" reads as 25, not 2.5.
            return float.Parse(_current.InnerText.Trim(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// HTML notation: "#RRGGBB" or a colour name such as "Black".
        /// </summary>
        public Color GetColorValue()
        {
            return ColorTranslator.FromHtml(_current.InnerText.Trim());
        }

        /// <summary>
        /// By member name; flags as "Bold, Italic".
        /// </summary>
        public T GetEnumValue<T>() where T : struct
        {
            // Enum.Parse here is case-sensitive, so "bold" fails for a member named Bold with
            // ArgumentException. It also accepts a numeric string such as "2".
            return (T) Enum.Parse(typeof(T), _current.InnerText.Trim());
        }

        #endregion

        /// <summary>
        /// Each Cursor restores only the element it saved. Disposing an outer scope before an inner
        /// one therefore leaves the inner scope's saved element to overwrite the cursor later.
        /// </summary>
        private sealed class Cursor : EasyDispose
        {
            private readonly XmlEditor _editor;
            private readonly XmlElement _previous;

            public Cursor(XmlEditor editor, XmlElement node)
            {
                _editor = editor;
                _previous = editor._current;
                editor._current = node;
            }

            protected override void Disposing()
            {
                _editor._current = _previous;
            }
        }
    }
}

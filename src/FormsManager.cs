/*
 * Keeps the list of open pseudo-modal forms and opens them one at a time. Each Show method first
 * activates an existing form of its type. Otherwise it opens a new one only when no tracked form
 * is open, registers it, and removes it again from its Closed handler. ShowMemoForm skips the
 * empty-list check, so a memo can open beside another form, which becomes its pseudo parent.
 */
using System.Collections.Generic;
using TeachMe.Application.Forms;
using TeachMe.Application.Forms.Options;

namespace TeachMe.Application
{
    public class FormsManager
    {
        private readonly Root _root;
        /// <summary>
        /// Holds every form opened through the Show methods until it closes; Count and Get read it.
        /// </summary>
        private readonly List<PseudoModalForm> _forms = new List<PseudoModalForm>();

        public FormsManager(Root root)
        {
            _root = root;
        }

        public void Add(PseudoModalForm form)
        {
            _forms.Add(form);
        }

        public void Remove(PseudoModalForm form)
        {
            _forms.Remove(form);
        }

        public int Count
        {
            get { return _forms.Count; }
        }

        /// <summary>
        /// Returns the first tracked form that is a T or derives from it, or null when there is
        /// none.
        /// </summary>
        public T Get<T>() where T : PseudoModalForm
        {
            foreach (var form in _forms)
            {
                if (form is T)
                {
                    return form as T;
                }
            }

            return null;
        }

        /// <summary>
        /// Brings every tracked form forward, in the order they were added.
        /// </summary>
        public void ActivateForms()
        {
            foreach (var form in _forms)
            {
                form.Activate();
            }
        }

        public void ShowDictionariesManager()
        {
            if (Get<DictionariesManagerForm>() != null)
            {
                Get<DictionariesManagerForm>().Activate();
                return;
            }

            // A different form is already open, so the request is ignored silently rather than
            // stacking a second form.
            if (_forms.Count == 0)
            {
                var form = new DictionariesManagerForm(_root);
                Add(form);
                form.SuperShow();
                // Removes the form from the list once it closes, so the check above lets a new
                // form open.
                form.Closed += (e, m) =>
                {
                    Remove(form);
                };
            }
        }

        public void ShowOptionsForm()
        {
            if (Get<Forms.Options.OptionsForm>() != null)
            {
                Get<Forms.Options.OptionsForm>().Activate();
                return;
            }

            if (_forms.Count == 0)
            {
                var form = new Forms.Options.OptionsForm(_root);
                Add(form);
                form.SuperShow();
                form.Closed += (e, m) =>
                {
                    Remove(form);
                };
            }
        }

        public void ShowCreateEntryDialog()
        {
            if (Get<AdvancedEntryEditorForm>() != null)
            {
                Get<AdvancedEntryEditorForm>().Activate();
                return;
            }

            if (_forms.Count == 0)
            {
                // The editor starts with a list holding one freshly created entry descriptor.
                var list = new List<EditedEntryDescriptor>();
                list.Add(EditedEntryDescriptor.CreateNew());
                var form = new AdvancedEntryEditorForm(_root, list, null);
                Add(form);
                form.SuperShow();
                form.Closed += (e, m) =>
                {
                    Remove(form);
                };
            }
        }

        public void ShowAboutForm()
        {
            if (Get<AboutForm>() != null)
            {
                Get<AboutForm>().Activate();
                return;
            }

            if (_forms.Count == 0)
            {
                var form = new AboutForm(_root);
                Add(form);
                form.SuperShow();
                form.Closed += (e, m) =>
                {
                    Remove(form);
                };
            }
        }

        public void ShowMemoForm(PseudoModalForm parent, string caption, string text)
        {
            if (Get<MemoForm>() != null)
            {
                Get<MemoForm>().Activate();
                return;
            }

            // Unlike the other Show methods, this one has no open-form check; caption and text are
            // set before the form is shown.
            var form = new MemoForm();
            Add(form);
            form.PseudoParent = parent;
            form.SetCaption(caption);
            form.SetText(text);
            form.SuperShow();
            form.Closed += (e, m) =>
            {
                Remove(form);
            };
        }
    }
}

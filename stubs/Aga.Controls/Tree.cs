// Stand-in for the Aga.Controls library (TreeViewAdv, namespaces Aga.Controls.Tree and
// Aga.Controls.Tree.NodeControls), which no package registry serves. It holds only the members
// that TeachMe's entry editor uses: a TreeModel of Nodes shown by a WinForms TreeView with check
// boxes; a check by the user sets the Node's CheckState, which raises the model's NodesChanged.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    public class TreeModelEventArgs : EventArgs
    {
        public TreeModelEventArgs(object[] children)
        {
            Children = children;
        }

        public object[] Children { get; private set; }
    }

    public class TreeModel
    {
        private readonly Node _root = new Node(null);

        public TreeModel()
        {
            _root.Model = this;
        }

        public event EventHandler<TreeModelEventArgs> NodesChanged;

        internal event EventHandler StructureChanged;

        public Collection<Node> Nodes
        {
            get { return _root.Nodes; }
        }

        internal void OnNodesChanged(Node node)
        {
            if (NodesChanged != null)
            {
                NodesChanged(this, new TreeModelEventArgs(new object[] { node }));
            }
        }

        internal void OnStructureChanged()
        {
            if (StructureChanged != null)
            {
                StructureChanged(this, EventArgs.Empty);
            }
        }
    }

    public class Node
    {
        private CheckState _checkState;

        public Node(string text)
        {
            Text = text;
            Nodes = new NodeCollection(this);
        }

        internal TreeModel Model { get; set; }

        internal Node Parent { get; private set; }

        public Collection<Node> Nodes { get; private set; }

        public string Text { get; private set; }

        public CheckState CheckState
        {
            get { return _checkState; }
            set
            {
                if (_checkState != value)
                {
                    _checkState = value;
                    var model = FindModel();
                    if (model != null)
                    {
                        model.OnNodesChanged(this);
                    }
                }
            }
        }

        private TreeModel FindModel()
        {
            var node = this;
            while (node.Parent != null)
            {
                node = node.Parent;
            }
            return node.Model;
        }

        private class NodeCollection : Collection<Node>
        {
            private readonly Node _owner;

            public NodeCollection(Node owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, Node item)
            {
                item.Parent = _owner;
                base.InsertItem(index, item);
                NotifyStructure();
            }

            protected override void RemoveItem(int index)
            {
                this[index].Parent = null;
                base.RemoveItem(index);
                NotifyStructure();
            }

            protected override void ClearItems()
            {
                foreach (var node in this)
                {
                    node.Parent = null;
                }
                base.ClearItems();
                NotifyStructure();
            }

            private void NotifyStructure()
            {
                var model = _owner.FindModel();
                if (model != null)
                {
                    model.OnStructureChanged();
                }
            }
        }
    }

    /// <summary>
    /// Shows the nodes of Model; with a NodeCheckBox among NodeControls every node has a check box
    /// that the user may toggle when the NodeCheckBox has EditEnabled.
    /// </summary>
    public class TreeViewAdv : TreeView
    {
        private readonly Dictionary<Node, TreeNode> _treeNodes = new Dictionary<Node, TreeNode>();
        private TreeModel _model;
        private bool _syncing;

        public TreeViewAdv()
        {
            NodeControls = new Collection<NodeControl>();
        }

        public Collection<NodeControl> NodeControls { get; private set; }

        /// <summary>
        /// Only stored in this stub and never read; the library's TreeViewAdv uses these for node
        /// tool tips and for the mark drawn while dragging.
        /// </summary>
        public object DefaultToolTipProvider { get; set; }

        public Color DragDropMarkColor { get; set; }

        public TreeModel Model
        {
            get { return _model; }
            set
            {
                if (_model != null)
                {
                    _model.NodesChanged -= OnModelNodesChanged;
                    _model.StructureChanged -= OnModelStructureChanged;
                }
                _model = value;
                if (_model != null)
                {
                    _model.NodesChanged += OnModelNodesChanged;
                    _model.StructureChanged += OnModelStructureChanged;
                }
                Rebuild();
            }
        }

        private NodeCheckBox CheckBoxControl
        {
            get { return NodeControls.OfType<NodeCheckBox>().FirstOrDefault(); }
        }

        private void Rebuild()
        {
            var syncing = _syncing;
            _syncing = true;
            try
            {
                CheckBoxes = CheckBoxControl != null;
                Nodes.Clear();
                _treeNodes.Clear();
                if (_model != null)
                {
                    AddNodes(Nodes, _model.Nodes);
                }
            }
            finally
            {
                _syncing = syncing;
            }
        }

        private void AddNodes(TreeNodeCollection target, IEnumerable<Node> nodes)
        {
            foreach (var node in nodes)
            {
                var treeNode = target.Add(node.Text);
                treeNode.Tag = node;
                treeNode.Checked = node.CheckState == CheckState.Checked;
                _treeNodes[node] = treeNode;
                AddNodes(treeNode.Nodes, node.Nodes);
            }
        }

        private void OnModelStructureChanged(object sender, EventArgs e)
        {
            Rebuild();
        }

        private void OnModelNodesChanged(object sender, TreeModelEventArgs e)
        {
            var syncing = _syncing;
            _syncing = true;
            try
            {
                foreach (Node node in e.Children)
                {
                    TreeNode treeNode;
                    if (_treeNodes.TryGetValue(node, out treeNode))
                    {
                        // A two-state box shows Indeterminate as unchecked; a click then checks it.
                        treeNode.Checked = node.CheckState == CheckState.Checked;
                    }
                }
            }
            finally
            {
                _syncing = syncing;
            }
        }

        protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
            if (!_syncing && (CheckBoxControl == null || !CheckBoxControl.EditEnabled))
            {
                e.Cancel = true;
            }
            base.OnBeforeCheck(e);
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            var node = e.Node.Tag as Node;
            if (!_syncing && node != null)
            {
                node.CheckState = e.Node.Checked ? CheckState.Checked : CheckState.Unchecked;
            }
        }
    }
}

namespace Aga.Controls.Tree.NodeControls
{
    public abstract class NodeControl
    {
        /// <summary>
        /// DataPropertyName, LeftMargin and ParentColumn are only stored here. The stub always
        /// shows Node.Text in a plain TreeView, while the library reads each node control's value
        /// from the node property named by DataPropertyName.
        /// </summary>
        public string DataPropertyName { get; set; }

        public int LeftMargin { get; set; }

        public object ParentColumn { get; set; }
    }

    public class NodeCheckBox : NodeControl
    {
        public bool EditEnabled { get; set; }

        /// <summary>
        /// Never read by this stub, so check boxes keep two states; the library's NodeCheckBox with
        /// ThreeState also shows and cycles through an Indeterminate state.
        /// </summary>
        public bool ThreeState { get; set; }
    }

    public class NodeTextBox : NodeControl
    {
        public bool IncrementalSearchEnabled { get; set; }
    }
}

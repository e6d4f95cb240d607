using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Rain.Controls
{
    /// <summary>
    /// One row of a NamedTreeView: an optional icon and a name that can be edited in place. A node
    /// knows its parent and its children; the view lays the rows out (see NamedTreeView.ShowNode).
    /// A click selects the node, a double click on an editable node starts editing, Enter or
    /// leaving the box ends it, Escape restores the old name first.
    /// </summary>
    public class NamedTreeNode : UserControl
    {
        private const int INDENT = 20;

        private PictureBox IconPicBox;
        private Label NameLabel;
        private TextBox NameTextBox;

        private NamedTreeView _treeView;
        private string _nodeName;
        private bool _visible = true;
        private bool _showIcon;
        private int _indexInView = -1;
        private bool _ending;

        public List<NamedTreeNode> Nodes = new List<NamedTreeNode>();
        public NamedTreeNode ParentNode { get; private set; }
        public bool Extended { get; set; }
        public bool CanEdit { get; set; }
        public bool Selected { get; private set; }
        public bool IsEditing { get; private set; }

        public NamedTreeNode(NamedTreeNode parent, string name, bool selected, bool editing)
        {
            ParentNode = parent;
            InitializeComponent();
            NodeName = name;
            Selected = selected;
            if (editing)
            {
                StartEdit();
            }
            RefreshBackColor();
        }

        public NamedTreeView TreeView
        {
            get { return _treeView ?? (ParentNode != null ? ParentNode.TreeView : null); }
            set { _treeView = value; }
        }

        public string NodeName
        {
            get { return _nodeName; }
            set
            {
                _nodeName = value;
                NameLabel.Text = value;
            }
        }

        public Image Icon
        {
            get { return IconPicBox.Image; }
            set { IconPicBox.Image = value; }
        }

        public bool ShowIcon
        {
            get { return _showIcon; }
            set
            {
                _showIcon = value;
                IconPicBox.Visible = value;
                LayoutRow();
            }
        }

        /// <summary>
        /// Whether the node takes part in the view, independent of whether its window is shown yet.
        /// </summary>
        public new bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                base.Visible = value;
            }
        }

        /// <summary>
        /// Row number in the view; rows alternate between the view's two normal colours.
        /// </summary>
        public int IndexInView
        {
            get { return _indexInView; }
            set
            {
                _indexInView = value;
                RefreshBackColor();
            }
        }

        private int Level
        {
            get
            {
                int level = 0;
                for (NamedTreeNode p = ParentNode; p != null && p.ParentNode != null; p = p.ParentNode)
                {
                    level++;
                }
                return level;
            }
        }

        /// <summary>
        /// Selecting goes through the view, which deselects every other node and ends any edit;
        /// it returns false when the view refused.
        /// </summary>
        internal bool DoSelect(bool selected)
        {
            if (selected)
            {
                if (!Selected)
                {
                    Selected = true;
                    if (TreeView != null && !TreeView.DoNodeSelected(this))
                    {
                        Selected = false;
                        RefreshBackColor();
                        return false;
                    }
                }
            }
            else
            {
                Selected = false;
            }
            RefreshBackColor();
            return true;
        }

        /// <summary>
        /// Deselects every selected node below this one except selectedNode (which is also
        /// deselected when hidden). hasSelectedNode tells whether selectedNode is below this node
        /// and kept.
        /// </summary>
        internal bool UnselectChildrenExcept(ref NamedTreeNode selectedNode, out bool hasSelectedNode)
        {
            hasSelectedNode = false;
            for (int i = 0; i < Nodes.Count; i++)
            {
                NamedTreeNode node = Nodes[i];
                if (node.Selected && (node != selectedNode || !node.Visible))
                {
                    node.DoSelect(false);
                }
                else if (node == selectedNode)
                {
                    hasSelectedNode = true;
                }
                bool childHas;
                node.UnselectChildrenExcept(ref selectedNode, out childHas);
                hasSelectedNode |= childHas;
            }
            return true;
        }

        /// <summary>
        /// Ends editing on every node below this one except the given node.
        /// </summary>
        internal bool EndChildrenEditExcept(NamedTreeNode exceptNode)
        {
            foreach (NamedTreeNode node in Nodes.ToArray())
            {
                if (node != exceptNode && node.IsEditing && !node.OnEndEdit(true))
                {
                    return false;
                }
                if (!node.EndChildrenEditExcept(exceptNode))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Starts editing the name in place, when the node may be edited and the view agrees.
        /// </summary>
        internal bool DoBeginEdit()
        {
            if (!CanEdit)
            {
                return false;
            }
            if (TreeView != null && !TreeView.DoNodeBeginEdit(this))
            {
                return false;
            }
            StartEdit();
            NameTextBox.Focus();
            NameTextBox.SelectAll();
            return true;
        }

        private void StartEdit()
        {
            IsEditing = true;
            NameTextBox.Text = NodeName;
            NameTextBox.Visible = true;
            NameLabel.Visible = false;
        }

        /// <summary>
        /// Ends editing. A new name (or any name of a node not yet saved, whose Tag is no id) is
        /// offered to the view, which asks its handler; a refused name is dropped. With
        /// notifyView the view is told the edit ended, so it can drop a node that was never saved.
        /// </summary>
        internal bool OnEndEdit(bool notifyView)
        {
            if (!IsEditing || _ending)
            {
                return true;
            }
            _ending = true;
            try
            {
                string newName = NameTextBox.Text.Trim();
                IsEditing = false;
                NameTextBox.Visible = false;
                NameLabel.Visible = true;
                if (newName.Length > 0 && (newName != NodeName || !(Tag is int)) && TreeView != null)
                {
                    if (TreeView.DoNodeNameModified(this, ref newName))
                    {
                        NodeName = newName;
                    }
                }
                if (notifyView && TreeView != null)
                {
                    TreeView.OnNodeEndEdit(this);
                }
            }
            finally
            {
                _ending = false;
            }
            return true;
        }

        private void RefreshBackColor()
        {
            NamedTreeView view = TreeView;
            if (view == null)
            {
                return;
            }
            if (Selected)
            {
                BackColor = view.BackColor_Selected;
            }
            else
            {
                Color[] colors = view.BackColors_Normal;
                BackColor = colors[Math.Max(0, _indexInView) % colors.Length];
            }
        }

        private void LayoutRow()
        {
            int left = 8 + Level * INDENT;
            IconPicBox.SetBounds(left, (Height - 24) / 2, 24, 24);
            if (_showIcon)
            {
                left += 30;
            }
            NameLabel.SetBounds(left, 0, Math.Max(0, Width - left - 8), Height);
            NameTextBox.SetBounds(left, (Height - NameTextBox.Height) / 2, Math.Max(0, Width - left - 8), NameTextBox.Height);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            LayoutRow();
        }

        private void Row_Click(object sender, EventArgs e)
        {
            if (!IsEditing)
            {
                DoSelect(true);
            }
        }

        private void Row_DoubleClick(object sender, EventArgs e)
        {
            if (!IsEditing)
            {
                DoBeginEdit();
            }
        }

        private void NameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                OnEndEdit(true);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                NameTextBox.Text = NodeName;
                OnEndEdit(true);
            }
        }

        private void NameTextBox_Leave(object sender, EventArgs e)
        {
            OnEndEdit(true);
        }

        private void InitializeComponent()
        {
            this.IconPicBox = new PictureBox();
            this.NameLabel = new Label();
            this.NameTextBox = new TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.IconPicBox)).BeginInit();
            this.SuspendLayout();

            this.IconPicBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.IconPicBox.Visible = false;
            this.IconPicBox.Click += Row_Click;
            this.IconPicBox.DoubleClick += Row_DoubleClick;

            this.NameLabel.AutoEllipsis = true;
            this.NameLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.NameLabel.Click += Row_Click;
            this.NameLabel.DoubleClick += Row_DoubleClick;

            this.NameTextBox.Visible = false;
            this.NameTextBox.KeyDown += NameTextBox_KeyDown;
            this.NameTextBox.Leave += NameTextBox_Leave;

            this.Controls.Add(this.IconPicBox);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.NameTextBox);
            this.Click += Row_Click;
            this.DoubleClick += Row_DoubleClick;
            ((System.ComponentModel.ISupportInitialize)(this.IconPicBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

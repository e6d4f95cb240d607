/*
 * Shows a tree of editable named nodes as one flat column of fixed-height rows. `RootNode` is a
 * hidden holder whose descendants are laid out in pre-order. Children of collapsed or hidden nodes
 * are left out, and leftover controls are trimmed. Selection, editing and renaming go through this
 * view: it coordinates the nodes through `RootNode`, checks new names against sibling names, and
 * asks the user before accepting a duplicate. Events are raised only after that bookkeeping
 * succeeds.
 */
using Rain.Controls;
using RainData.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Rain.Controls
{
    public class NamedTreeView : UserControl
    {
        /// <summary>
        /// The handler may change `newName` through the ref and returns whether the rename was
        /// accepted; that result becomes `DoNodeNameModified`'s result.
        /// </summary>
        public delegate bool NodeNameModifiedHandler(NamedTreeNode node, ref string newName);
        public event NodeNameModifiedHandler NodeNameModified;

        public delegate void NodeEventHandler(NamedTreeNode node);
        public event NodeEventHandler NodeSelected;
        public event NodeEventHandler NodeBeginEdit;
        public event NodeEventHandler NodeEndEdit;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel ScrollPanel;
        private System.Windows.Forms.Panel ContainerPanel;

        /// <summary>
        /// Recomputed on every read by a depth-first search of the whole tree.
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return GetEditingNode(this.RootNode) != null;
            }
        }

        public Color BackColor_Selected = Color.FromArgb(177, 206, 249);
        public Color[] BackColors_Normal = new Color[] { Color.White, Color.FromArgb(248, 248, 248) };

        /// <summary>
        /// Every row uses this height, so a node's top is NodeHeight × its row index. With the
        /// default, row 3 sits at 150.
        /// </summary>
        public int NodeHeight = 50;
        public NamedTreeNode RootNode;

        public NamedTreeView()
        {
            this.InitializeComponent();
            // The root is never placed in the panel. `RefreshUI` lays out only its descendants,
            // and the root's settings keep it extended and not editable.
            RootNode = new NamedTreeNode(null, "Root", false, false);
            RootNode.Extended = true;
            RootNode.CanEdit = false;
            RootNode.ShowIcon = false;
            RootNode.TreeView = this;
        }

        private void NamedTreeView_Load(object sender, EventArgs e)
        {
        }

        internal void RefreshUI()
        {
            // A tree with no nodes under the root clears every control at once.
            if (RootNode == null || RootNode.Nodes == null || RootNode.Nodes.Count == 0)
            {
                ContainerPanel.Controls.Clear();
                return;
            }

            int ni = 0;
            RefreshChild(RootNode, ref ni);

            // Rows from ni upward belong to nodes that were removed, hidden or collapsed, and are
            // removed here.
            while (ContainerPanel.Controls.Count > ni)
            {
                ContainerPanel.Controls.RemoveAt(ni);
            }
        }
        /// <summary>
        /// A hidden node is skipped together with its whole subtree, because `ShowNode` is what
        /// goes down into children.
        /// </summary>
        void RefreshChild(NamedTreeNode parent, ref int ni)
        {
            for (int i = 0; i < parent.Nodes.Count; i++)
            {
                NamedTreeNode node = parent.Nodes[i];
                if (node.Visible)
                {
                    ShowNode(ref ni, node);
                }
            }
        }

        internal void ShowNode(ref int ni, NamedTreeNode node)
        {
            if (!ContainerPanel.Controls.Contains(node))
            {
                ContainerPanel.Controls.Add(node);
                node.Left = 0;
                node.Width = ContainerPanel.Width;
                node.Height = NodeHeight;
                node.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            }
            if (ContainerPanel.Controls.IndexOf(node) != ni)
            {
                ContainerPanel.Controls.SetChildIndex(node, ni);
            }
            if (node.IndexInView != ni)
            {
                node.IndexInView = ni;
            }
            int top = NodeHeight * ni;
            if (node.Top != top)
            {
                node.Top = top;
            }
            // The counter advances before recursing so that children take the rows just below
            // their parent.
            ni++;
            if (node.Extended)
            {
                RefreshChild(node, ref ni);
            }
        }

        /// <summary>
        /// The requested name is first made unique among the parent's existing children. The new
        /// node starts collapsed.
        /// </summary>
        internal static NamedTreeNode NewTreeNode(NamedTreeNode parent, string nameBase, bool selected, bool editing, Image icon, bool canEdit)
        {
            NamedTreeView.GetNewName(parent, null, ref nameBase);

            NamedTreeNode node = new NamedTreeNode(parent, nameBase, selected, editing);
            node.Extended = false;
            if (icon != null)
            {
                node.Icon = icon;
                node.ShowIcon = true;
            }
            else
            {
                node.ShowIcon = false;
            }
            node.CanEdit = canEdit;
            return node;
        }

        internal bool DoNodeSelected(NamedTreeNode node)
        {
            NamedTreeNode selectedNode = node;
            bool hasSelectedNode;
            // Selection is updated through the root first. A false from either step stops before
            // scrolling and raising `NodeSelected`.
            if (!RootNode.UnselectChildrenExcept(ref selectedNode, out hasSelectedNode))
            {
                return false;
            }

            if (!RootNode.EndChildrenEditExcept(RootNode))
            {
                return false;
            }

            this.ScrollPanel.ScrollControlIntoView(node);

            if (NodeSelected != null)
            {
                NodeSelected(selectedNode);
            }
            return true;
        }

        internal bool DoNodeNameModified(NamedTreeNode node, ref string newName)
        {
            bool succeeded = false;
            if (node != null)
            {
                // `GetNewName` returns true when the name collides with a sibling, and it may
                // replace `newName` before the prompt shows it.
                if (NamedTreeView.GetNewName(node.ParentNode, node, ref newName))
                {
                    // The default button is No. Answering No leaves `succeeded` false, so the
                    // rename is rejected.
                    if (MessageBoxManager.Show_InvokeRequired(string.Format(Resources.String_NAMELIST_WARNINGMSG_NAMEEXISTSFORMAT_GENERAL, newName), Resources.String_GENERAL_PROMPT, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        if (NodeNameModified != null)
                        {
                            succeeded = NodeNameModified(node, ref newName);
                        }
                    }
                }
                else
                {
                    if (NodeNameModified != null)
                    {
                        succeeded = NodeNameModified(node, ref newName);
                    }
                }
            }
            // False for a null node, a declined duplicate, or when no handler is attached.
            return succeeded;
        }

        /// <summary>
        /// Collects the names of the parent's other children and passes them to
        /// `StringUtils.GetName`, which sets the name and the collision flag. With no parent or no
        /// other siblings, the name is unchanged and the result is false.
        /// </summary>
        static bool GetNewName(NamedTreeNode parent, NamedTreeNode excludedNode, ref string newName)
        {
            List<string> nameL = new List<string>();
            if (parent != null)
            {
                for (int i = 0; i < parent.Nodes.Count; i++)
                {
                    if (parent.Nodes[i] != excludedNode)
                    {
                        nameL.Add(parent.Nodes[i].NodeName);
                    }
                }
            }
            bool nameExists = false;
            if (nameL.Count > 0)
            {
                newName = StringUtils.GetName(newName, nameL, ref nameExists);
            }
            return nameExists;
        }

        /// <summary>
        /// Runs when editing ends. A node whose Tag is not an int, including a null Tag, is hidden,
        /// detached from its parent and panel, and the view is refreshed. Each step has its own try
        /// so that one failure does not skip the rest. `NodeEndEdit` is raised in every case, even
        /// for a null node.
        /// </summary>
        internal void OnNodeEndEdit(NamedTreeNode node)
        {
            if (node != null)
            {
                if (node.IsEditing)
                {
                    // Passes false to the node's own end-edit routine if the node is still
                    // editing.
                    node.OnEndEdit(false);
                }
                if (!(node.Tag is int))
                {
                    try
                    {
                        node.Visible = false;
                        if (node.ParentNode != null)
                        {
                            if (node.ParentNode.Nodes.Contains(node))
                            {
                                node.ParentNode.Nodes.Remove(node);
                            }
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        ContainerPanel.Controls.Remove(node);
                    }
                    catch
                    {
                    }
                    try
                    {
                        RefreshUI();
                    }
                    catch
                    {
                    }
                }
            }
            if (NodeEndEdit != null)
            {
                NodeEndEdit(node);
            }
        }

        internal bool DoNodeBeginEdit(NamedTreeNode node)
        {
            // The node is selected before the other edits are ended; if either step fails,
            // `NodeBeginEdit` is not raised.
            if (!node.DoSelect(true))
            {
                return false;
            }

            if (!RootNode.EndChildrenEditExcept(node))
            {
                return false;
            }

            if (NodeBeginEdit != null)
            {
                NodeBeginEdit(node);
            }
            return true;
        }

        /// <summary>
        /// Depth-first pre-order search that does not test `parent` itself. It returns the first
        /// selected descendant, including hidden or collapsed ones, or null.
        /// </summary>
        internal NamedTreeNode GetSelectedNode(NamedTreeNode parent)
        {
            NamedTreeNode selectedNode = null;
            if (parent != null && parent.Nodes != null && parent.Nodes.Count > 0)
            {
                for (int i = 0; i < parent.Nodes.Count; i++)
                {
                    if (parent.Nodes[i].Selected)
                    {
                        selectedNode = parent.Nodes[i];
                        break;
                    }
                    else
                    {
                        selectedNode = GetSelectedNode(parent.Nodes[i]);
                        if (selectedNode != null)
                        {
                            break;
                        }
                    }
                }
            }

            return selectedNode;
        }

        /// <summary>
        /// Same search as `GetSelectedNode`, but testing IsEditing. `IsEditing` depends on it.
        /// </summary>
        NamedTreeNode GetEditingNode(NamedTreeNode parent)
        {
            NamedTreeNode editingNode = null;
            if (parent != null && parent.Nodes != null && parent.Nodes.Count > 0)
            {
                for (int i = 0; i < parent.Nodes.Count; i++)
                {
                    if (parent.Nodes[i].IsEditing)
                    {
                        editingNode = parent.Nodes[i];
                        break;
                    }
                    else
                    {
                        editingNode = GetEditingNode(parent.Nodes[i]);
                        if (editingNode != null)
                        {
                            break;
                        }
                    }
                }
            }

            return editingNode;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NamedTreeView));
            this.ScrollPanel = new System.Windows.Forms.Panel();
            this.ContainerPanel = new System.Windows.Forms.Panel();
            this.ScrollPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ScrollPanel
            // 
            resources.ApplyResources(this.ScrollPanel, "ScrollPanel");
            this.ScrollPanel.Controls.Add(this.ContainerPanel);
            this.ScrollPanel.Name = "ScrollPanel";
            // 
            // ContainerPanel
            // 
            resources.ApplyResources(this.ContainerPanel, "ContainerPanel");
            this.ContainerPanel.Name = "ContainerPanel";
            // 
            // NamedTreeView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ScrollPanel);
            this.Name = "NamedTreeView";
            this.Load += new System.EventHandler(this.NamedTreeView_Load);
            this.ScrollPanel.ResumeLayout(false);
            this.ScrollPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}

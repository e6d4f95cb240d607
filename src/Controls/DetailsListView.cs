/*
 * Shows a flat list of item controls stacked in a content panel inside a scrolling panel. `Items`
 * is the model; changes to it appear only after `RefreshUI`. That method walks the visible items
 * in order, gives each one a consecutive child index and a top taken from the previous control's
 * bottom, and removes leftover controls. Selecting an item deselects the others, scrolls the item
 * into view and then raises `NodeSelected`.
 */
using Rain.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Rain.Controls
{
    public class DetailsListView : UserControl
    {
        public delegate void ItemEventHandler(DetailsListViewItem node);
        /// <summary>
        /// Raised after selection bookkeeping and scrolling, with the item that was passed in.
        /// </summary>
        public event ItemEventHandler NodeSelected;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel ScrollPanel;
        private System.Windows.Forms.Panel ContainerPanel;

        public Color BackColor_Selected = Color.FromArgb(177, 206, 249);
        public Color[] BackColors_Normal = new Color[] { Color.White, Color.FromArgb(248, 248, 248) };

        /// <summary>
        /// Public and mutable; adding or removing entries has no visible effect until `RefreshUI`
        /// runs.
        /// </summary>
        public List<DetailsListViewItem> Items = new List<DetailsListViewItem>();
        public DetailsListView()
        {
            this.InitializeComponent();
        }

        private void NamedTreeView_Load(object sender, EventArgs e)
        {

        }

        internal void RefreshUI()
        {
            // A null or empty list removes every control at once, with no per-item work.
            if (Items == null || Items.Count == 0)
            {
                ContainerPanel.Controls.Clear();
                return;
            }

            int ni = 0;
            RefreshItems(Items, ref ni);

            // Each visible item has been moved to index ni or below, so anything from ni upward is
            // a stale control. Example: with 5 controls and 3 visible items, index 3 is removed
            // twice.
            while (ContainerPanel.Controls.Count > ni)
            {
                ContainerPanel.Controls.RemoveAt(ni);
            }
        }

        void RefreshItems(List<DetailsListViewItem> items, ref int ni)
        {
            for (int i = 0; i < items.Count; i++)
            {
                DetailsListViewItem Item = items[i];
                if (Item.Visible)
                {
                    ShowItem(ref ni, Item);
                }
            }
        }

        internal void ShowItem(ref int ni, DetailsListViewItem item)
        {
            // Layout set-up happens only on first insertion. Anchoring left and right keeps the
            // item stretched to the panel's width afterwards.
            if (!ContainerPanel.Controls.Contains(item))
            {
                item.Left = 0;
                item.Dock = DockStyle.None;
                item.Width = ContainerPanel.Width;
                item.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                ContainerPanel.Controls.Add(item);
            }
            if (ContainerPanel.Controls.IndexOf(item) != ni)
            {
                ContainerPanel.Controls.SetChildIndex(item, ni);
            }
            if (item.IndexInView != ni)
            {
                item.IndexInView = ni;
            }
            int top = 0;
            if (ni > 0)
            {
                // Items can differ in height, so each one stacks under the bottom of the control
                // placed just before it in this same pass. For example, a previous control at top
                // 0 with height 30 puts this item at 30.
                top = ContainerPanel.Controls[ni - 1].Bottom;
            }
            if (item.Top != top)
            {
                item.Top = top;
            }
            item.RefreshDetailsUI();
            // The caller's counter advances only for shown items, so hidden items leave no gap.
            ni++;
        }

        /// <summary>
        /// Creates an item that starts extended. The icon is shown only when one is supplied.
        /// </summary>
        internal static DetailsListViewItem NewItem(DetailsListView parentView, string text, bool selected, Image icon)
        {
            DetailsListViewItem node = new DetailsListViewItem(parentView, text, selected);
            node.Extended = true;
            if (icon != null)
            {
                node.Icon = icon;
                node.ShowIcon = true;
            }
            else
            {
                node.ShowIcon = false;
            }
            return node;
        }

        internal bool DoItemSelected(DetailsListViewItem item)
        {
            DetailsListViewItem selectedNode = item;
            bool hasSelectedNode;
            // A false result would stop before scrolling and before the event is raised.
            if (!UnselectChildrenExcept(ref selectedNode, out hasSelectedNode))
            {
                return false;
            }

            ScrollPanel.ScrollControlIntoView(item);
            if (NodeSelected != null)
            {
                NodeSelected(selectedNode);
            }
            return true;
        }

        /// <summary>
        /// Walks only the top-level `Items`. It deselects every selected item except
        /// `selectedItem`, and deselects that one too if it is hidden. `hasSelectedNode` becomes
        /// true when `selectedItem` is in the list and was either unselected or selected and
        /// visible.
        /// </summary>
        internal bool UnselectChildrenExcept(ref DetailsListViewItem selectedItem, out bool hasSelectedNode)
        {
            hasSelectedNode = false;
            if (Items != null && Items.Count > 0)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i] != null)
                    {
                        if (Items[i].Selected)
                        {
                            if (selectedItem != Items[i] || !Items[i].Visible)
                            {
                                Items[i].DoSelect(false);
                            }
                            else
                            {
                                hasSelectedNode = true;
                            }
                        }
                        else
                        {
                            if (selectedItem == Items[i])
                            {
                                hasSelectedNode = true;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Empties the model, and then `RefreshUI` takes its empty path to remove every control.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
            RefreshUI();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailsListView));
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
            // DetailsListView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ScrollPanel);
            this.Name = "DetailsListView";
            this.Load += new System.EventHandler(this.NamedTreeView_Load);
            this.ScrollPanel.ResumeLayout(false);
            this.ScrollPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}

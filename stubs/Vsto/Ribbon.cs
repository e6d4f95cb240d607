// Stand-in for the VSTO runtime (Microsoft.Office.Tools.Ribbon): not the real library.
// Ribbons, tabs, groups and controls are plain objects in memory; a host shows them as it likes.
// The host raises a ribbon's Load and Close with PerformLoad/PerformClose, and a button's Click
// with PerformClick (as a user's click on that button would).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public class RibbonUI
    {
        /// <summary>
        /// Brings the tab to the front; a host shows every tab at once, so there is nothing to do.
        /// </summary>
        public void ActivateTab(string tabId)
        {
        }
    }

    /// <summary>
    /// Creates the ribbon controls, and keeps the ribbons created with it.
    /// </summary>
    public class RibbonFactory
    {
        private readonly List<RibbonBase> _ribbons = new List<RibbonBase>();

        internal void Register(RibbonBase ribbon)
        {
            _ribbons.Add(ribbon);
        }

        internal RibbonBase FindRibbon(Type type)
        {
            return _ribbons.Find(r => r.GetType() == type);
        }

        public RibbonTab CreateRibbonTab()
        {
            return new RibbonTab();
        }

        public RibbonGroup CreateRibbonGroup()
        {
            return new RibbonGroup();
        }

        public RibbonButton CreateRibbonButton()
        {
            return new RibbonButton();
        }

        public RibbonSplitButton CreateRibbonSplitButton()
        {
            return new RibbonSplitButton();
        }

        public RibbonMenu CreateRibbonMenu()
        {
            return new RibbonMenu();
        }
    }

    /// <summary>
    /// The ribbons of an add-in, reached by their class.
    /// </summary>
    public class RibbonCollectionBase
    {
        private readonly RibbonFactory _factory;

        public RibbonCollectionBase(RibbonFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// The ribbon of class T made with this collection's factory; one is created when there is
        /// none yet.
        /// </summary>
        protected T GetRibbon<T>() where T : RibbonBase
        {
            RibbonBase ribbon = _factory.FindRibbon(typeof(T));
            if (ribbon == null)
            {
                ribbon = (RibbonBase)Activator.CreateInstance(typeof(T), true);
            }
            return (T)ribbon;
        }
    }

    /// <summary>
    /// Keeps its items' Parent pointing at the owner.
    /// </summary>
    public class RibbonComponentCollection<T> : Collection<T> where T : RibbonComponent
    {
        private readonly RibbonComponent _owner;

        internal RibbonComponentCollection(RibbonComponent owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            item.Parent = _owner;
            base.SetItem(index, item);
        }
    }

    public class RibbonComponent
    {
        public string Name { get; set; }

        public object Tag { get; set; }

        public RibbonComponent Parent { get; internal set; }

        /// <summary>
        /// The ribbon this component sits in, or null before it is added to one.
        /// </summary>
        public RibbonBase Ribbon
        {
            get
            {
                RibbonComponent c = this;
                while (c != null && !(c is RibbonBase))
                {
                    c = c.Parent;
                }
                return c as RibbonBase;
            }
        }

        public RibbonUI RibbonUI
        {
            get { return Ribbon == null ? null : Ribbon.RibbonUI; }
        }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }

        public void PerformLayout()
        {
        }
    }

    public class RibbonBase : RibbonComponent
    {
        private readonly RibbonUI _ribbonUI = new RibbonUI();

        public event RibbonUIEventHandler Load;

        public event EventHandler Close;

        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            Tabs = new RibbonComponentCollection<RibbonTab>(this);
            factory.Register(this);
        }

        public RibbonFactory Factory { get; private set; }

        public string RibbonType { get; set; }

        public RibbonComponentCollection<RibbonTab> Tabs { get; private set; }

        public new RibbonUI RibbonUI
        {
            get { return _ribbonUI; }
        }

        /// <summary>
        /// Raises Load, as the host does once it has loaded the ribbon's user interface.
        /// </summary>
        public void PerformLoad()
        {
            Load?.Invoke(this, new RibbonUIEventArgs());
        }

        /// <summary>
        /// Raises Close, as the host does when it unloads the ribbon.
        /// </summary>
        public void PerformClose()
        {
            Close?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RibbonTab : RibbonComponent
    {
        internal RibbonTab()
        {
            Groups = new RibbonComponentCollection<RibbonGroup>(this);
            Visible = true;
        }

        public string Label { get; set; }

        public bool Visible { get; set; }

        public RibbonComponentCollection<RibbonGroup> Groups { get; private set; }
    }

    public class RibbonGroup : RibbonComponent
    {
        internal RibbonGroup()
        {
            Items = new RibbonComponentCollection<RibbonControl>(this);
            Visible = true;
        }

        public string Label { get; set; }

        public bool Visible { get; set; }

        public RibbonComponentCollection<RibbonControl> Items { get; private set; }
    }

    public class RibbonControl : RibbonComponent
    {
        internal RibbonControl()
        {
            Visible = true;
            Enabled = true;
        }

        public string Label { get; set; }

        public Image Image { get; set; }

        public string OfficeImageId { get; set; }

        public bool ShowImage { get; set; }

        public string ScreenTip { get; set; }

        public string SuperTip { get; set; }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        public RibbonControlSize ControlSize { get; set; }
    }

    public class RibbonButton : RibbonControl
    {
        public event RibbonControlEventHandler Click;

        internal RibbonButton()
        {
        }

        /// <summary>
        /// Raises Click, as a user's click on the button does.
        /// </summary>
        public void PerformClick()
        {
            Click?.Invoke(this, new RibbonControlEventArgs());
        }
    }

    /// <summary>
    /// A button with a drop-down list of further items; Click is the main part's click.
    /// </summary>
    public class RibbonSplitButton : RibbonControl
    {
        public event RibbonControlEventHandler Click;

        internal RibbonSplitButton()
        {
            Items = new RibbonComponentCollection<RibbonControl>(this);
        }

        public RibbonComponentCollection<RibbonControl> Items { get; private set; }

        /// <summary>
        /// Raises Click, as a user's click on the main part of the button does.
        /// </summary>
        public void PerformClick()
        {
            Click?.Invoke(this, new RibbonControlEventArgs());
        }
    }

    public class RibbonMenu : RibbonControl
    {
        internal RibbonMenu()
        {
            Items = new RibbonComponentCollection<RibbonControl>(this);
        }

        public RibbonComponentCollection<RibbonControl> Items { get; private set; }
    }
}

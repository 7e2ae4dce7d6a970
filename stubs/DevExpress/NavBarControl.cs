// Stands in for DevExpress.XtraNavBar.NavBarControl (with NavBarGroup, NavBarItem, NavBarItemLink, their
// collections, NavBarLinkEventArgs and ViewInfo.XPExplorerBarViewInfoRegistrator) as the first commit's files
// use it: groups of links to items, shown as a column of group captions (a click expands or collapses the
// group) with the links of the expanded groups below them; clicking a link raises its item's LinkClicked.
// RestoreFromXml reads groups and links from a layout file of this stand-in's own form:
// <NavBar><Group Name=".." Caption=".."><Link ItemName=".."/></Group></NavBar>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace DevExpress.XtraNavBar.ViewInfo
{
    /// <summary>Names the paint style of a nav bar; kept as given.</summary>
    public class XPExplorerBarViewInfoRegistrator
    {
    }
}

namespace DevExpress.XtraNavBar
{
    /// <summary>
    /// Groups and items register with the nav bar through their collections. Each change to a
    /// caption, visibility, expansion or link list calls Relayout, which rebuilds the panel's
    /// labels unless BeginInit or RestoreFromXml still holds the lock.
    /// </summary>
    public enum NavBarGroupStyle { LargeIconsText, SmallIconsText, SmallImagesText }

    /// <summary>
    /// These arguments carry nothing, unlike DevExpress, whose NavBarLinkEventArgs gives the
    /// clicked link.
    /// </summary>
    public class NavBarLinkEventArgs : EventArgs
    {
        internal NavBarLinkEventArgs() { }
    }

    public delegate void NavBarLinkEventHandler(object sender, NavBarLinkEventArgs e);

    public class OptionsNavPane
    {
        /// <summary>
        /// Only stored and never read here, while in DevExpress it sets the navigation pane's
        /// expanded width.
        /// </summary>
        public int ExpandedWidth { get; set; }
    }

    /// <summary>What a group and an item of the nav bar share: name, caption, visibility; a change lays the nav bar out again.</summary>
    public abstract class NavElement : Component
    {
        private string sCaption = string.Empty;
        private bool bVisible = true;

        internal NavBarControl NavBar { get; set; }

        public string Name { get; set; }

        public string Caption
        {
            get { return sCaption; }
            set { sCaption = value ?? string.Empty; Changed(); }
        }

        public bool Visible
        {
            get { return bVisible; }
            set { bVisible = value; Changed(); }
        }

        internal void Changed()
        {
            if (NavBar != null) NavBar.Relayout();
        }
    }

    public class NavBarItem : NavElement
    {
        /// <summary>The links to this item in the nav bar's groups.</summary>
        public NavReadOnlyLinkCollection Links
        {
            get
            {
                List<NavBarItemLink> lstLinks = new List<NavBarItemLink>();
                if (NavBar != null)
                    foreach (NavBarGroup oGroup in NavBar.Groups)
                        foreach (NavBarItemLink oLink in oGroup.ItemLinks)
                            if (oLink.Item == this) lstLinks.Add(oLink);
                return new NavReadOnlyLinkCollection(lstLinks);
            }
        }

        public event NavBarLinkEventHandler LinkClicked;

        internal void RaiseLinkClicked()
        {
            if (LinkClicked != null) LinkClicked(this, new NavBarLinkEventArgs());
        }
    }

    public class NavBarItemLink
    {
        public NavBarItemLink(NavBarItem item) { Item = item; }
        public NavBarItem Item { get; private set; }
        public NavBarGroup Group { get; internal set; }
        public string ItemName { get { return Item.Name; } }
        public string Caption { get { return Item.Caption; } }
    }

    public class NavReadOnlyLinkCollection
    {
        private readonly List<NavBarItemLink> lstLinks;
        internal NavReadOnlyLinkCollection(List<NavBarItemLink> links) { lstLinks = links; }
        public int Count { get { return lstLinks.Count; } }
        public NavBarItemLink this[int index] { get { return lstLinks[index]; } }
    }

    /// <summary>The links of a group (enumerated untyped, as NavBarItemLink objects).</summary>
    public class NavLinkCollection : IEnumerable
    {
        private readonly NavBarGroup oGroup;
        private readonly List<NavBarItemLink> lstLinks = new List<NavBarItemLink>();

        internal NavLinkCollection(NavBarGroup group) { oGroup = group; }

        public int Count { get { return lstLinks.Count; } }
        public NavBarItemLink this[int index] { get { return lstLinks[index]; } }

        public NavBarItemLink Add(NavBarItem item)
        {
            NavBarItemLink oLink = new NavBarItemLink(item);
            Add(oLink);
            return oLink;
        }

        public void AddRange(NavBarItemLink[] links)
        {
            foreach (NavBarItemLink oLink in links) Add(oLink);
        }

        /// <summary>Removes the group's links to the item.</summary>
        public void Remove(NavBarItem item)
        {
            lstLinks.RemoveAll(l => l.Item == item);
            oGroup.Changed();
        }

        private void Add(NavBarItemLink oLink)
        {
            oLink.Group = oGroup;
            lstLinks.Add(oLink);
            oGroup.Changed();
        }

        public IEnumerator GetEnumerator() { return lstLinks.GetEnumerator(); }
    }

    public class NavBarGroup : NavElement
    {
        private readonly NavLinkCollection oItemLinks;
        private bool bExpanded;

        public NavBarGroup() { oItemLinks = new NavLinkCollection(this); }

        /// <summary>
        /// Stored but never used by Relayout, unlike DevExpress, where the group style changes how
        /// the group's links are drawn.
        /// </summary>
        public NavBarGroupStyle GroupStyle { get; set; }
        public NavLinkCollection ItemLinks { get { return oItemLinks; } }

        public bool Expanded
        {
            get { return bExpanded; }
            set { bExpanded = value; Changed(); }
        }
    }

    public class NavBarGroupCollection : IEnumerable
    {
        private readonly NavBarControl oNavBar;
        private readonly List<NavBarGroup> lstGroups = new List<NavBarGroup>();

        internal NavBarGroupCollection(NavBarControl navBar) { oNavBar = navBar; }

        public int Count { get { return lstGroups.Count; } }
        public NavBarGroup this[int index] { get { return lstGroups[index]; } }

        /// <summary>The group of that name, or null.</summary>
        public NavBarGroup this[string name] { get { return lstGroups.Find(g => g.Name == name); } }

        public NavBarGroup Add(NavBarGroup group)
        {
            group.NavBar = oNavBar;
            lstGroups.Add(group);
            oNavBar.Relayout();
            return group;
        }

        public void AddRange(NavBarGroup[] groups)
        {
            foreach (NavBarGroup oGroup in groups) Add(oGroup);
        }

        public int IndexOf(NavBarGroup group) { return lstGroups.IndexOf(group); }

        public void Move(int oldIndex, int newIndex)
        {
            NavBarGroup oGroup = lstGroups[oldIndex];
            lstGroups.RemoveAt(oldIndex);
            lstGroups.Insert(newIndex, oGroup);
            oNavBar.Relayout();
        }

        public IEnumerator GetEnumerator() { return lstGroups.GetEnumerator(); }
    }

    public class NavItemCollection : IEnumerable
    {
        private readonly NavBarControl oNavBar;
        private readonly List<NavBarItem> lstItems = new List<NavBarItem>();

        internal NavItemCollection(NavBarControl navBar) { oNavBar = navBar; }

        /// <summary>The item of that name, or null.</summary>
        public NavBarItem this[string name] { get { return lstItems.Find(i => i.Name == name); } }

        public void AddRange(NavBarItem[] items)
        {
            foreach (NavBarItem oItem in items)
            {
                oItem.NavBar = oNavBar;
                lstItems.Add(oItem);
            }
            oNavBar.Relayout();
        }

        internal void Add(NavBarItem oItem)
        {
            oItem.NavBar = oNavBar;
            lstItems.Add(oItem);
        }

        public IEnumerator GetEnumerator() { return lstItems.GetEnumerator(); }
    }

    public class NavBarControl : Control, ISupportInitialize
    {
        private readonly NavBarGroupCollection oGroups;
        private readonly NavItemCollection oItems;
        private readonly OptionsNavPane oOptionsNavPane = new OptionsNavPane();
        private readonly FlowLayoutPanel pnlContent = new FlowLayoutPanel();
        private int iLock;

        public NavBarControl()
        {
            oGroups = new NavBarGroupCollection(this);
            oItems = new NavItemCollection(this);
            pnlContent.Dock = DockStyle.Fill;
            pnlContent.FlowDirection = FlowDirection.TopDown;
            pnlContent.WrapContents = false;
            pnlContent.AutoScroll = true;
            Controls.Add(pnlContent);
        }

        public NavBarGroupCollection Groups { get { return oGroups; } }
        public NavItemCollection Items { get { return oItems; } }
        public OptionsNavPane OptionsNavPane { get { return oOptionsNavPane; } }
        public object ContentButtonHint { get; set; }
        /// <summary>
        /// Kept but never read, so the paint style does not change the drawing here as it does in
        /// DevExpress.
        /// </summary>
        public object View { get; set; }

        public NavBarGroup ActiveGroup
        {
            get { foreach (NavBarGroup oGroup in oGroups) if (oGroup.Expanded) return oGroup; return null; }
            set { if (value != null) value.Expanded = true; }
        }

        public void BeginInit() { iLock++; }

        public void EndInit()
        {
            if (iLock > 0) iLock--;
            Relayout();
        }

        /// <summary>Reads the groups and their links from a layout file (see the top of this file).</summary>
        public void RestoreFromXml(string xmlFile)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(xmlFile);
            iLock++;
            foreach (XmlElement oGroupNode in oDoc.DocumentElement.SelectNodes("Group"))
            {
                NavBarGroup oGroup = oGroups[oGroupNode.GetAttribute("Name")] ?? oGroups.Add(new NavBarGroup());
                oGroup.Name = oGroupNode.GetAttribute("Name");
                oGroup.Caption = oGroupNode.GetAttribute("Caption");
                foreach (XmlElement oLinkNode in oGroupNode.SelectNodes("Link"))
                {
                    string sItemName = oLinkNode.GetAttribute("ItemName");
                    NavBarItem oItem = oItems[sItemName];
                    if (oItem == null)
                    {
                        oItem = new NavBarItem();
                        oItem.Name = sItemName;
                        oItem.Caption = sItemName;
                        oItems.Add(oItem);
                    }
                    oGroup.ItemLinks.Add(oItem);
                }
            }
            iLock--;
            Relayout();
        }

        /// <summary>Shows the visible groups, and the visible links of the expanded ones.</summary>
        internal void Relayout()
        {
            if (iLock > 0) return;
            pnlContent.SuspendLayout();
            pnlContent.Controls.Clear();
            foreach (NavBarGroup oGroup in oGroups)
            {
                if (!oGroup.Visible) continue;
                NavBarGroup oClicked = oGroup;
                Label lblGroup = new Label();
                lblGroup.Text = oGroup.Caption;
                lblGroup.Font = new Font(Font, FontStyle.Bold);
                lblGroup.AutoSize = true;
                lblGroup.Click += delegate { oClicked.Expanded = !oClicked.Expanded; };
                pnlContent.Controls.Add(lblGroup);
                if (!oGroup.Expanded) continue;
                foreach (NavBarItemLink oLink in oGroup.ItemLinks)
                {
                    if (!oLink.Item.Visible) continue;
                    NavBarItemLink oPressed = oLink;
                    LinkLabel lnkItem = new LinkLabel();
                    lnkItem.Text = oLink.Item.Caption;
                    lnkItem.AutoSize = true;
                    lnkItem.Margin = new Padding(16, 2, 2, 2);
                    lnkItem.LinkClicked += delegate { oPressed.Item.RaiseLinkClicked(); };
                    pnlContent.Controls.Add(lnkItem);
                }
            }
            pnlContent.ResumeLayout();
        }
    }
}

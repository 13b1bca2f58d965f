// Stands in for the DevExpress WinForms controls (DevExpress.XtraBars.Ribbon): the ribbon form, the ribbon with its
// pages, groups and command buttons, and the ribbon status bar, drawn with plain WinForms controls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Ribbon
{
    public class FormIconOptions
    {
        private readonly Form owner;
        internal FormIconOptions(Form owner) { this.owner = owner; }

        /// <summary>The form's icon; a missing icon leaves the default one.</summary>
        public Icon Icon
        {
            get { return owner.Icon; }
            set { if (value != null) owner.Icon = value; }
        }
    }

    public class RibbonForm : Form
    {
        public RibbonForm() { IconOptions = new FormIconOptions(this); }
        public FormIconOptions IconOptions { get; }
    }

    /// <summary>Links of bar items; tells its owner when one is added so the owner redraws.</summary>
    public class BarItemLinkCollection : Collection<BarItem>
    {
        internal event EventHandler Changed;

        protected override void InsertItem(int index, BarItem item)
        {
            base.InsertItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RibbonPageGroup : Component
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    public class RibbonPage : Component
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public List<RibbonPageGroup> Groups { get; } = new List<RibbonPageGroup>();
    }

    public class RibbonQuickAccessToolbar
    {
        public bool ShowCustomizeItem { get; set; }
    }

    /// <summary>
    /// The ribbon: one tab per page, one box per group and one button per item link. A button click runs the
    /// item's ItemClick. The tabs are rebuilt when initialisation ends and when the control is first shown.
    /// </summary>
    public class RibbonControl : Control, ISupportInitialize
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

        public RibbonControl()
        {
            Dock = DockStyle.Top;
            Height = 130;
            Controls.Add(tabs);
        }

        public BarItemImageOptions ApplicationButtonImageOptions { get; } = new BarItemImageOptions();
        public BarButtonItem ExpandCollapseItem { get; } = new BarButtonItem();
        public BarEditItem SearchEditItem { get; } = new BarEditItem();
        public RibbonQuickAccessToolbar Toolbar { get; } = new RibbonQuickAccessToolbar();
        public List<BarItem> Items { get; } = new List<BarItem>();
        public List<RibbonPage> Pages { get; } = new List<RibbonPage>();
        public int MaxItemId { get; set; }

        public void BeginInit() { }
        public void EndInit() { BuildPages(); }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            BuildPages();
        }

        private void BuildPages()
        {
            tabs.TabPages.Clear();
            foreach (RibbonPage page in Pages)
            {
                TabPage tab = new TabPage(page.Text ?? page.Name);
                FlowLayoutPanel groupsPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
                foreach (RibbonPageGroup group in page.Groups)
                {
                    GroupBox box = new GroupBox { Text = group.Text ?? "", Width = 8, Height = 92 };
                    FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
                    foreach (BarItem item in group.ItemLinks)
                    {
                        buttons.Controls.Add(CreateButton(item));
                        box.Width += 84;
                    }
                    box.Controls.Add(buttons);
                    groupsPanel.Controls.Add(box);
                }
                tab.Controls.Add(groupsPanel);
                tabs.TabPages.Add(tab);
            }
        }

        private static Button CreateButton(BarItem item)
        {
            Button button = new Button
            {
                Name = item.Name,
                Text = item.Caption,
                Size = new Size(80, 64),
                Image = item.ImageOptions.LargeImage ?? item.ImageOptions.Image,
                TextImageRelation = TextImageRelation.ImageAboveText
            };
            button.Click += (s, e) => item.PerformClick();
            item.CaptionChanged += (s, e) => button.Text = item.Caption;
            return button;
        }
    }

    /// <summary>Status bar under the client area; shows the caption of each linked item.</summary>
    public class RibbonStatusBar : Control
    {
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill };

        public RibbonStatusBar()
        {
            Dock = DockStyle.Bottom;
            Height = 31;
            Controls.Add(panel);
            ItemLinks.Changed += (s, e) => BuildLinks();
        }

        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

        private void BuildLinks()
        {
            panel.Controls.Clear();
            foreach (BarItem item in ItemLinks)
            {
                Label label = new Label { Name = item.Name, Text = item.Caption, AutoSize = true, Padding = new Padding(4, 6, 4, 0) };
                item.CaptionChanged += (s, e) => label.Text = item.Caption;
                panel.Controls.Add(label);
            }
        }
    }
}

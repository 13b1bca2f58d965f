// Stands in for the DevExpress WinForms controls (DevExpress.XtraBars): bar items shown by the ribbon and its status bar.
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public enum BarItemLinkAlignment { Left, Right }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public class BarItemImageOptions
    {
        public Image Image { get; set; }
        public Image LargeImage { get; set; }
        public DefaultBoolean AllowGlyphSkinning { get; set; }
    }

    /// <summary>A command or text shown in a ribbon group or a status bar.</summary>
    public class BarItem : Component
    {
        private string caption;

        public string Caption
        {
            get { return caption; }
            set { caption = value; CaptionChanged?.Invoke(this, EventArgs.Empty); }
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public BarItemLinkAlignment Alignment { get; set; }
        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();

        public event ItemClickEventHandler ItemClick;

        /// <summary>Raised when the caption changes, so every control showing the item can redraw it.</summary>
        internal event EventHandler CaptionChanged;

        /// <summary>Runs the item's command, as a click on any of its links does.</summary>
        public void PerformClick()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarStaticItem : BarItem
    {
    }

    public class BarEditItem : BarItem
    {
        public int EditWidth { get; set; }
    }
}

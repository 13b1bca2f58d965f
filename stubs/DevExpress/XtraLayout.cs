// Stands in for the DevExpress WinForms controls (DevExpress.XtraLayout): a layout control that places its controls
// from its tree of groups and items, top to bottom: each item's caption at the left and its control beside it,
// each visible group's caption above its items, empty-space items as gaps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraLayout.Utils
{
    public struct Padding
    {
        public Padding(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public int Left { get; }
        public int Right { get; }
        public int Top { get; }
        public int Bottom { get; }
    }
}

namespace DevExpress.XtraLayout
{
    public enum TextAlignModeItem { UseParentOptions, AutoSize, CustomSize }

    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }

    /// <summary>An element of the layout tree.</summary>
    public abstract class BaseLayoutItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public string CustomizationFormText { get; set; }
        public bool TextVisible { get; set; } = true;
        public Size TextSize { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        /// <summary>With Custom constraints, the item (caption and control) is at most MaxSize.Width wide.</summary>
        public Size MaxSize { get; set; }
        public Size MinSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A control with its caption.</summary>
    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        public TextAlignModeItem TextAlignMode { get; set; }
        public ContentAlignment ControlAlignment { get; set; }
        public int TextToControlDistance { get; set; }
    }

    /// <summary>A gap between items.</summary>
    public class EmptySpaceItem : BaseLayoutItem
    {
        public EmptySpaceItem() { TextVisible = false; }
        public bool AllowHotTrack { get; set; }
    }

    public class LayoutGroupItemCollection : List<BaseLayoutItem>
    {
    }

    /// <summary>A group of items, with its caption above them when its borders show.</summary>
    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutGroupItemCollection Items { get; } = new LayoutGroupItemCollection();
        public bool GroupBordersVisible { get; set; } = true;
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public Utils.Padding Padding { get; set; }
    }

    /// <summary>
    /// Holds its controls and places them from Root each time it lays out: one row per item, the caption in a
    /// column as wide as the widest caption and the control filling the rest of the row.
    /// </summary>
    public class LayoutControl : Control, ISupportInitialize
    {
        private const int RowGap = 6, Edge = 8, GroupIndent = 12;
        private readonly List<Tuple<string, Rectangle, bool>> captions = new List<Tuple<string, Rectangle, bool>>();

        public LayoutControl() { SetStyle(ControlStyles.ResizeRedraw, true); }

        public LayoutControlGroup Root { get; set; }
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(true); }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            captions.Clear();
            if (Root == null) return;
            if (Root.Items.Count > 0 && Root.Items.All(i => i.Size != Size.Empty))
            {
                PlaceByDesign(Root, new Rectangle(Edge, Edge, ClientSize.Width - 2 * Edge, ClientSize.Height - 2 * Edge));
                Invalidate();
                return;
            }
            int captionWidth = 0;
            using (Graphics g = CreateGraphics())
                MeasureCaptions(g, Root, ref captionWidth);
            int y = Edge;
            Place(Root, Edge, ClientSize.Width - 2 * Edge, captionWidth + 8, ref y, true);
            Invalidate();
        }

        /// <summary>
        /// Places the items of a group where its designer put them (Location and Size, in the group's area): rows by
        /// Location.Y, left to right. The width a row gains or lacks goes to its items without Custom size constraints,
        /// the height to the rows with such an item.
        /// </summary>
        private void PlaceByDesign(LayoutControlGroup group, Rectangle area)
        {
            Func<BaseLayoutItem, bool, bool> free = (i, across) => i.SizeConstraintsType != SizeConstraintsType.Custom || (across ? i.MaxSize.Width : i.MaxSize.Height) == 0;
            var rows = group.Items.GroupBy(i => i.Location.Y).OrderBy(r => r.Key).ToList();
            var tallRows = rows.Where(r => r.Any(i => free(i, false))).ToList();
            int extraHeight = area.Height - rows.Sum(r => r.Max(i => i.Size.Height)), y = area.Y;
            foreach (var row in rows)
            {
                int h = row.Max(i => i.Size.Height) + (tallRows.Contains(row) ? extraHeight / tallRows.Count : 0);
                var items = row.OrderBy(i => i.Location.X).ToList();
                var wide = items.Where(i => free(i, true)).ToList();
                int extraWidth = area.Width - items.Sum(i => i.Size.Width), x = area.X;
                foreach (BaseLayoutItem item in items)
                {
                    var bounds = new Rectangle(x, y, Math.Max(0, item.Size.Width + (wide.Contains(item) ? extraWidth / wide.Count : 0)), Math.Max(0, h));
                    x += bounds.Width;
                    if (item is LayoutControlGroup inner)
                    {
                        if (inner.GroupBordersVisible && inner.TextVisible && !string.IsNullOrEmpty(inner.Text))
                        {
                            captions.Add(Tuple.Create(inner.Text, new Rectangle(bounds.X, bounds.Y, bounds.Width, Font.Height + 2), true));
                            bounds = Rectangle.FromLTRB(bounds.X + GroupIndent, bounds.Y + Font.Height + RowGap, bounds.Right, bounds.Bottom);
                        }
                        PlaceByDesign(inner, bounds);
                    }
                    else if (item is LayoutControlItem controlItem && controlItem.Control != null)
                    {
                        Control control = controlItem.Control;
                        int caption = item.TextVisible && !string.IsNullOrEmpty(item.Text) ? item.TextSize.Width + 6 : 0;
                        if (caption > 0)
                            captions.Add(Tuple.Create(item.Text, new Rectangle(bounds.X, bounds.Y + 5, caption, control.Height), false));
                        // Editors and buttons keep their height; any other control fills its item.
                        int height = control is DevExpress.XtraEditors.BaseEdit || control is Button ? Math.Min(control.Height, bounds.Height) : bounds.Height - 4;
                        control.SetBounds(bounds.X + caption, bounds.Y + 2, Math.Max(20, bounds.Width - caption - 4), height);
                    }
                }
                y += h;
            }
        }

        private void MeasureCaptions(Graphics g, LayoutControlGroup group, ref int width)
        {
            foreach (BaseLayoutItem item in group.Items)
            {
                if (item is LayoutControlGroup inner) MeasureCaptions(g, inner, ref width);
                else if (item is LayoutControlItem && item.TextVisible && !string.IsNullOrEmpty(item.Text))
                    width = Math.Max(width, (int)g.MeasureString(item.Text, Font).Width);
            }
        }

        private void Place(LayoutControlGroup group, int x, int width, int captionWidth, ref int y, bool root)
        {
            if (!root && group.GroupBordersVisible && group.TextVisible && !string.IsNullOrEmpty(group.Text))
            {
                captions.Add(Tuple.Create(group.Text, new Rectangle(x, y, width, Font.Height + 2), true));
                y += Font.Height + RowGap;
                x += GroupIndent;
                width -= GroupIndent;
            }
            foreach (BaseLayoutItem item in group.Items)
            {
                if (item is LayoutControlGroup inner)
                {
                    Place(inner, x, width, captionWidth, ref y, false);
                }
                else if (item is LayoutControlItem controlItem && controlItem.Control != null)
                {
                    Control control = controlItem.Control;
                    int left = x;
                    if (item.TextVisible && !string.IsNullOrEmpty(item.Text))
                    {
                        captions.Add(Tuple.Create(item.Text, new Rectangle(x, y + 3, captionWidth, control.Height), false));
                        left += captionWidth;
                    }
                    // Buttons keep their own size; the other controls fill the row (up to a custom MaxSize).
                    if (control is Button)
                    {
                        control.Location = new Point(left, y);
                    }
                    else
                    {
                        int controlWidth = Math.Max(20, x + width - left);
                        if (item.SizeConstraintsType == SizeConstraintsType.Custom && item.MaxSize.Width > 0)
                            controlWidth = Math.Min(controlWidth, Math.Max(20, x + item.MaxSize.Width - left));
                        control.SetBounds(left, y, controlWidth, control.Height);
                    }
                    y += control.Height + RowGap;
                }
                else if (item is EmptySpaceItem)
                {
                    y += RowGap * 2;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (var caption in captions)
            {
                using (Font font = caption.Item3 ? new Font(Font, FontStyle.Bold) : null)
                    TextRenderer.DrawText(e.Graphics, caption.Item1, font ?? Font, caption.Item2.Location, ForeColor);
                if (caption.Item3)
                    e.Graphics.DrawLine(SystemPens.ControlDark, caption.Item2.Left, caption.Item2.Bottom, caption.Item2.Right, caption.Item2.Bottom);
            }
        }
    }
}

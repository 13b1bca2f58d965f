// Stands in for the DevExpress WinForms controls (DevExpress.XtraLayout): the tabbed group. It shows its pages (each
// a LayoutControlGroup) as the tabs of a tab control that the layout control places as the group's only item. When
// it is initialised, the controls of each page's items move into that page's tab, where the designer put them (their
// Location, less the page's top-left corner), each item's caption at the left of its control, each inner group's
// caption above its controls; a tab scrolls when its controls do not fit.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraLayout
{
    public class TabbedControlGroup : LayoutControlGroup, ISupportInitialize
    {
        private const int Margin = 4, CaptionHeight = 20, TextToControl = 5;
        private readonly TabControl tabs = new TabControl();
        private readonly LayoutControlItem tabsItem;
        private LayoutControlGroup selectedTabPage;
        private bool built;

        public TabbedControlGroup()
        {
            // The tab headers show the pages' captions; the group itself shows none.
            GroupBordersVisible = false;
            tabsItem = new LayoutControlItem { Name = "tabs", Control = tabs, TextVisible = false };
            Items.Add(tabsItem);
            tabs.SelectedIndexChanged += (s, e) =>
            {
                if (built && tabs.SelectedIndex >= 0)
                    selectedTabPage = (LayoutControlGroup)TabPages[tabs.SelectedIndex];
            };
        }

        public LayoutGroupItemCollection TabPages { get; } = new LayoutGroupItemCollection();

        public LayoutControlGroup SelectedTabPage
        {
            get { return selectedTabPage; }
            set
            {
                selectedTabPage = value;
                int index = TabPages.IndexOf(value);
                if (built && index >= 0) tabs.SelectedIndex = index;
            }
        }

        public new void BeginInit() { }

        public new void EndInit()
        {
            if (built) return;
            tabsItem.Location = Point.Empty;
            tabsItem.Size = Size;
            tabs.Size = Size;
            foreach (LayoutControlGroup page in TabPages.OfType<LayoutControlGroup>())
            {
                TabPage tab = new TabPage(page.Text) { AutoScroll = true };
                List<Control> controls = new List<Control>();
                CollectControls(page, controls, true);
                Control layout = controls.Select(c => c.Parent).FirstOrDefault(p => p != null);
                if (layout != null && tabs.Parent == null) layout.Controls.Add(tabs);
                if (controls.Count > 0)
                {
                    Point corner = new Point(controls.Min(c => c.Left) - Margin, controls.Min(c => c.Top) - Margin - CaptionHeight);
                    foreach (Control control in controls)
                    {
                        control.Location = new Point(control.Left - corner.X, control.Top - corner.Y);
                        tab.Controls.Add(control);
                    }
                    AddCaptions(page, tab);
                }
                tabs.TabPages.Add(tab);
            }
            built = true;
            SelectedTabPage = selectedTabPage;
        }

        /// <summary>The controls of the group's items, inner groups included, and if asked a label for each caption.</summary>
        private static void CollectControls(LayoutControlGroup group, List<Control> controls, bool captions)
        {
            foreach (BaseLayoutItem item in group.Items)
            {
                if (item is LayoutControlGroup inner) CollectControls(inner, controls, captions);
                else if (item is LayoutControlItem controlItem && controlItem.Control != null)
                {
                    Control control = controlItem.Control;
                    controls.Add(control);
                    if (captions && item.TextVisible && !string.IsNullOrEmpty(item.Text) && item.TextSize.Width > 0)
                        controls.Add(new Label
                        {
                            Text = item.Text, AutoSize = false, Size = new Size(item.TextSize.Width + TextToControl, control.Height),
                            Location = new Point(control.Left - item.TextSize.Width - TextToControl, control.Top + 3)
                        });
                }
            }
        }

        /// <summary>A bold caption above the controls of each inner group that shows its borders.</summary>
        private static void AddCaptions(LayoutControlGroup group, TabPage tab)
        {
            foreach (LayoutControlGroup inner in group.Items.OfType<LayoutControlGroup>())
            {
                List<Control> controls = new List<Control>();
                CollectControls(inner, controls, false);
                if (controls.Count > 0 && inner.GroupBordersVisible && inner.TextVisible && !string.IsNullOrEmpty(inner.Text))
                {
                    Label caption = new Label { Text = inner.Text, AutoSize = true };
                    caption.Font = new Font(caption.Font, FontStyle.Bold);
                    caption.Location = new Point(Margin, Math.Max(0, controls.Min(c => c.Top) - CaptionHeight));
                    tab.Controls.Add(caption);
                }
                AddCaptions(inner, tab);
            }
        }
    }
}

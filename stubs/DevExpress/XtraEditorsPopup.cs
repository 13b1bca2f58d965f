// Stands in for the DevExpress WinForms controls (DevExpress.XtraEditors): the user control, the list box, and the
// editors that open a popup under themselves: the checked combo (a list of check boxes; EditValue is the checked
// values joined by ", ") and the popup container edit (shows a PopupContainerControl; the screen sets the value while
// it is open, and ClosePopup or CancelPopup close it: neither asks the popup for a result, which these screens never do).
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl
    {
    }

    /// <summary>List box; SelectedItems is a sequence of the selected items, in list order.</summary>
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        /// <summary>Rows as tall as DevExpress draws them (the text and a margin).</summary>
        public ListBoxControl() { ItemHeight = Font.Height + 7; }

        public new IEnumerable<object> SelectedItems => base.SelectedItems.Cast<object>();

        public void UnSelectAll() { ClearSelected(); }

        public void BeginInit() { BeginUpdate(); }
        public void EndInit() { EndUpdate(); }
    }

    /// <summary>Panel that a PopupContainerEdit shows as its popup; hidden until then.</summary>
    public class PopupContainerControl : Panel, ISupportInitialize
    {
        public PopupContainerControl() { BorderStyle = BorderStyle.FixedSingle; Visible = false; }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    /// <summary>Borderless window under an editor that holds the editor's popup content.</summary>
    internal class PopupWindow : Form
    {
        public PopupWindow(Control content)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            // The content grows, past its maximum size if need be, to show all its controls (scaled with the font).
            content.MaximumSize = Size.Empty;
            foreach (Control child in content.Controls)
                content.Size = new Size(Math.Max(content.Width, child.Right + 2), Math.Max(content.Height, child.Bottom + 2));
            ClientSize = content.Size;
            content.Location = Point.Empty;
            content.Visible = true;
            Controls.Add(content);
        }

        public void ShowUnder(Control editor)
        {
            Location = editor.PointToScreen(new Point(0, editor.Height));
            Owner = editor.FindForm();
            Show();
            BringToFront();
        }
    }

    /// <summary>Text editor whose button opens Properties.PopupControl under it.</summary>
    public class PopupContainerEdit : ButtonEdit
    {
        private PopupWindow popup;

        public PopupContainerEdit() : base(new RepositoryItemPopupContainerEdit())
        {
            Properties.ButtonClick += (s, e) => { if (IsPopupOpen) ClosePopup(); else ShowPopup(); };
        }

        public new RepositoryItemPopupContainerEdit Properties => (RepositoryItemPopupContainerEdit)base.Properties;

        public bool IsPopupOpen => popup != null && popup.Visible;

        public void ShowPopup()
        {
            if (Properties.PopupControl == null || IsPopupOpen) return;
            if (popup == null || popup.IsDisposed)
                popup = new PopupWindow(Properties.PopupControl);
            popup.ShowUnder(this);
        }

        /// <summary>Closes the popup (accepting).</summary>
        public void ClosePopup()
        {
            if (IsPopupOpen) popup.Hide();
        }

        /// <summary>Closes the popup (cancelling): the value stays as the screen set it.</summary>
        public void CancelPopup()
        {
            if (IsPopupOpen) popup.Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) popup?.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Combo of check boxes: the text shows the descriptions of the checked items and EditValue holds their values
    /// joined by ", ". The button opens the list; checking an item there, or setting an item's CheckState from code,
    /// changes EditValue, and setting EditValue checks the items whose values it names.
    /// </summary>
    public class CheckedComboBoxEdit : BaseEdit
    {
        private const string Separator = ", ";
        private readonly TextBox box = new TextBox { ReadOnly = true };
        private readonly Button drop = new Button { Text = "▼", Dock = DockStyle.Right, Width = 24 };
        private readonly CheckedListBox list = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.FixedSingle };
        private readonly RepositoryItemCheckedComboBoxEdit properties = new RepositoryItemCheckedComboBoxEdit();
        private PopupWindow popup;
        private bool syncing;

        public CheckedComboBoxEdit()
        {
            properties.Owner = this;
            Host(box);
            Controls.Add(drop);
            drop.Click += (s, e) => TogglePopup();
            properties.Items.Changed += (s, e) => { if (!syncing) TakeChecks(); };
            list.ItemCheck += (s, e) => properties.Items[e.Index].CheckState = e.NewValue;
            base.EditValue = "";
        }

        public new RepositoryItemCheckedComboBoxEdit Properties => properties;
        protected override RepositoryItem GetProperties() => properties;

        public override object EditValue
        {
            get { return base.EditValue; }
            set { base.EditValue = value == null || value is DBNull ? "" : Convert.ToString(value); }
        }

        /// <summary>Checks the items named by EditValue and shows their descriptions.</summary>
        protected override void ShowValue()
        {
            var values = Convert.ToString(EditValue).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).ToList();
            syncing = true;
            try
            {
                foreach (CheckedListBoxItem item in properties.Items)
                    item.CheckState = values.Contains(Convert.ToString(item.Value)) ? CheckState.Checked : CheckState.Unchecked;
            }
            finally { syncing = false; }
            box.Text = string.Join(Separator, properties.Items.Where(i => i.CheckState == CheckState.Checked).Select(i => i.Description));
        }

        /// <summary>The checks changed: EditValue becomes the checked values.</summary>
        private void TakeChecks()
        {
            TakeValue(string.Join(Separator, properties.Items.GetCheckedValues().Select(Convert.ToString)));
            box.Text = string.Join(Separator, properties.Items.Where(i => i.CheckState == CheckState.Checked).Select(i => i.Description));
        }

        private void TogglePopup()
        {
            if (popup != null && popup.Visible)
            {
                popup.Hide();
                return;
            }
            list.Items.Clear();
            foreach (CheckedListBoxItem item in properties.Items)
                list.Items.Add(item.Description, item.CheckState);
            list.Size = new Size(Math.Max(Width, 120), list.ItemHeight * Math.Max(1, properties.Items.Count) + 6);
            if (popup == null || popup.IsDisposed)
                popup = new PopupWindow(list);
            popup.ClientSize = list.Size;
            popup.ShowUnder(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) popup?.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>An item of a checked list: its value, the text shown and whether it is checked.</summary>
    public class CheckedListBoxItem
    {
        private CheckState checkState;

        public CheckedListBoxItem(object value, string description) { Value = value; Description = description; }

        public object Value { get; set; }
        public string Description { get; set; }
        internal CheckedListBoxItemCollection Owner { get; set; }

        public CheckState CheckState
        {
            get { return checkState; }
            set
            {
                if (checkState == value) return;
                checkState = value;
                Owner?.RaiseChanged();
            }
        }

        public override string ToString() => Description ?? Convert.ToString(Value);
    }

    /// <summary>Items of a checked combo; tells the combo when they or their checks change.</summary>
    public class CheckedListBoxItemCollection : Collection<CheckedListBoxItem>
    {
        internal event EventHandler Changed;

        internal void RaiseChanged() { Changed?.Invoke(this, EventArgs.Empty); }

        public void AddRange(CheckedListBoxItem[] items)
        {
            foreach (CheckedListBoxItem item in items) Add(item);
        }

        /// <summary>Values of the checked items, in list order.</summary>
        public List<object> GetCheckedValues() => this.Where(i => i.CheckState == CheckState.Checked).Select(i => i.Value).ToList();

        protected override void InsertItem(int index, CheckedListBoxItem item)
        {
            item.Owner = this;
            base.InsertItem(index, item);
            RaiseChanged();
        }

        protected override void RemoveItem(int index) { this[index].Owner = null; base.RemoveItem(index); RaiseChanged(); }
        protected override void ClearItems() { foreach (CheckedListBoxItem item in this) item.Owner = null; base.ClearItems(); RaiseChanged(); }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    using DevExpress.XtraEditors.Controls;

    public class RepositoryItemPopupContainerEdit : RepositoryItemButtonEdit
    {
        public PopupContainerControl PopupControl { get; set; }
    }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemButtonEdit
    {
        public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
    }
}

namespace DevExpress.Utils.Menu
{
    /// <summary>What an editor's MenuManager is: the control (a ribbon) that gives it its menus.</summary>
    public interface IDXMenuManager
    {
    }
}

namespace DevExpress.Utils
{
    using System.Windows.Forms;

    public abstract class BaseToolTipItem
    {
        public string Text { get; set; }
    }

    public class ToolTipTitleItem : BaseToolTipItem
    {
    }

    public class ToolTipItem : BaseToolTipItem
    {
    }

    public class ToolTipSeparatorItem : BaseToolTipItem
    {
    }

    /// <summary>Tooltip of several items (title, text, separator, ...), shown as their texts one a line.</summary>
    public class SuperToolTip
    {
        private static readonly ToolTip shared = new ToolTip();

        public System.Collections.Generic.List<BaseToolTipItem> Items { get; } = new System.Collections.Generic.List<BaseToolTipItem>();

        public override string ToString() =>
            string.Join(Environment.NewLine, Items.Select(i => i is ToolTipSeparatorItem ? "" : i.Text).Where(t => t != null));

        /// <summary>Shows the tooltip (its text as it is when the pointer arrives) over the control and its inner controls.</summary>
        internal static void Attach(Control control, SuperToolTip tip)
        {
            foreach (Control target in new[] { control }.Concat(control.Controls.Cast<Control>()))
            {
                target.MouseEnter -= ShowTip;
                if (tip != null) target.MouseEnter += ShowTip;
            }
        }

        private static void ShowTip(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            Control edit = control is DevExpress.XtraEditors.BaseEdit ? control : control.Parent;
            SuperToolTip tip = (edit as DevExpress.XtraEditors.BaseEdit)?.SuperTip;
            shared.SetToolTip(control, tip?.ToString());
        }
    }
}

namespace DevExpress.XtraLayout
{
    /// <summary>Where the layout's customization window opened at design time; no effect at run time.</summary>
    public class OptionsCustomizationForm
    {
        public System.Drawing.Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }
}

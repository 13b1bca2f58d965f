// Stands in for the DevExpress WinForms controls (DevExpress.XtraEditors): the data editors (text, button, combo,
// lookup, spin, time, check), button, label and folder dialog, each a WinForms control that holds its EditValue,
// raises EditValueChanged when it changes and writes the new value back through its data bindings.
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Base of the editors: the value (EditValue), its change event and the editor's settings (Properties). A
    /// binding of EditValue (or of another property whose change the editor reports) is written back as soon as
    /// the value changes, not only when the editor loses the focus.
    /// </summary>
    public abstract class BaseEdit : Control
    {
        private object editValue;

        protected BaseEdit() { Height = 22; }

        public event EventHandler EditValueChanged;

        [Bindable(true)]
        public virtual object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value)) return;
                editValue = value;
                ShowValue();
                OnEditValueChanged();
            }
        }

        public RepositoryItem Properties => GetProperties();
        protected abstract RepositoryItem GetProperties();

        /// <summary>
        /// MenuManager and StyleController are only stored in this stub, so no menu and no style is
        /// applied. In DevExpress, the StyleController's appearance settings are applied to the
        /// editor.
        /// </summary>
        public object MenuManager { get; set; }
        public object StyleController { get; set; }

        private DevExpress.Utils.SuperToolTip superTip;
        /// <summary>Tooltip shown while the pointer rests on the editor.</summary>
        public DevExpress.Utils.SuperToolTip SuperTip
        {
            get { return superTip; }
            set { superTip = value; DevExpress.Utils.SuperToolTip.Attach(this, value); }
        }

        /// <summary>Shows EditValue in the inner control.</summary>
        protected abstract void ShowValue();

        /// <summary>The inner control changed by the user: takes its value as EditValue.</summary>
        protected void TakeValue(object value)
        {
            if (Equals(editValue, value)) return;
            editValue = value;
            OnEditValueChanged();
        }

        protected virtual void OnEditValueChanged()
        {
            WriteBindings("EditValue");
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Writes the property's value into the bound member of each binding of that property, also while the editor
        /// is on a page not yet shown (whose bindings are not active yet).
        /// </summary>
        protected void WriteBindings(string property)
        {
            foreach (Binding binding in DataBindings)
            {
                if (binding.PropertyName != property || binding.DataSource == null) continue;
                PropertyDescriptor member = TypeDescriptor.GetProperties(binding.DataSource)[binding.BindingMemberInfo.BindingField];
                if (member == null || member.IsReadOnly) continue;
                object value = GetType().GetProperty(property).GetValue(this);
                Type type = Nullable.GetUnderlyingType(member.PropertyType) ?? member.PropertyType;
                if (value == null || value is DBNull)
                    value = type.IsValueType ? Activator.CreateInstance(type) : null;
                else if (!type.IsInstanceOfType(value))
                    value = type == typeof(string) ? Convert.ToString(value) : Convert.ChangeType(value, type);
                member.SetValue(binding.DataSource, value);
            }
        }

        /// <summary>Places the inner control (and the buttons, if any) over the editor.</summary>
        protected void Host(Control inner)
        {
            inner.Dock = DockStyle.Fill;
            Controls.Add(inner);
        }
    }

    /// <summary>One-line text editor.</summary>
    public class TextEdit : BaseEdit
    {
        protected readonly TextBox Box = new TextBox();
        private readonly RepositoryItemTextEdit properties;

        public TextEdit() : this(new RepositoryItemTextEdit()) { }

        protected TextEdit(RepositoryItemTextEdit properties)
        {
            this.properties = properties;
            properties.Owner = this;
            Host(Box);
            Box.TextChanged += (s, e) => TakeValue(Box.Text);
            Box.KeyPress += (s, e) =>
            {
                if (char.IsControl(e.KeyChar)) return;
                string text = Box.Text.Remove(Box.SelectionStart, Box.SelectionLength).Insert(Box.SelectionStart, e.KeyChar.ToString());
                e.Handled = !properties.Mask.Accepts(text);
            };
            Box.DoubleClick += (s, e) => OnDoubleClick(e);
        }

        public new RepositoryItemTextEdit Properties => properties;
        protected override RepositoryItem GetProperties() => properties;

        public override string Text
        {
            get { return Box.Text; }
            set { Box.Text = value; }
        }

        public bool ReadOnly
        {
            get { return Box.ReadOnly; }
            set { Box.ReadOnly = value; }
        }

        protected override void ShowValue()
        {
            string text = Convert.ToString(EditValue);
            if (Box.Text != text) Box.Text = text;
        }
    }

    /// <summary>Text editor with buttons at its right; a click on one raises Properties.ButtonClick.</summary>
    public class ButtonEdit : TextEdit
    {
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = Padding.Empty };

        public ButtonEdit() : this(new RepositoryItemButtonEdit()) { }

        /// <summary>
        /// TextEditStyle is never read here, so text can still be typed into a button editor set to
        /// DisableTextEditor. In DevExpress, that style stops typing in the text box.
        /// </summary>
        protected ButtonEdit(RepositoryItemButtonEdit properties) : base(properties)
        {
            Controls.Add(buttons);
            properties.Buttons.Changed += (s, e) => ShowButtons();
        }

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        private void ShowButtons()
        {
            buttons.Controls.Clear();
            foreach (EditorButton editorButton in Properties.Buttons)
            {
                EditorButton current = editorButton;
                Button button = new Button { Text = current.Kind == ButtonPredefines.Combo ? "▼" : "…", Width = 24, Height = 20, Margin = Padding.Empty };
                button.Click += (s, e) => current.PerformClick();
                buttons.Controls.Add(button);
            }
        }
    }

    /// <summary>
    /// Combo: a list of items and, unless the text editor is disabled, free text. Opening the list raises
    /// Properties.ButtonClick, as the drop-down button does.
    /// </summary>
    public class ComboBoxEdit : BaseEdit
    {
        protected readonly ComboBox Combo = new ComboBox();
        private readonly RepositoryItemComboBox properties = new RepositoryItemComboBox();

        public ComboBoxEdit()
        {
            properties.Owner = this;
            Host(Combo);
            properties.Items.Changed += (s, e) => ShowItems();
            // In this stub, HideTextEditor gives a drop-down list whose text is still shown, the
            // same as DisableTextEditor. In DevExpress, HideTextEditor hides the text area and
            // leaves only the buttons.
            properties.StyleChanged += (s, e) => Combo.DropDownStyle = properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            Combo.DropDown += (s, e) => properties.RaiseButtonClick(new EditorButton(ButtonPredefines.Combo));
            Combo.SelectedIndexChanged += (s, e) =>
            {
                TakeValue(Combo.SelectedItem);
                WriteBindings("SelectedIndex");
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            };
            Combo.TextChanged += (s, e) => { if (Combo.SelectedIndex < 0 && Combo.DropDownStyle == ComboBoxStyle.DropDown) TakeValue(Combo.Text); };
        }

        public event EventHandler SelectedIndexChanged;

        public new RepositoryItemComboBox Properties => properties;
        protected override RepositoryItem GetProperties() => properties;

        [Bindable(true)]
        public int SelectedIndex
        {
            get { return Combo.SelectedIndex; }
            set { Combo.SelectedIndex = value < Combo.Items.Count ? value : -1; }
        }

        public override string Text
        {
            get { return Combo.Text; }
            set { EditValue = value; }
        }

        private void ShowItems()
        {
            Combo.Items.Clear();
            Combo.Items.AddRange(properties.Items.Cast<object>().ToArray());
            ShowValue();
        }

        protected override void ShowValue()
        {
            int index = EditValue == null ? -1 : Combo.Items.IndexOf(EditValue);
            if (index >= 0 || Combo.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                if (Combo.SelectedIndex != index) Combo.SelectedIndex = index;
            }
            else if (Combo.Text != Convert.ToString(EditValue))
            {
                Combo.SelectedIndex = -1;
                Combo.Text = Convert.ToString(EditValue);
            }
        }
    }

    /// <summary>
    /// Lookup: a list of the rows of its data source, showing DisplayMember; EditValue is the ValueMember of the
    /// selected row.
    /// </summary>
    public class LookUpEdit : BaseEdit
    {
        private readonly ComboBox Combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly RepositoryItemLookUpEdit properties = new RepositoryItemLookUpEdit();
        private bool filling;

        public LookUpEdit()
        {
            properties.Owner = this;
            Host(Combo);
            properties.DataSourceChanged += (s, e) => Fill();
            Combo.SelectedIndexChanged += (s, e) => { if (!filling) TakeValue(Combo.SelectedIndex < 0 ? null : Combo.SelectedValue); };
        }

        public new RepositoryItemLookUpEdit Properties => properties;
        protected override RepositoryItem GetProperties() => properties;

        internal int DropDownRows
        {
            get { return Combo.MaxDropDownItems; }
            set { Combo.MaxDropDownItems = value; }
        }

        public int ItemIndex
        {
            get { return Combo.SelectedIndex; }
            set { Combo.SelectedIndex = value; }
        }

        /// <summary>The selected row (a DataRowView for a DataTable source); null when none.</summary>
        public object GetSelectedDataRow() => Combo.SelectedIndex < 0 ? null : Combo.SelectedItem;

        private void Fill()
        {
            filling = true;
            try
            {
                Combo.DataSource = null;
                if (properties.DataSource != null)
                {
                    Combo.DisplayMember = properties.DisplayMember;
                    Combo.ValueMember = properties.ValueMember;
                    Combo.DataSource = properties.DataSource;
                }
            }
            finally { filling = false; }
            ShowValue();
        }

        protected override void ShowValue()
        {
            filling = true;
            try
            {
                if (Combo.DataSource == null) return;
                Combo.SelectedIndex = -1;
                if (EditValue != null) Combo.SelectedValue = EditValue;
            }
            finally { filling = false; }
        }
    }

    /// <summary>Number editor with up/down buttons; EditValue and Value are decimal.</summary>
    public class SpinEdit : BaseEdit
    {
        private readonly NumericUpDown Spin = new NumericUpDown { Minimum = decimal.MinValue, Maximum = decimal.MaxValue };
        private readonly RepositoryItemSpinEdit properties = new RepositoryItemSpinEdit();

        public SpinEdit()
        {
            properties.Owner = this;
            Host(Spin);
            properties.RangeChanged += (s, e) =>
            {
                Spin.Minimum = properties.MinValue == 0 && properties.MaxValue == 0 ? decimal.MinValue : properties.MinValue;
                Spin.Maximum = properties.MinValue == 0 && properties.MaxValue == 0 ? decimal.MaxValue : properties.MaxValue;
            };
            // In this stub, EditValueChanged is raised at every change of the value, whatever
            // Properties.EditValueChangedFiringMode says. In DevExpress, Buffered delays the event
            // until the value has stopped changing for a short while.
            Spin.ValueChanged += (s, e) => TakeValue(Spin.Value);
            base.EditValue = 0m;
        }

        public new RepositoryItemSpinEdit Properties => properties;
        protected override RepositoryItem GetProperties() => properties;

        public override object EditValue
        {
            get { return base.EditValue; }
            set { base.EditValue = value == null || value is DBNull ? 0m : Convert.ToDecimal(value); }
        }

        public decimal Value
        {
            get { return Convert.ToDecimal(EditValue); }
            set { EditValue = value; }
        }

        protected override void ShowValue()
        {
            decimal value = Math.Min(Math.Max(Convert.ToDecimal(EditValue), Spin.Minimum), Spin.Maximum);
            if (Spin.Value != value) Spin.Value = value;
        }
    }

    /// <summary>Time-of-day editor; EditValue and Time are a DateTime.</summary>
    public class TimeEdit : BaseEdit
    {
        private readonly DateTimePicker Picker = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm:ss", ShowUpDown = true };
        private readonly RepositoryItemTimeEdit properties = new RepositoryItemTimeEdit();

        public TimeEdit()
        {
            properties.Owner = this;
            Host(Picker);
            Picker.ValueChanged += (s, e) => TakeValue(Picker.Value);
            base.EditValue = Picker.Value;
        }

        public new RepositoryItemTimeEdit Properties => properties;
        protected override RepositoryItem GetProperties() => properties;

        public override object EditValue
        {
            get { return base.EditValue; }
            set { base.EditValue = value == null || value is DBNull ? DateTime.Today : Convert.ToDateTime(value); }
        }

        public DateTime Time
        {
            get { return (DateTime)EditValue; }
            set { EditValue = value; }
        }

        protected override void ShowValue()
        {
            DateTime value = (DateTime)EditValue;
            if (value < Picker.MinDate) value = Picker.MinDate;
            if (Picker.Value != value) Picker.Value = value;
        }
    }

    /// <summary>Check box; EditValue and Checked are a bool.</summary>
    public class CheckEdit : BaseEdit
    {
        private readonly CheckBox Check = new CheckBox();
        private readonly RepositoryItemCheckEdit properties = new RepositoryItemCheckEdit();

        public CheckEdit()
        {
            properties.Owner = this;
            Host(Check);
            // GlyphAlignment is never read, so the check box always sits at the left of its
            // caption. In DevExpress, the glyph moves as that property is set.
            properties.CaptionChanged += (s, e) => Check.Text = properties.Caption;
            Check.CheckedChanged += (s, e) => TakeValue(Check.Checked);
            base.EditValue = false;
        }

        public new RepositoryItemCheckEdit Properties => properties;
        protected override RepositoryItem GetProperties() => properties;

        public override object EditValue
        {
            get { return base.EditValue; }
            set { base.EditValue = value != null && !(value is DBNull) && Convert.ToBoolean(value); }
        }

        public bool Checked
        {
            get { return (bool)EditValue; }
            set { EditValue = value; }
        }

        protected override void ShowValue()
        {
            if (Check.Checked != Checked) Check.Checked = Checked;
        }
    }

    public enum ImageAlignToText { None, LeftCenter }

    public class SimpleButtonImageOptions
    {
        private readonly Button owner;
        internal SimpleButtonImageOptions(Button owner) { this.owner = owner; }

        public Image Image
        {
            get { return owner.Image; }
            set { owner.Image = value; }
        }

        public ImageAlignToText ImageToTextAlignment
        {
            get { return owner.TextImageRelation == TextImageRelation.ImageBeforeText ? ImageAlignToText.LeftCenter : ImageAlignToText.None; }
            set { owner.TextImageRelation = value == ImageAlignToText.LeftCenter ? TextImageRelation.ImageBeforeText : TextImageRelation.Overlay; }
        }
    }

    public class SimpleButton : Button
    {
        public SimpleButton() { ImageOptions = new SimpleButtonImageOptions(this); }
        public SimpleButtonImageOptions ImageOptions { get; }
        public object StyleController { get; set; }
    }

    public class LabelControl : Label
    {
        public LabelControl() { AutoSize = true; }
        public object StyleController { get; set; }
    }

    /// <summary>Folder picker; SelectedPath is empty when the user cancels.</summary>
    public class XtraFolderBrowserDialog : Component
    {
        public XtraFolderBrowserDialog() { }
        public XtraFolderBrowserDialog(IContainer container) { container?.Add(this); }

        public string Description { get; set; }
        public string Title { get; set; }
        public string SelectedPath { get; set; }

        public DialogResult ShowDialog()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { Description = Description ?? Title ?? "", SelectedPath = SelectedPath ?? "" })
            {
                DialogResult result = dialog.ShowDialog();
                SelectedPath = result == DialogResult.OK ? dialog.SelectedPath : string.Empty;
                return result;
            }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    using System.Collections.ObjectModel;

    public enum ButtonPredefines { Ellipsis, Combo }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public enum EditValueChangedFiringMode { Default, Buffered }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }

    /// <summary>A button of a button editor; a click raises the editor's Properties.ButtonClick.</summary>
    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; Enabled = true; }

        public ButtonPredefines Kind { get; set; }
        public bool Enabled { get; set; }
        internal RepositoryItemButtonEdit Owner { get; set; }

        public void PerformClick()
        {
            if (Enabled) Owner?.RaiseButtonClick(this);
        }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        private readonly RepositoryItemButtonEdit owner;
        internal EditorButtonCollection(RepositoryItemButtonEdit owner) { this.owner = owner; }
        internal event EventHandler Changed;

        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton button in buttons) Add(button);
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            item.Owner = owner;
            base.InsertItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Items of a combo; tells the combo when they change.</summary>
    public class ComboBoxItemCollection : Collection<object>
    {
        internal event EventHandler Changed;

        public void AddRange(ICollection items)
        {
            foreach (object item in items) Items.Add(item);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }
        public string FieldName { get; }
        public string Caption { get; }
    }

    public class LookUpColumnInfoCollection : List<LookUpColumnInfo>
    {
    }
}

namespace DevExpress.XtraEditors.Repository
{
    using DevExpress.XtraEditors.Controls;

    /// <summary>An editor's settings.</summary>
    public abstract class RepositoryItem : Component, ISupportInitialize
    {
        internal Control Owner { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public DevExpress.XtraEditors.Mask.MaskProperties Mask { get; } = new DevExpress.XtraEditors.Mask.MaskProperties();
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public RepositoryItemButtonEdit() { Buttons = new EditorButtonCollection(this); }

        public EditorButtonCollection Buttons { get; }

        private TextEditStyles textEditStyle;
        public TextEditStyles TextEditStyle
        {
            get { return textEditStyle; }
            set { textEditStyle = value; StyleChanged?.Invoke(this, EventArgs.Empty); }
        }

        internal event EventHandler StyleChanged;

        public event ButtonPressedEventHandler ButtonClick;

        internal void RaiseButtonClick(EditorButton button)
        {
            ButtonClick?.Invoke(Owner, new ButtonPressedEventArgs(button));
        }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
    }

    public class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
    {
        private object dataSource;

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; DataSourceChanged?.Invoke(this, EventArgs.Empty); }
        }

        internal event EventHandler DataSourceChanged;

        private string displayMember, valueMember;

        /// <summary>Set before or after DataSource: the list is filled again with it.</summary>
        public string DisplayMember
        {
            get { return displayMember; }
            set { displayMember = value; if (dataSource != null) DataSourceChanged?.Invoke(this, EventArgs.Empty); }
        }

        public string ValueMember
        {
            get { return valueMember; }
            set { valueMember = value; if (dataSource != null) DataSourceChanged?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>
        /// NullText, PopupSizeable and Columns are stored but never read in this stub: the list
        /// shows only DisplayMember, and it shows nothing when EditValue is null. In DevExpress,
        /// NullText is shown for a null value and the Columns appear in the pop-up.
        /// </summary>
        public string NullText { get; set; }
        public bool PopupSizeable { get; set; }
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();

        /// <summary>Rows the open list shows before it scrolls.</summary>
        public int DropDownRows
        {
            get { return (Owner as LookUpEdit)?.DropDownRows ?? 7; }
            set { if (Owner is LookUpEdit edit) edit.DropDownRows = value; }
        }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        private decimal minValue, maxValue;

        public decimal MinValue
        {
            get { return minValue; }
            set { minValue = value; RangeChanged?.Invoke(this, EventArgs.Empty); }
        }

        public decimal MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; RangeChanged?.Invoke(this, EventArgs.Empty); }
        }

        internal event EventHandler RangeChanged;

        /// <summary>How the value is shown while it is edited; a number shows as plain digits.</summary>
        public DevExpress.Utils.FormatInfo EditFormat { get; } = new DevExpress.Utils.FormatInfo();
        /// <summary>Default: EditValueChanged is raised at each change of the value.</summary>
        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
    }

    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption;

        public string Caption
        {
            get { return caption; }
            set { caption = value; CaptionChanged?.Invoke(this, EventArgs.Empty); }
        }

        internal event EventHandler CaptionChanged;

        /// <summary>Where the check box sits; Default, at the left of the caption.</summary>
        public DevExpress.Utils.HorzAlignment GlyphAlignment { get; set; }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, Numeric, RegEx }

    /// <summary>Input mask of a text editor; MaskType.None lets any text in.</summary>
    public class MaskProperties
    {
        /// <summary>
        /// A Numeric mask is not checked in this stub: Accepts lets any text through unless the
        /// type is RegEx. In DevExpress, a Numeric mask lets only numbers be typed.
        /// </summary>
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; }

        /// <summary>With a RegEx mask, only an empty text or one that EditMask matches whole is accepted.</summary>
        public bool Accepts(string text) =>
            MaskType != MaskType.RegEx || string.IsNullOrEmpty(text) || string.IsNullOrEmpty(EditMask)
            || System.Text.RegularExpressions.Regex.IsMatch(text, "^(?:" + EditMask + ")$");
    }
}

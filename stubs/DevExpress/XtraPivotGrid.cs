// Stands in for the DevExpress WinForms controls (DevExpress.XtraPivotGrid): a pivot grid that cross-tabs its data
// source by its fields' areas (column fields across, row fields down, data fields summed in the cells), paints each
// data cell through CustomAppearance, keeps the focused cell and exports what it shows to Excel (NPOI).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace DevExpress.XtraPivotGrid
{
    public enum PivotArea { RowArea, ColumnArea, FilterArea, DataArea }

    /// <summary>A column of the data source placed in one area of the pivot grid.</summary>
    public class PivotGridField : Component
    {
        public PivotArea Area { get; set; }
        public int AreaIndex { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public FormatInfo CellFormat { get; } = new FormatInfo();

        internal string HeaderText => string.IsNullOrEmpty(Caption) ? FieldName : Caption;
    }

    public class PivotGridFieldCollection : Collection<PivotGridField>
    {
        private readonly PivotGridControl owner;

        internal PivotGridFieldCollection(PivotGridControl owner) { this.owner = owner; }

        public void AddRange(PivotGridField[] fields)
        {
            foreach (PivotGridField field in fields) Add(field);
        }

        protected override void InsertItem(int index, PivotGridField item)
        {
            base.InsertItem(index, item);
            owner.RefreshData();
        }
    }

    /// <summary>What the grid shows besides the cells: field headers and totals (on by default, as in DevExpress).</summary>
    public class PivotGridOptionsView
    {
        private readonly PivotGridControl owner;
        private bool columnGrandTotals = true, rowGrandTotals = true;

        internal PivotGridOptionsView(PivotGridControl owner) { this.owner = owner; }

        public bool ShowColumnHeaders { get; set; } = true;
        public bool ShowRowHeaders { get; set; } = true;
        public bool ShowDataHeaders { get; set; } = true;
        public bool ShowColumnGrandTotalHeader { get; set; } = true;
        public bool ShowRowGrandTotalHeader { get; set; } = true;
        /// <summary>Subtotals of the outer levels of an area; with one field per area there are none.</summary>
        public bool ShowColumnTotals { get; set; } = true;
        /// <summary>
        /// ShowColumnTotals and ShowRowTotals are only stored and nothing here reads them, so no
        /// subtotals appear even with several fields in an area. DevExpress shows outer-level
        /// subtotals when these are on.
        /// </summary>
        public bool ShowRowTotals { get; set; } = true;

        /// <summary>A last column with each row's sum.</summary>
        public bool ShowColumnGrandTotals
        {
            get { return columnGrandTotals; }
            set { columnGrandTotals = value; owner.RefreshData(); }
        }

        /// <summary>A last row with each column's sum.</summary>
        public bool ShowRowGrandTotals
        {
            get { return rowGrandTotals; }
            set { rowGrandTotals = value; owner.RefreshData(); }
        }
    }

    /// <summary>The data cells; FocusedCell is (column index, row index).</summary>
    public class PivotGridCells
    {
        private readonly PivotGridControl owner;
        private Point focusedCell;

        internal PivotGridCells(PivotGridControl owner) { this.owner = owner; }

        public Point FocusedCell
        {
            get { return focusedCell; }
            set { focusedCell = value; owner.Invalidate(); }
        }

        public int ColumnCount => owner.ColumnCount;
        public int RowCount => owner.RowCount;
    }

    /// <summary>Colours of one data cell.</summary>
    public class PivotCellAppearance
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
    }

    public delegate void PivotCustomAppearanceEventHandler(object sender, PivotCustomAppearanceEventArgs e);

    public class PivotCustomAppearanceEventArgs : EventArgs
    {
        private readonly PivotGridControl owner;

        internal PivotCustomAppearanceEventArgs(PivotGridControl owner, int columnIndex, int rowIndex, PivotGridField dataField, object value, PivotCellAppearance appearance)
        {
            this.owner = owner;
            ColumnIndex = columnIndex;
            RowIndex = rowIndex;
            DataField = dataField;
            Value = value;
            Appearance = appearance;
        }

        public PivotCellAppearance Appearance { get; }
        public int ColumnIndex { get; }
        public int RowIndex { get; }
        public PivotGridField DataField { get; }
        public object Value { get; }

        /// <summary>The cell's value of a column or row field, or its summary for the cell's data field; null otherwise
        /// (and for grand-total cells).</summary>
        public object GetFieldValue(PivotGridField field)
        {
            if (field == null) return null;
            if (field.Area == PivotArea.DataArea) return field == DataField ? Value : null;
            return owner.GetFieldValue(field, field.Area == PivotArea.ColumnArea ? ColumnIndex : RowIndex);
        }
    }

    /// <summary>Pivot grid: the distinct values of the column fields make the columns (one per data field each), those of
    /// the row fields make the rows, sorted ascending; each cell is the sum of the data field over the source rows that
    /// have the cell's column and row values.</summary>
    public class PivotGridControl : Control, ISupportInitialize
    {
        private const int MinCellWidth = 70;
        private readonly VScrollBar vScroll = new VScrollBar { Dock = DockStyle.Right };
        private readonly HScrollBar hScroll = new HScrollBar { Dock = DockStyle.Bottom };
        private object dataSource;
        private List<object[]> columnKeys = new List<object[]>(), rowKeys = new List<object[]>();
        private Dictionary<string, List<object>> cellValues = new Dictionary<string, List<object>>();
        private int initializing;

        public PivotGridControl()
        {
            Fields = new PivotGridFieldCollection(this);
            OptionsView = new PivotGridOptionsView(this);
            Cells = new PivotGridCells(this);
            DoubleBuffered = true;
            BackColor = Color.White;
            SetStyle(ControlStyles.Selectable, true);
            Controls.Add(vScroll);
            Controls.Add(hScroll);
            vScroll.Scroll += (s, e) => Invalidate();
            hScroll.Scroll += (s, e) => Invalidate();
        }

        public PivotGridFieldCollection Fields { get; }
        public PivotGridOptionsView OptionsView { get; }
        public PivotGridCells Cells { get; }
        /// <summary>
        /// Only stored here; the stub draws no menus, whereas in DevExpress the menu manager sets
        /// the look of the control's context menus.
        /// </summary>
        public object MenuManager { get; set; }

        public event PivotCustomAppearanceEventHandler CustomAppearance;

        /// <summary>A DataTable, DataView or list; setting it builds the cross-tab again.</summary>
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; RefreshData(); }
        }

        public void BeginInit() { initializing++; }
        public void EndInit() { initializing--; RefreshData(); }

        #region Cross-tab
        private List<PivotGridField> AreaFields(PivotArea area) => Fields.Where(f => f.Area == area).OrderBy(f => f.AreaIndex).ToList();
        private List<PivotGridField> DataFields => AreaFields(PivotArea.DataArea);
        private int DataCount => Math.Max(1, DataFields.Count);
        private bool ColumnTotal => OptionsView.ShowColumnGrandTotals && AreaFields(PivotArea.ColumnArea).Count > 0;
        private bool RowTotal => OptionsView.ShowRowGrandTotals && AreaFields(PivotArea.RowArea).Count > 0;

        /// <summary>Data cells across: each column value times each data field, then the grand total.</summary>
        internal int ColumnCount => (columnKeys.Count + (ColumnTotal ? 1 : 0)) * DataCount;
        internal int RowCount => rowKeys.Count + (RowTotal ? 1 : 0);

        /// <summary>Builds the cross-tab from the data source.</summary>
        public void RefreshData()
        {
            if (initializing > 0) return;
            // Filter-area fields take no part in the cross-tab, so they never narrow the source
            // rows. In DevExpress, a filter field's selected values restrict what is summed.
            List<PivotGridField> columns = AreaFields(PivotArea.ColumnArea), rows = AreaFields(PivotArea.RowArea), data = DataFields;
            var columnSet = new Dictionary<string, object[]>();
            var rowSet = new Dictionary<string, object[]>();
            cellValues = new Dictionary<string, List<object>>();
            foreach (object item in Items())
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
                Func<PivotGridField, object> value = f =>
                {
                    object v = properties.Find(f.FieldName ?? "", true)?.GetValue(item);
                    return v is DBNull ? null : v;
                };
                object[] columnKey = columns.Select(value).ToArray(), rowKey = rows.Select(value).ToArray();
                string c = Key(columnKey), r = Key(rowKey);
                columnSet[c] = columnKey;
                rowSet[r] = rowKey;
                for (int d = 0; d < data.Count; d++)
                {
                    object v = value(data[d]);
                    if (v == null) continue;
                    // Each cell and each total gathers the values it sums.
                    foreach (string cell in new[] { c + "|" + r, "*|" + r, c + "|*", "*|*" })
                    {
                        string k = cell + "|" + d;
                        if (!cellValues.TryGetValue(k, out List<object> list)) cellValues[k] = list = new List<object>();
                        list.Add(v);
                    }
                }
            }
            columnKeys = columnSet.Values.OrderBy(k => k, KeyComparer.Instance).ToList();
            rowKeys = rowSet.Values.OrderBy(k => k, KeyComparer.Instance).ToList();
            Point focused = Cells.FocusedCell;
            Cells.FocusedCell = new Point(Math.Max(0, Math.Min(focused.X, ColumnCount - 1)), Math.Max(0, Math.Min(focused.Y, RowCount - 1)));
            LayoutScrollBars();
            Invalidate();
        }

        private IEnumerable Items()
        {
            object source = dataSource is IListSource listSource ? listSource.GetList() : dataSource;
            return source as IEnumerable ?? new object[0];
        }

        private static string Key(object[] values) => string.Join("\u001f", values.Select(v => v == null ? "\u0000" : v.GetType().Name + ":" + Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)));

        private sealed class KeyComparer : IComparer<object[]>
        {
            public static readonly KeyComparer Instance = new KeyComparer();

            public int Compare(object[] a, object[] b)
            {
                for (int i = 0; i < a.Length; i++)
                {
                    int c = Comparer.Default.Compare(a[i], b[i]);
                    if (c != 0) return c;
                }
                return 0;
            }
        }

        /// <summary>The value of a column field (by column index) or a row field (by row index) at that index; null for a
        /// grand total or an index outside the grid.</summary>
        public object GetFieldValue(PivotGridField field, int lastLevelIndex)
        {
            if (field == null) return null;
            if (field.Area == PivotArea.ColumnArea)
            {
                int position = AreaFields(PivotArea.ColumnArea).IndexOf(field), column = lastLevelIndex / DataCount;
                return lastLevelIndex >= 0 && column < columnKeys.Count ? columnKeys[column][position] : null;
            }
            if (field.Area == PivotArea.RowArea)
            {
                int position = AreaFields(PivotArea.RowArea).IndexOf(field);
                return lastLevelIndex >= 0 && lastLevelIndex < rowKeys.Count ? rowKeys[lastLevelIndex][position] : null;
            }
            return null;
        }

        /// <summary>Sum of the cell's values (the value itself when there is one); null for an empty cell.</summary>
        private object CellValue(int columnIndex, int rowIndex, out PivotGridField dataField)
        {
            int d = columnIndex % DataCount, column = columnIndex / DataCount;
            List<PivotGridField> data = DataFields;
            dataField = d < data.Count ? data[d] : null;
            string c = column < columnKeys.Count ? Key(columnKeys[column]) : "*", r = rowIndex < rowKeys.Count ? Key(rowKeys[rowIndex]) : "*";
            // Every data field is summed. The stub has no SummaryType, which in DevExpress lets a
            // field count, average or take a minimum or maximum instead.
            if (!cellValues.TryGetValue(c + "|" + r + "|" + d, out List<object> values)) return null;
            if (values.Count == 1) return values[0];
            if (values.All(v => v is double || v is float)) return values.Sum(v => Convert.ToDouble(v));
            return values.Sum(v => Convert.ToDecimal(v));
        }

        /// <summary>The cell's value, shown text and colours after CustomAppearance.</summary>
        private (object Value, string Text, PivotCellAppearance Appearance) Cell(int columnIndex, int rowIndex)
        {
            object value = CellValue(columnIndex, rowIndex, out PivotGridField dataField);
            var appearance = new PivotCellAppearance { BackColor = BackColor, ForeColor = ForeColor };
            CustomAppearance?.Invoke(this, new PivotCustomAppearanceEventArgs(this, columnIndex, rowIndex, dataField, value, appearance));
            return (value, dataField == null ? Convert.ToString(value) : dataField.CellFormat.GetDisplayText(value), appearance);
        }

        /// <summary>The texts of the column headers (one line per column field level, and the data field when there are
        /// several) and of the row headers.</summary>
        private List<string[]> ColumnHeaderLines()
        {
            List<PivotGridField> columns = AreaFields(PivotArea.ColumnArea), data = DataFields;
            var lines = new List<string[]>();
            for (int level = 0; level < columns.Count; level++)
                lines.Add(Enumerable.Range(0, ColumnCount).Select(i => i / DataCount < columnKeys.Count
                    ? Convert.ToString(columnKeys[i / DataCount][level]) : level == 0 && OptionsView.ShowColumnGrandTotalHeader ? "Grand Total" : "").ToArray());
            if (data.Count > 1)
                lines.Add(Enumerable.Range(0, ColumnCount).Select(i => data[i % DataCount].HeaderText).ToArray());
            return lines;
        }

        private string[] RowHeader(int rowIndex)
        {
            int levels = AreaFields(PivotArea.RowArea).Count;
            if (rowIndex < rowKeys.Count) return rowKeys[rowIndex].Select(v => Convert.ToString(v)).ToArray();
            return Enumerable.Range(0, levels).Select(l => l == 0 && OptionsView.ShowRowGrandTotalHeader ? "Grand Total" : "").ToArray();
        }

        /// <summary>Field header buttons shown above the grid (filter, data, column and row fields, as the options say).</summary>
        private List<PivotGridField> HeaderFields()
        {
            return AreaFields(PivotArea.FilterArea)
                .Concat(OptionsView.ShowDataHeaders ? DataFields : new List<PivotGridField>())
                .Concat(OptionsView.ShowColumnHeaders ? AreaFields(PivotArea.ColumnArea) : new List<PivotGridField>())
                .Concat(OptionsView.ShowRowHeaders ? AreaFields(PivotArea.RowArea) : new List<PivotGridField>()).ToList();
        }
        #endregion

        #region Drawing and focus
        private int LineHeight => Font.Height + 8;
        private int HeaderTop => HeaderFields().Count > 0 ? LineHeight + 4 : 0;

        private int[] RowHeaderWidths(Graphics g)
        {
            int levels = AreaFields(PivotArea.RowArea).Count;
            return Enumerable.Range(0, levels).Select(l => Enumerable.Range(0, RowCount)
                .Select(r => (int)g.MeasureString(RowHeader(r)[l], Font).Width + 12).DefaultIfEmpty(MinCellWidth).Max()).ToArray();
        }

        private int[] ColumnWidths(Graphics g)
        {
            List<string[]> lines = ColumnHeaderLines();
            return Enumerable.Range(0, ColumnCount).Select(c => Math.Max(MinCellWidth, lines.Select(l => (int)g.MeasureString(l[c], Font).Width + 12)
                .Concat(Enumerable.Range(0, RowCount).Select(r => (int)g.MeasureString(Cell(c, r).Text, Font).Width + 12)).DefaultIfEmpty(0).Max())).ToArray();
        }

        private void LayoutScrollBars()
        {
            if (!IsHandleCreated) return;
            using (Graphics g = CreateGraphics())
            {
                int width = RowHeaderWidths(g).Sum() + ColumnWidths(g).Sum(), height = HeaderTop + (ColumnHeaderLines().Count + RowCount) * LineHeight;
                hScroll.Maximum = Math.Max(0, width - ClientSize.Width + vScroll.Width + hScroll.LargeChange);
                vScroll.Maximum = Math.Max(0, height - ClientSize.Height + hScroll.Height + vScroll.LargeChange);
                hScroll.Visible = width > ClientSize.Width - vScroll.Width;
                vScroll.Visible = height > ClientSize.Height - hScroll.Height;
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            LayoutScrollBars();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutScrollBars();
            Invalidate();
        }

        /// <summary>Where each data column and row starts on screen, after scrolling.</summary>
        private (int[] X, int[] W, int Y0) Geometry(Graphics g)
        {
            int[] widths = ColumnWidths(g);
            int x = RowHeaderWidths(g).Sum() - hScroll.Value;
            var xs = new int[widths.Length];
            for (int i = 0; i < widths.Length; i++) { xs[i] = x; x += widths[i]; }
            return (xs, widths, HeaderTop + ColumnHeaderLines().Count * LineHeight - vScroll.Value);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            var format = new StringFormat { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
            var right = new StringFormat(format) { Alignment = StringAlignment.Far };
            int h = LineHeight, x0 = 2;
            // The field headers are only painted and take no clicks or drags. In DevExpress, users
            // can drag them to move fields between areas.
            foreach (PivotGridField field in HeaderFields())
            {
                int w = (int)g.MeasureString(field.HeaderText, Font).Width + 16;
                ControlPaint.DrawButton(g, new Rectangle(x0, 2, w, h), ButtonState.Normal);
                g.DrawString(field.HeaderText, Font, SystemBrushes.ControlText, new Rectangle(x0 + 8, 2, w - 8, h), format);
                x0 += w + 4;
            }
            var (xs, ws, y0) = Geometry(g);
            int[] rowWidths = RowHeaderWidths(g);
            List<string[]> lines = ColumnHeaderLines();
            for (int l = 0; l < lines.Count; l++)
                for (int c = 0; c < xs.Length; c++)
                    HeaderCell(g, lines[l][c], new Rectangle(xs[c], y0 - (lines.Count - l) * h, ws[c], h), format);
            for (int r = 0; r < RowCount; r++)
            {
                int y = y0 + r * h, x = -hScroll.Value;
                string[] header = RowHeader(r);
                for (int l = 0; l < header.Length; l++) { HeaderCell(g, header[l], new Rectangle(x, y, rowWidths[l], h), format); x += rowWidths[l]; }
                for (int c = 0; c < xs.Length; c++)
                {
                    var cell = Cell(c, r);
                    var rect = new Rectangle(xs[c], y, ws[c], h);
                    using (var back = new SolidBrush(cell.Appearance.BackColor)) g.FillRectangle(back, rect);
                    using (var fore = new SolidBrush(cell.Appearance.ForeColor)) g.DrawString(cell.Text, Font, fore, new Rectangle(rect.X + 4, rect.Y, rect.Width - 8, rect.Height), right);
                    g.DrawRectangle(SystemPens.ControlDark, rect);
                    if (Cells.FocusedCell == new Point(c, r))
                        using (var focus = new Pen(SystemColors.Highlight, 2)) g.DrawRectangle(focus, Rectangle.Inflate(rect, -1, -1));
                }
            }
        }

        private void HeaderCell(Graphics g, string text, Rectangle rect, StringFormat format)
        {
            g.FillRectangle(SystemBrushes.Control, rect);
            g.DrawRectangle(SystemPens.ControlDark, rect);
            g.DrawString(text, Font, SystemBrushes.ControlText, new Rectangle(rect.X + 4, rect.Y, rect.Width - 8, rect.Height), format);
        }

        /// <summary>A click on a data cell focuses it.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            using (Graphics g = CreateGraphics())
            {
                var (xs, ws, y0) = Geometry(g);
                int c = -1, r = e.Y < y0 ? -1 : (e.Y - y0) / LineHeight;
                for (int i = 0; i < xs.Length; i++)
                    if (e.X >= xs[i] && e.X < xs[i] + ws[i]) c = i;
                if (c >= 0 && r >= 0 && r < RowCount) Cells.FocusedCell = new Point(c, r);
            }
        }

        protected override bool IsInputKey(Keys keyData) => keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);

        /// <summary>The arrow keys move the focused cell.</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            Point p = Cells.FocusedCell;
            if (e.KeyCode == Keys.Left) p.X--;
            else if (e.KeyCode == Keys.Right) p.X++;
            else if (e.KeyCode == Keys.Up) p.Y--;
            else if (e.KeyCode == Keys.Down) p.Y++;
            else return;
            if (p.X >= 0 && p.X < ColumnCount && p.Y >= 0 && p.Y < RowCount) Cells.FocusedCell = p;
        }
        #endregion

        #region Export
        /// <summary>Writes the grid as shown (headers, cells with their number format and colours) to an .xlsx workbook.</summary>
        public void ExportToXlsx(string filePath) => Export(new XSSFWorkbook(), filePath);

        /// <summary>Writes the grid as shown to an Excel 97-2003 (.xls) workbook.</summary>
        public void ExportToXls(string filePath) => Export(new HSSFWorkbook(), filePath);

        private void Export(IWorkbook workbook, string filePath)
        {
            ISheet sheet = workbook.CreateSheet("Sheet");
            List<string[]> lines = ColumnHeaderLines();
            int levels = AreaFields(PivotArea.RowArea).Count;
            var styles = new Dictionary<(Color, string), ICellStyle>();
            for (int l = 0; l < lines.Count; l++)
            {
                IRow row = sheet.CreateRow(l);
                for (int c = 0; c < ColumnCount; c++) row.CreateCell(levels + c).SetCellValue(lines[l][c]);
            }
            for (int r = 0; r < RowCount; r++)
            {
                IRow row = sheet.CreateRow(lines.Count + r);
                string[] header = RowHeader(r);
                for (int l = 0; l < header.Length; l++) row.CreateCell(l).SetCellValue(header[l]);
                for (int c = 0; c < ColumnCount; c++)
                {
                    var cell = Cell(c, r);
                    ICell target = row.CreateCell(levels + c);
                    CellValue(c, r, out PivotGridField dataField);
                    string numberFormat = ExcelFormat(dataField?.CellFormat);
                    if (cell.Value == null) { }
                    else if (cell.Value is string || cell.Value is DateTime) target.SetCellValue(cell.Text);
                    else target.SetCellValue(Convert.ToDouble(cell.Value));
                    var key = (cell.Appearance.BackColor, numberFormat);
                    if (!styles.TryGetValue(key, out ICellStyle style)) styles[key] = style = CellStyle(workbook, cell.Appearance.BackColor, numberFormat);
                    target.CellStyle = style;
                }
            }
            for (int c = 0; c < levels + ColumnCount; c++) sheet.AutoSizeColumn(c);
            using (FileStream stream = File.Create(filePath)) workbook.Write(stream);
        }

        /// <summary>Excel's number format for a .NET format: p/P n -> percent with n decimals, n/N n -> thousands.</summary>
        private static string ExcelFormat(FormatInfo format)
        {
            string f = format?.FormatString ?? "";
            if (format == null || format.FormatType == FormatType.None || f.Length == 0) return null;
            int decimals = f.Length > 1 && int.TryParse(f.Substring(1), out int n) ? n : 2;
            string fraction = decimals > 0 ? "." + new string('0', decimals) : "";
            switch (char.ToLowerInvariant(f[0]))
            {
                case 'p': return "0" + fraction + "%";
                case 'n': return "#,##0" + fraction;
                case 'f': return "0" + fraction;
                default: return null;
            }
        }

        private static ICellStyle CellStyle(IWorkbook workbook, Color back, string numberFormat)
        {
            ICellStyle style = workbook.CreateCellStyle();
            if (numberFormat != null) style.DataFormat = workbook.CreateDataFormat().GetFormat(numberFormat);
            if (back.ToArgb() != Color.White.ToArgb())
            {
                style.FillPattern = FillPattern.SolidForeground;
                if (style is XSSFCellStyle xssf)
                    xssf.SetFillForegroundColor(new XSSFColor(new byte[] { 255, back.R, back.G, back.B }));
                else
                    style.FillForegroundColor = ((HSSFWorkbook)workbook).GetCustomPalette().FindSimilarColor(back.R, back.G, back.B).Indexed;
            }
            return style;
        }
        #endregion
    }
}

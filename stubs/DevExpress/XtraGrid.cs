// Stands in for the DevExpress WinForms controls (DevExpress.XtraGrid): a grid that shows its data source (a list
// or a table) through its main view's columns, with the focused row.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn : Component
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public bool Visible { get; set; } = true;
        public int VisibleIndex { get; set; }
    }

    public class GridColumnCollection : List<GridColumn>
    {
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public GridControl GridControl { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>The grid's table view: its columns and the focused row.</summary>
    public class GridView : BaseView
    {
        public GridView() { }
        public GridView(GridControl grid) { GridControl = grid; }

        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        /// <summary>The object of the focused row (the list item, or the DataRowView of a table); null when none.</summary>
        public object GetFocusedRow() => GridControl?.FocusedRow;
    }
}

namespace DevExpress.XtraGrid
{
    /// <summary>Grid control: a read-only table of its data source with the main view's visible columns.</summary>
    public class GridControl : Control, ISupportInitialize
    {
        private readonly DataGridView table = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            AutoGenerateColumns = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, RowHeadersVisible = false
        };
        private readonly BindingSource binding = new BindingSource();
        private object dataSource;
        private BaseView mainView;

        public GridControl()
        {
            Controls.Add(table);
            table.DataSource = binding;
        }

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public BaseView MainView
        {
            get { return mainView; }
            set { mainView = value; if (value != null) value.GridControl = this; }
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                // Mono's DataGridView maps its columns to the data only when its own DataSource is set.
                table.DataSource = null;
                ShowColumns();
                binding.DataSource = value ?? new List<object>();
                table.DataSource = binding;
            }
        }

        public object MenuManager { get; set; }

        /// <summary>Shows again the rows of the data source, after items were added to or removed from it.</summary>
        public void RefreshDataSource()
        {
            binding.ResetBindings(false);
            table.Refresh();
        }

        internal object FocusedRow => table.CurrentRow?.DataBoundItem;

        public void BeginInit() { }
        public void EndInit() { ShowColumns(); }

        private void ShowColumns()
        {
            table.Columns.Clear();
            if (!(mainView is GridView view)) return;
            foreach (GridColumn column in view.Columns)
                if (column.Visible)
                    table.Columns.Add(new DataGridViewTextBoxColumn { Name = column.Name, HeaderText = column.Caption ?? column.FieldName, DataPropertyName = column.FieldName });
        }
    }
}

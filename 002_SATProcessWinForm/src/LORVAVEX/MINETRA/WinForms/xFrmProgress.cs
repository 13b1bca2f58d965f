using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace LORVAVEX.MINETRA.WinForms
{
    /// <summary>
    /// Ventana de avance de un proceso: muestra su tabla de pasos y se redibuja cada vez que la tabla recibe un
    /// renglón, también cuando el proceso corre en el mismo hilo que la creó.
    /// </summary>
    public class xFrmProgress : Form
    {
        private readonly DataGridView ProgressGrid;
        private readonly DataTable ProgressTable;

        public xFrmProgress(DataTable progressTable)
        {
            ProgressTable = progressTable;
            Size = new Size(560, 300);
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ProgressGrid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                DataSource = progressTable
            };
            Controls.Add(ProgressGrid);
            ProgressTable.RowChanged += ProgressTable_RowChanged;
        }

        private void ProgressTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            if (IsDisposed || !IsHandleCreated)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new Action(Refresh));
                return;
            }
            Refresh();
            Application.DoEvents();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ProgressTable.RowChanged -= ProgressTable_RowChanged;
            base.Dispose(disposing);
        }
    }
}

/*
 * Shows, in a dialog, the rows of a missing-vouchers table handed in by the caller, together with
 * a status message. The caller sets dtComprobantes, Complete and Mensaje before showing the form.
 * Load reads them once, builds the grid columns from the table's schema, binds the table and puts
 * the row count in the title.
 */
namespace SATProcessWinForm.Forms.CuadresGlobales
{
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Grid;
    using System;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Comprobantes faltantes de un mes de una empresa (los metadatos sin su CFDI) con el mensaje del cuadre; lo abre
    /// xANR200010 desde "Ver Faltantes".
    /// </summary>
    public class xANP200010 : Form
    {
        /// <summary>Metadatos sin CFDI que se muestran.</summary>
        public DataTable dtComprobantes { get; set; }
        /// <summary>true cuando el mes está completo; el mensaje se pinta YellowGreen, si no Salmon, como en el reporte.</summary>
        public bool Complete { get; set; }
        /// <summary>
        /// Text of the colored band at the top; it is copied to the label only on Load.
        /// </summary>
        public string Mensaje { get; set; }

        private GridControl ComprobantesGridControl;
        private GridView ComprobantesGridView;
        private LabelControl MensajeLabelControl;
        private SimpleButton CerrarSimpleButton;

        public xANP200010()
        {
            this.InitializeComponent();
        }

        private void xANP200010_Load(object sender, EventArgs e)
        {
            try
            {
                this.MensajeLabelControl.Text = this.Mensaje;
                this.MensajeLabelControl.BackColor = this.Complete ? Color.YellowGreen : Color.Salmon;
                // Una columna por cada columna de la tabla recibida.
                this.ComprobantesGridView.Columns.Clear();
                // Columns follow the table's schema, so any table shape works. A null table throws
                // here, and the catch below shows the message over an empty grid.
                foreach (DataColumn column in this.dtComprobantes.Columns)
                {
                    this.ComprobantesGridView.Columns.Add(new GridColumn { Name = column.ColumnName + "GridColumn", Caption = column.ColumnName, FieldName = column.ColumnName, VisibleIndex = column.Ordinal });
                }
                this.ComprobantesGridControl.DataSource = this.dtComprobantes;
                // For a table of 5 rows the title reads "Comprobantes faltantes (5)".
                this.Text = string.Format("Comprobantes faltantes ({0})", this.dtComprobantes.Rows.Count);
            }
            catch (Exception exception)
            {
                MessageBox.Show("xANP200010_Load: " + exception.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void CerrarSimpleButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The grid is added to Controls first, so WinForms docks it last and it fills only the
        /// space left by the top label and the bottom button.
        /// </summary>
        private void InitializeComponent()
        {
            this.ComprobantesGridControl = new GridControl();
            this.ComprobantesGridView = new GridView();
            this.MensajeLabelControl = new LabelControl();
            this.CerrarSimpleButton = new SimpleButton();
            this.SuspendLayout();
            // 
            // MensajeLabelControl
            // 
            this.MensajeLabelControl.AutoSize = false;
            this.MensajeLabelControl.Dock = DockStyle.Top;
            this.MensajeLabelControl.Name = "MensajeLabelControl";
            this.MensajeLabelControl.Padding = new Padding(8);
            this.MensajeLabelControl.Size = new Size(800, 48);
            // 
            // ComprobantesGridControl
            // 
            this.ComprobantesGridControl.Dock = DockStyle.Fill;
            this.ComprobantesGridControl.MainView = this.ComprobantesGridView;
            this.ComprobantesGridControl.Name = "ComprobantesGridControl";
            this.ComprobantesGridControl.ViewCollection.Add(this.ComprobantesGridView);
            this.ComprobantesGridView.Name = "ComprobantesGridView";
            // 
            // CerrarSimpleButton
            // 
            this.CerrarSimpleButton.Dock = DockStyle.Bottom;
            this.CerrarSimpleButton.Name = "CerrarSimpleButton";
            this.CerrarSimpleButton.Size = new Size(800, 28);
            this.CerrarSimpleButton.Text = "Cerrar";
            this.CerrarSimpleButton.Click += new EventHandler(this.CerrarSimpleButton_Click);
            // 
            // xANP200010
            // 
            this.ClientSize = new Size(800, 400);
            this.Controls.Add(this.ComprobantesGridControl);
            this.Controls.Add(this.MensajeLabelControl);
            this.Controls.Add(this.CerrarSimpleButton);
            this.Name = "xANP200010";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Comprobantes faltantes";
            this.Load += new EventHandler(this.xANP200010_Load);
            this.ResumeLayout(false);
        }
    }
}

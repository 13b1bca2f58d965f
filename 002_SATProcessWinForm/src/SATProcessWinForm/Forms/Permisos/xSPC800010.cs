/*
 * Lets the user pick, from the projects listed for the program's folder, those not already
 * assigned, and hands the picks back to the caller. The caller sets ProjectsGrid before showing
 * the dialog. Load reads the project list, drops every Id found in ProjectsGrid and binds the rest
 * as CLS_ProjectInfo rows. Aceptar, Enter or a double-click on a row all go through Accept, which
 * copies the selected rows to SelectedProjects and closes with OK. Cancelar or Escape closes with
 * Cancel and leaves SelectedProjects as the empty list it starts with.
 */
using LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects;
using SATProcessCore.DataLayer.Permissions;
using SATProcessCore.EntityObjects.Permissions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SATProcessWinForm.Forms.Permisos
{
    /// <summary>
    /// Selección de proyectos: lista los proyectos de Projects.sys (carpeta del programa) que aún no están en
    /// ProjectsGrid; Aceptar (o doble clic en uno) deja los renglones marcados en SelectedProjects.
    /// </summary>
    public class xSPC800010 : Form
    {
        #region Controles
        private readonly DataGridView ProjectsDataGridView;
        private readonly Button AceptarButton;
        private readonly Button CancelarButton;
        #endregion

        #region Properties
        /// <summary>
        /// Proyectos que ya tiene el usuario; no se vuelven a ofrecer.
        /// </summary>
        public List<Project> ProjectsGrid { get; set; }

        /// <summary>
        /// Proyectos elegidos; vacía si se cancela.
        /// </summary>
        public List<CLS_ProjectInfo> SelectedProjects { get; private set; } = new List<CLS_ProjectInfo>();
        #endregion

        public xSPC800010()
        {
            Name = "xSPC800010";
            Text = "Selección de proyectos";
            Size = new Size(520, 360);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;

            ProjectsDataGridView = new DataGridView
            {
                Name = "ProjectsDataGridView",
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = true,
                RowHeadersVisible = false,
                AutoGenerateColumns = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            // AutoGenerateColumns is off, so only these three columns show. DataPropertyName ties
            // each column to a CLS_ProjectInfo property, and the fill weights keep Id and Clave
            // narrower than Proyecto, which keeps the default weight of 100.
            ProjectsDataGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = "Id", HeaderText = "Id", DataPropertyName = "Id", FillWeight = 20 });
            ProjectsDataGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = "ConfigurationName", HeaderText = "Proyecto", DataPropertyName = "ConfigurationName" });
            ProjectsDataGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = "ProjectKey", HeaderText = "Clave", DataPropertyName = "ProjectKey", FillWeight = 40 });
            // RowIndex is -1 for the header row, so double-clicking a header does not accept.
            ProjectsDataGridView.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Accept(); };

            AceptarButton = new Button { Name = "AceptarButton", Text = "Aceptar", Width = 90 };
            CancelarButton = new Button { Name = "CancelarButton", Text = "Cancelar", Width = 90, DialogResult = DialogResult.Cancel };
            AceptarButton.Click += (s, e) => Accept();
            // RightToLeft puts the first control added, Cancelar, at the right edge, with Aceptar
            // to its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            buttons.Controls.AddRange(new Control[] { CancelarButton, AceptarButton });

            // The grid is added before the button panel, so it is docked last and fills the space
            // above the panel.
            Controls.Add(ProjectsDataGridView);
            Controls.Add(buttons);
            AcceptButton = AceptarButton;
            CancelButton = CancelarButton;
            Load += xSPC800010_Load;
        }

        private void xSPC800010_Load(object sender, EventArgs e)
        {
            try
            {
                // A null ProjectsGrid means every project is offered. The query stays lazy, so
                // each Contains below walks ProjectsGrid again.
                var current = (ProjectsGrid ?? new List<Project>()).Select(x => x.Id);
                ProjectsDataGridView.DataSource = CLS_ProjectsSys_DAL.GetProjects(AppDomain.CurrentDomain.BaseDirectory)
                    .Where(x => !current.Contains(x.Id))
                    .Select(x => new CLS_ProjectInfo { Id = x.Id, ConfigurationName = x.Name, ProjectKey = x.Key })
                    .ToList();
            }
            catch (Exception ex)
            {
                // On failure the grid stays unbound and the dialog still opens empty.
                MessageBox.Show("xSPC800010_Load: " + ex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void Accept()
        {
            // Rows are ordered by grid position, not by click order: selecting the third row and
            // then the first yields [first, third]. With nothing selected the list is empty, but
            // the result is still OK.
            SelectedProjects = ProjectsDataGridView.SelectedRows.Cast<DataGridViewRow>()
                .OrderBy(x => x.Index)
                .Select(x => (CLS_ProjectInfo)x.DataBoundItem)
                .ToList();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}

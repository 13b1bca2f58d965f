/*
 * Shows a pivot grid of percentages, with months across and companies down, for a chosen year and
 * for either one company or all of them. From that grid the user can export to Excel, or open the
 * rows that GetDataTableComprobantesFaltantesMultiempresa returns for the focused cell. Both
 * lookups run on threads handed to Callback.RunMethod and report progress as StepCustom messages
 * (STARTED, SETDATASOURCE, SETFORM, FINISHED, ERROR). EventCallBackGral, subscribed to the
 * callback's GralCallBack event, turns those messages into splash, grid and dialog updates. The
 * search stores its table in dtResult, and SETDATASOURCE puts that same table into
 * dtEmpresasPorcentaje and the grid, so a search has to finish before Ver Faltantes can find any
 * rows.
 */
namespace SATProcessWinForm.Forms.CuadresGlobales
{
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraPivotGrid;
    using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
    using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
    using LORVAVEX.MINETRA.WinForms;
    using LORVAVEX.PROCNASA.BackgroundTask;
    using LORVAVEX.PROCNASA.Controls;
    using static LORVAVEX.PROCNASA.GLOBAL;
    using SATProcessCore.BusinessLayer;
    using SATProcessCore.BusinessLayer.Permissions;
    using System;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;

    public class xANR200010 : eBookGeneralRibbonForm
    {
        /// <summary>
        /// Created in the Load handler; both background workers query data through it.
        /// </summary>
        private CLS_CuadresGlobales_BAL CuadresGlobalesBAL;
        /// <summary>
        /// Holds the latest search result and is replaced on every search. It starts as an empty
        /// table, so the row-count checks in CustomAppearance and VerFaltantes run without a null
        /// test before the first search.
        /// </summary>
        private DataTable dtResult = new DataTable();
        /// <summary>
        /// Set only by the SETDATASOURCE step, so it stays null until a search has finished;
        /// VerFaltantes selects from it.
        /// </summary>
        private DataTable dtEmpresasPorcentaje;
        /// <summary>
        /// Runs the worker threads and carries their step messages back to EventCallBackGral. It is
        /// created in Load after LoadProjects, so it stays null if LoadProjects throws.
        /// </summary>
        private CLS_BackgroundCallBack Callback;
        /// <summary>
        /// Marquee splash that STARTED and SHOWSPLASH show and that FINISHED and ERROR hide.
        /// </summary>
        private CTRL_LoadingSplash LoadingSplash;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPage1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup1;
        private DevExpress.XtraDataLayout.DataLayoutControl dataLayoutControl1;
        private DevExpress.XtraPivotGrid.PivotGridControl PorcentajeDescargasPivotGridControl;
        private DevExpress.XtraPivotGrid.PivotGridField MesPivotGridField;
        private DevExpress.XtraPivotGrid.PivotGridField ProjectPivotGridField;
        private DevExpress.XtraPivotGrid.PivotGridField PorcentajePivotGridField;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.SimpleButton SearchSimpleButton;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraBars.BarButtonItem ExportarExcelBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem VerFaltantesBarButtonItem;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup2;
        private DevExpress.XtraEditors.LookUpEdit ProjectsLookUpEdit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraEditors.SpinEdit AnioSpinEdit;

        public xANR200010()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The bEnableEvents flag is cleared for the whole setup and restored in finally, even when
        /// a step throws. Any exception is shown as a message box, and the steps after the failing
        /// one are skipped.
        /// </summary>
        private void xANR200010_Load(object sender, EventArgs e)
        {
            if (base.bEnableEvents)
            {
                base.bEnableEvents = false;
                try
                {
                    this.FormNameBarStaticItem.Caption = base.Name;
                    // The steps run in this order, so a failure in LoadProjects leaves Callback
                    // and LoadingSplash unset; later clicks then fail with exceptions that their
                    // own handlers catch and report.
                    this.CuadresGlobalesBAL = new CLS_CuadresGlobales_BAL("");
                    this.LoadProjects();
                    // Replaces the zero EditValue set in InitializeComponent, so the first search
                    // uses the current year.
                    this.AnioSpinEdit.Value = DateTime.Today.Year;
                    this.Callback = new CLS_BackgroundCallBack();
                    this.Callback.GralCallBack += new EventHandler<CLS_BackgroundResponse>(this.EventCallBackGral);
                    this.LoadingSplash = new CTRL_LoadingSplash(this, CTRL_LoadingSplash.eLoadingType.Marquee, DevExpress.Utils.HorzAlignment.Default);
                    // With numeric "p2" formatting, a stored value of 0.875 shows as 87.50
                    // percent. The data is therefore expected as a fraction of 1, which is also
                    // the scale CustomAppearance colors by.
                    this.PorcentajePivotGridField.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                    this.PorcentajePivotGridField.CellFormat.FormatString = "p2";
                }
                catch (Exception exception)
                {
                    MessageBox.Show("xANR200010_Load: " + exception.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                finally
                {
                    base.bEnableEvents = true;
                }
            }
        }

        /// <summary>
        /// Reads the inputs on the UI thread and passes them to the worker only as captured ints. A
        /// null EditValue throws here and is reported by the catch below.
        /// </summary>
        private void SearchSimpleButton_Click(object sender, EventArgs e)
        {
            try
            {
                int anio = Convert.ToInt32(this.AnioSpinEdit.Value);
                int ProjectID = Convert.ToInt32(this.ProjectsLookUpEdit.EditValue.ToString());
                // Zero is the PROJECTID of the "Todas Las Empresas" row that LoadProjects puts
                // first, so it asks for all companies; any other ID limits the search to that
                // project.
                if (ProjectID == 0)
                {
                    this.Callback.RunMethod(new Thread(() => SearchProjectsDownloadsProgress(anio)));
                }
                else
                {
                    this.Callback.RunMethod(new Thread(() => SearchProjectsDownloadsProgress(anio, ProjectID)));
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("SearchSimpleButton: " + exception.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Runs for each pivot cell as it is drawn. It sets black text on every cell and picks the
        /// back color from the cell's percentage. A NullReferenceException is swallowed silently,
        /// and any other exception shows a message box.
        /// </summary>
        private void PorcentajeDescargasPivotGridControl_CustomAppearance(object sender, PivotCustomAppearanceEventArgs e)
        {
            try
            {
                e.Appearance.ForeColor = Color.Black;
                object monthValue = e.GetFieldValue(this.MesPivotGridField);
                object projectValue = e.GetFieldValue(this.ProjectPivotGridField);
                object percentageValue = e.GetFieldValue(this.PorcentajePivotGridField);
                // When a field value is missing, the percentage falls back to 0.0 and the strings
                // to empty, so a cell with no value is colored as 0 percent.
                double percentage = (percentageValue != null) ? Convert.ToDouble(percentageValue) : 0.0;
                string month = (monthValue != null) ? monthValue.ToString() : "";
                string projectName = (projectValue != null) ? projectValue.ToString() : "";
                if ((this.dtResult != null) && (this.dtResult.Rows.Count > 0))
                {
                    // DataTable.Select takes a filter expression in which string literals sit
                    // between single quotes. Doubling an embedded quote keeps a name such as
                    // Rock'n Roll valid: it becomes 'Rock''n Roll'.
                    DataRow[] resultRows = this.dtResult.Select(string.Format("PORCENTAJE = {0} AND MES = '{1}' AND PROYECTO = '{2}'", percentage, month.Replace("'", "''"), projectName.Replace("'", "''")));
                    if (((resultRows != null) && (resultRows.Length > 0)) && Convert.ToBoolean(resultRows[0]["METADATOSCOMPLETOS"]))
                    {
                    }
                }
                // From 0 up to, but not including, 1 the cell is Salmon, and exactly 1.0 is
                // YellowGreen. A value above 1 or below 0 keeps the default back color, for
                // example 1.2 or -0.1.
                if ((percentage >= 0.0) && (percentage < 1.0))
                {
                    e.Appearance.BackColor = Color.Salmon;
                }
                else if (percentage == 1.0)
                {
                    e.Appearance.BackColor = Color.YellowGreen;
                }
            }
            catch (NullReferenceException)
            {
            }
            catch (Exception exception)
            {
                MessageBox.Show("PorcentajeDescargasPivotGridControl_CustomAppearance: " + exception.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// The pivot grid picks its export format from the extension of the chosen file name. An
        /// extension other than exactly ".xlsx" or ".xls" writes nothing, and canceling the dialog
        /// does nothing.
        /// </summary>
        private void ExportarExcelBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                SaveFileDialog dialog = new SaveFileDialog
                {
                    Filter = "Excel (2010) (.xlsx)|*.xlsx|Excel (2010) (.xls)|*.xls",
                    Title = "Exportar tabla a Excel"
                };
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    string fileName = dialog.FileName;
                    string extension = System.IO.Path.GetExtension(fileName);
                    if (extension == ".xlsx")
                    {
                        this.PorcentajeDescargasPivotGridControl.ExportToXlsx(fileName);
                    }
                    else if (extension == ".xls")
                    {
                        this.PorcentajeDescargasPivotGridControl.ExportToXls(fileName);
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("ExportarExcelBarButtonItem: " + exception.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// MES is in the column area and PROYECTO in the row area, so the focused cell's X picks
        /// the month and its Y picks the project. Both are read here on the UI thread, and the
        /// worker receives them as plain strings. Convert.ToString turns a null field value into an
        /// empty string.
        /// </summary>
        private void VerFaltantesBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                Point focusedCell = this.PorcentajeDescargasPivotGridControl.Cells.FocusedCell;
                object selectedMonth = this.PorcentajeDescargasPivotGridControl.GetFieldValue(this.MesPivotGridField, focusedCell.X);
                object selectedProject = this.PorcentajeDescargasPivotGridControl.GetFieldValue(this.ProjectPivotGridField, focusedCell.Y);
                this.Callback.RunMethod(new Thread(() => this.VerFaltantes(Convert.ToString(selectedMonth), Convert.ToString(selectedProject))));
            }
            catch (Exception exception)
            {
                MessageBox.Show("VerFaltantesBarButtonItem: " + exception.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Fills the company selector with the projects that GetTableProjects returns for the
        /// current user's initials, then puts a synthetic "all companies" row on top. Errors are
        /// rethrown with a prefix, and the Load handler reports them.
        /// </summary>
        private void LoadProjects()
        {
            try
            {
                DataTable tableProjects = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance().GetTableProjects(gUsuario.Iniciales, "");
                // The new row is built against the returned table's schema, so that table must
                // have the PROJECTNAME, PROJECTID and ConnectionString columns; a missing column
                // throws.
                DataRow row = tableProjects.NewRow();
                row["PROJECTNAME"] = "Todas Las Empresas";
                row["PROJECTID"] = 0;
                row["ConnectionString"] = "Todas Las Empresas";
                tableProjects.Rows.InsertAt(row, 0);
                this.ProjectsLookUpEdit.Properties.DataSource = tableProjects;
                this.ProjectsLookUpEdit.Properties.DisplayMember = "PROJECTNAME";
                this.ProjectsLookUpEdit.Properties.ValueMember = "PROJECTID";
                // Selecting index 0 makes the inserted all-companies row, with ID 0, the default
                // choice.
                this.ProjectsLookUpEdit.ItemIndex = 0;
            }
            catch (Exception exception)
            {
                throw new Exception("LoadProjects: " + exception.Message);
            }
        }

        private void SetProjectDefault()
        {
            try
            {
                this.ProjectsLookUpEdit.Enabled = false;
                CLS_CompaniaInfo companiaInfo = new CLS_CompaniaBAL().GetCompaniaInfo();
                string companyName = !string.IsNullOrWhiteSpace(companiaInfo.RazonSocial) ? companiaInfo.RazonSocial : companiaInfo.NombreComercial;
                DataTable table = new DataTable() {
                    Columns = { 
                        new DataColumn { ColumnName = "PROJECTID" },
                        new DataColumn { ColumnName = "PROJECTNAME" }
                    }
                };
                DataRow row = table.NewRow();
                row["PROJECTID"] = CONFIG.ProjectCode;
                row["PROJECTNAME"] = companyName;
                table.Rows.Add(row);
                row = table.NewRow();
                row["PROJECTID"] = "0";
                row["PROJECTNAME"] = "Todas Las Empresas";
                table.Rows.InsertAt(row, 0);
                this.ProjectsLookUpEdit.Properties.DataSource = table;
                this.ProjectsLookUpEdit.Properties.DisplayMember = "PROJECTNAME";
                this.ProjectsLookUpEdit.ItemIndex = 0;
            }
            catch (Exception exception)
            {
                throw new Exception("SetProjectDefault: " + exception.Message);
            }
        }

        private DataTable EmptyTable()
        {
            try
            {
                DataTable table = new DataTable();
                table.Columns.Add("ANIO", typeof(int));
                table.Columns.Add("NUMEROMES", typeof(float));
                table.Columns.Add("MES", typeof(string));
                table.Columns.Add("PORCENTAJE", typeof(float));
                table.Columns.Add("PROYECTO", typeof(string));
                object[] values = new object[] { DateTime.Now.Year, 1, "01. Enero", 0, "" };
                table.Rows.Add(values);
                values = new object[] { DateTime.Now.Year, 2, "02. Febrero", 0, "" };
                table.Rows.Add(values);
                values = new object[] { DateTime.Now.Year, 3, "03. Marzo", 0, "" };
                table.Rows.Add(values);
                values = new object[] { DateTime.Now.Year, 4, "04. Abril", 0, "" };
                table.Rows.Add(values);
                values = new object[] { DateTime.Now.Year, 5, "05. Mayo", 0, "" };
                table.Rows.Add(values);
                values = new object[] { DateTime.Now.Year, 6, "06. Junio", 0, "" };
                table.Rows.Add(values);
                values = new object[] { DateTime.Now.Year, 7, "07. Julio", 0, "" };
                table.Rows.Add(values);
                values = new object[] { DateTime.Now.Year, 8, "08. Agosto", 0, "" };
                table.Rows.Add(values);
                values = new object[] { DateTime.Now.Year, 9, "09. Septiembre", 0, "" };
                table.Rows.Add(values);
                values = new object[] { DateTime.Now.Year, 10, "10. Octubre", 0, "" };
                table.Rows.Add(values);
                values = new object[] { DateTime.Now.Year, 11, "11. Noviembre", 0, "" };
                table.Rows.Add(values);
                values = new object[] { DateTime.Now.Year, 12, "12. Diciembre", 0, "" };
                table.Rows.Add(values);
                return table;
            }
            catch (Exception exception)
            {
                throw new Exception("EmptyTable: " + exception.Message);
            }
        }

        /// <summary>
        /// Worker-thread body for a search. It signals STARTED, loads the table, and then sends
        /// SETDATASOURCE and FINISHED so that EventCallBackGral can bind the grid and close the
        /// splash. Callback is also passed to GetPorcentajesMultiempresa.
        /// </summary>
        private void SearchProjectsDownloadsProgress(int anio, int ProjectID = 0)
        {
            try
            {
                this.Callback.FireEvent(new CLS_BackgroundResponseInfo {
                    StepCustom = "STARTED",
                    MssgGral = "Espere un momento...",
                    MssgDet = "Obteniendo datos"
                });
                if (ProjectID == 0)
                {
                    this.dtResult = this.CuadresGlobalesBAL.GetPorcentajesMultiempresa(anio, this.Callback, 0);
                }
                else
                {
                    this.dtResult = this.CuadresGlobalesBAL.GetPorcentajesMultiempresa(anio, this.Callback, ProjectID);
                }
                // A null or zero-row result takes the second branch, which shows a "no results"
                // message box.
                if ((this.dtResult != null) && (this.dtResult.Rows.Count > 0))
                {
                    this.Callback.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SETDATASOURCE", TableValue = this.dtResult });
                }
                else
                {
                    // The grid is emptied too, so it no longer shows an earlier search.
                    this.Callback.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SETDATASOURCE", TableValue = this.dtResult });
                    this.Callback.FireEvent(new CLS_BackgroundResponseInfo {
                        StepCustom = "FINISHED",
                        MssgGral = "No se encontraron resultados"
                    });
                }
                // This plain FINISHED is sent on every path that reaches this point, so the splash
                // hides and bEnableEvents is set to true even after a successful search.
                this.Callback.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "FINISHED" });
            }
            catch (Exception exception)
            {
                // Any exception here becomes an ERROR step, and that step hides the splash and
                // re-enables events just as FINISHED does.
                this.Callback.FireEvent(new CLS_BackgroundResponseInfo {
                    StepCustom = "ERROR",
                    MssgError = "SearchProjectsDownloadsProgress: " + exception.Message
                });
            }
        }

        /// <summary>
        /// Worker-thread body for Ver Faltantes. It finds the focused month and project in the
        /// search result, reads the METADATOSCOMPLETOS flag, and fetches the detail rows for that
        /// year, month number and project. It ends with SETFORM, which opens a dialog, or FINISHED
        /// with a summary message. Before any search, dtEmpresasPorcentaje is null, so the Select
        /// below throws and the catch sends ERROR.
        /// </summary>
        private void VerFaltantes(string selectedMonth, string selectedProject)
        {
            try
            {
                this.Callback.FireEvent(new CLS_BackgroundResponseInfo {
                    StepCustom = "STARTED",
                    MssgGral = "Espere un momento...",
                    MssgDet = "Obteniendo datos"
                });
                // Quotes are doubled for the same Select-literal reason as in CustomAppearance.
                string filterMonth = selectedMonth.Replace("'", "''");
                string filterProject = selectedProject.Replace("'", "''");
                DataRow[] percentageRows = this.dtEmpresasPorcentaje.Select("MES = '" + filterMonth + "' AND PROYECTO = '" + filterProject + "'");
                // After a search, this table and dtEmpresasPorcentaje refer to the same table sent
                // with SETDATASOURCE, so both selects normally find the same rows.
                DataRow[] resultRows = this.dtResult.Select("MES = '" + filterMonth + "' AND PROYECTO = '" + filterProject + "'");
                // With no matching row, the metadata counts as incomplete.
                bool complete = false;
                if ((resultRows != null) && (resultRows.Length > 0))
                {
                    complete = Convert.ToBoolean(resultRows[0]["METADATOSCOMPLETOS"]);
                }
                // When no row matches the focused cell, nothing is fetched and only the final
                // FINISHED below is sent, with no message.
                if ((percentageRows != null) && (percentageRows.Count<DataRow>() > 0))
                {
                    // ANIO, NUMEROMES and PROYECTO come from the first matching row. With "03.
                    // Marzo", for example, the month number is taken from that row's NUMEROMES
                    // column, not parsed from the label.
                    DataTable dataTableComprobantesFaltantesMultiempresa = this.CuadresGlobalesBAL.GetDataTableComprobantesFaltantesMultiempresa(Convert.ToInt32(percentageRows[0]["ANIO"]), Convert.ToInt32(percentageRows[0]["NUMEROMES"]), Convert.ToString(percentageRows[0]["PROYECTO"]));
                    // Splitting the label on spaces turns "01. Enero" into "01." and "Enero".
                    // monthParts[1] is the month name used in the messages. A label without a space
                    // makes this index throw, which ends up in the ERROR step.
                    string[] monthParts = selectedMonth.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // The metadata flag and whether any detail rows came back give four outcomes.
                    // Only the two cases with rows open the dialog, and BoolValue carries the flag
                    // to it. For "03. Marzo" with complete metadata and no rows, the message reads
                    // "Metadatos completos del mes de Marzo" and then "Comprobantes completos del
                    // mes de Marzo".
                    if (!complete)
                    {
                        if (dataTableComprobantesFaltantesMultiempresa.Rows.Count > 0)
                        {
                            this.Callback.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SETFORM", TableValue = dataTableComprobantesFaltantesMultiempresa, BoolValue = false, MssgGral = "Metadatos incompletos del mes de " + monthParts[1] + ".\n Comprobantes incompletos del mes de " + monthParts[1] + " " });
                        }
                        else
                        {
                            this.Callback.FireEvent(new CLS_BackgroundResponseInfo {
                                StepCustom = "FINISHED",
                                MssgGral = "Metadatos incompletos del mes de " + monthParts[1] + ".\n Comprobantes completos del mes de " + monthParts[1]
                            });
                        }
                    }
                    else if (dataTableComprobantesFaltantesMultiempresa.Rows.Count > 0)
                    {
                        this.Callback.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SETFORM", TableValue = dataTableComprobantesFaltantesMultiempresa, BoolValue = true, MssgGral = "Metadatos completos del mes de " + monthParts[1] + ".\n Comprobantes incompletos del mes de " + monthParts[1] });
                    }
                    else
                    {
                        this.Callback.FireEvent(new CLS_BackgroundResponseInfo {
                            StepCustom = "FINISHED",
                            MssgGral = "Metadatos completos del mes de " + monthParts[1] + ".\n Comprobantes completos del mes de " + monthParts[1]
                        });
                    }
                }
                // Sent on every path that reaches this point, after any SETFORM or summary
                // FINISHED, so the splash is always closed and bEnableEvents is restored.
                this.Callback.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "FINISHED" });
            }
            catch (Exception exception)
            {
                this.Callback.FireEvent(new CLS_BackgroundResponseInfo {
                    StepCustom = "ERROR",
                    MssgError = "SearchProjectsDownloadsProgress: " + exception.Message
                });
            }
        }

        /// <summary>
        /// Handles every step message, switching on StepCustom. A null Response, or a StepCustom
        /// value not listed here, is ignored.
        /// </summary>
        private void EventCallBackGral(object sender, CLS_BackgroundResponse e)
        {
            try
            {
                if (e.Response != null)
                {
                    switch (e.Response.StepCustom)
                    {
                        // Restores the event flag and hides the splash before showing the error,
                        // so the form is usable again after a failed run.
                        case "ERROR":
                            base.bEnableEvents = true;
                            if (this.LoadingSplash.Visible)
                            {
                                this.LoadingSplash.Hide();
                            }
                            if (!string.IsNullOrWhiteSpace(e.Response.MssgError))
                            {
                                MessageBox.Show(e.Response.MssgError, "Información", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                            return;

                        // Starts a run: clears bEnableEvents, updates whichever splash texts are
                        // non-blank and shows the splash. Blank texts keep the splash's previous
                        // caption or description.
                        case "STARTED":
                            if (base.bEnableEvents)
                            {
                                base.bEnableEvents = false;
                            }
                            if (!string.IsNullOrWhiteSpace(e.Response.MssgGral))
                            {
                                this.LoadingSplash.SetCaption(e.Response.MssgGral);
                            }
                            if (!string.IsNullOrWhiteSpace(e.Response.MssgDet))
                            {
                                this.LoadingSplash.SetDescription(e.Response.MssgDet);
                            }
                            this.LoadingSplash.Show();
                            return;

                        // Same as STARTED but leaves bEnableEvents unchanged, so it updates the
                        // splash without starting a run.
                        case "SHOWSPLASH":
                            if (!string.IsNullOrWhiteSpace(e.Response.MssgGral))
                            {
                                this.LoadingSplash.SetCaption(e.Response.MssgGral);
                            }
                            if (!string.IsNullOrWhiteSpace(e.Response.MssgDet))
                            {
                                this.LoadingSplash.SetDescription(e.Response.MssgDet);
                            }
                            this.LoadingSplash.Show();
                            return;

                        // The same table is kept in dtEmpresasPorcentaje for VerFaltantes and
                        // bound to the grid. A null or empty table clears the grid.
                        case "SETDATASOURCE":
                            this.dtEmpresasPorcentaje = e.Response.TableValue;
                            this.PorcentajeDescargasPivotGridControl.DataSource = this.dtEmpresasPorcentaje;
                            return;

                        case "SETFORM":
                        {
                            // The table, flag and message from the SETFORM step are passed to the
                            // dialog. ShowDialog blocks this handler until the user closes the
                            // dialog, and the using block then disposes it.
                            xANP200010 xanp = new xANP200010 {
                                dtComprobantes = e.Response.TableValue,
                                Complete = e.Response.BoolValue,
                                Mensaje = e.Response.MssgGral
                            };
                            using (xanp)
                            {
                                xanp.ShowDialog();
                            }
                            return;
                        }
                        // Ends a run. A message box appears only when MssgGral has text, so the
                        // plain FINISHED sent at the end of each worker only hides the splash and
                        // restores the flag.
                        case "FINISHED":
                            base.bEnableEvents = true;
                            if (this.LoadingSplash.Visible)
                            {
                                this.LoadingSplash.Hide();
                            }
                            if (!string.IsNullOrWhiteSpace(e.Response.MssgGral))
                            {
                                MessageBox.Show(e.Response.MssgGral, "Información", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                            return;
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions raised while handling a step are shown as an information box and are
                // not passed on to the worker.
                MessageBox.Show(exception.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Disposes the designer components container, when there is one, before the base form
        /// tears itself down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the ribbon, the layout and the pivot grid. It places MES in the column area,
        /// PROYECTO in the row area and PORCENTAJE in the data area, and it hides all headers and
        /// totals, so each cell shows one month-and-company percentage. The cell format and the
        /// current year are applied later, in the Load handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(xANR200010));
            this.ribbonPage1 = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ExportarExcelBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.ribbonPageGroup2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.VerFaltantesBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.dataLayoutControl1 = new DevExpress.XtraDataLayout.DataLayoutControl();
            this.ProjectsLookUpEdit = new DevExpress.XtraEditors.LookUpEdit();
            this.SearchSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.PorcentajeDescargasPivotGridControl = new DevExpress.XtraPivotGrid.PivotGridControl();
            this.MesPivotGridField = new DevExpress.XtraPivotGrid.PivotGridField();
            this.ProjectPivotGridField = new DevExpress.XtraPivotGrid.PivotGridField();
            this.PorcentajePivotGridField = new DevExpress.XtraPivotGrid.PivotGridField();
            this.AnioSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(this.RibbonControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ClientPanel)).BeginInit();
            this.ClientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GeneralSmallImageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RepositoryItemProgressBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataLayoutControl1)).BeginInit();
            this.dataLayoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ProjectsLookUpEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PorcentajeDescargasPivotGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AnioSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            this.SuspendLayout();
            // 
            // RibbonControl
            // 
            this.RibbonControl.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("RibbonControl.ApplicationButtonImageOptions.Image")));
            this.RibbonControl.ExpandCollapseItem.Id = 0;
            this.RibbonControl.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ExportarExcelBarButtonItem,
            this.VerFaltantesBarButtonItem});
            this.RibbonControl.MaxItemId = 15;
            this.RibbonControl.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.ribbonPage1});
            this.RibbonControl.SearchEditItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.RibbonControl.SearchEditItem.EditWidth = 150;
            this.RibbonControl.SearchEditItem.Id = -5000;
            this.RibbonControl.SearchEditItem.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.RibbonControl.Size = new System.Drawing.Size(800, 130);
            this.RibbonControl.Toolbar.ShowCustomizeItem = false;
            // 
            // ClientPanel
            // 
            this.ClientPanel.Controls.Add(this.dataLayoutControl1);
            this.ClientPanel.Location = new System.Drawing.Point(0, 130);
            this.ClientPanel.Size = new System.Drawing.Size(800, 289);
            // 
            // GeneralSmallImageCollection
            // 
            this.GeneralSmallImageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("GeneralSmallImageCollection.ImageStream")));
            this.GeneralSmallImageCollection.Images.SetKeyName(0, "exit_24_hot.png");
            this.GeneralSmallImageCollection.Images.SetKeyName(1, "user_32.png");
            this.GeneralSmallImageCollection.Images.SetKeyName(2, "win_32_hot.png");
            this.GeneralSmallImageCollection.Images.SetKeyName(3, "Help.png");
            this.GeneralSmallImageCollection.Images.SetKeyName(4, "1412975925_Revert.png");
            // 
            // ribbonPage1
            // 
            this.ribbonPage1.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroup1,
            this.ribbonPageGroup2});
            this.ribbonPage1.Name = "ribbonPage1";
            this.ribbonPage1.Text = "Opciones";
            // 
            // ribbonPageGroup1
            // 
            this.ribbonPageGroup1.ItemLinks.Add(this.ExportarExcelBarButtonItem);
            this.ribbonPageGroup1.Name = "ribbonPageGroup1";
            this.ribbonPageGroup1.Text = "General";
            // 
            // ExportarExcelBarButtonItem
            // 
            this.ExportarExcelBarButtonItem.Caption = "Exportar a Excel";
            this.ExportarExcelBarButtonItem.Id = 11;
            this.ExportarExcelBarButtonItem.ImageOptions.Image = global::SATProcessWinForm.Properties.Resources._2;
            this.ExportarExcelBarButtonItem.ImageOptions.LargeImage = global::SATProcessWinForm.Properties.Resources._2;
            this.ExportarExcelBarButtonItem.Name = "ExportarExcelBarButtonItem";
            this.ExportarExcelBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ExportarExcelBarButtonItem_ItemClick);
            // 
            // ribbonPageGroup2
            // 
            this.ribbonPageGroup2.ItemLinks.Add(this.VerFaltantesBarButtonItem);
            this.ribbonPageGroup2.Name = "ribbonPageGroup2";
            this.ribbonPageGroup2.Text = "Procesos";
            // 
            // VerFaltantesBarButtonItem
            // 
            this.VerFaltantesBarButtonItem.Caption = "Ver Faltantes.";
            this.VerFaltantesBarButtonItem.Id = 14;
            this.VerFaltantesBarButtonItem.ImageOptions.Image = global::SATProcessWinForm.Properties.Resources.Order;
            this.VerFaltantesBarButtonItem.ImageOptions.LargeImage = global::SATProcessWinForm.Properties.Resources.Order;
            this.VerFaltantesBarButtonItem.Name = "VerFaltantesBarButtonItem";
            this.VerFaltantesBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.VerFaltantesBarButtonItem_ItemClick);
            // 
            // dataLayoutControl1
            // 
            this.dataLayoutControl1.Controls.Add(this.ProjectsLookUpEdit);
            this.dataLayoutControl1.Controls.Add(this.SearchSimpleButton);
            this.dataLayoutControl1.Controls.Add(this.PorcentajeDescargasPivotGridControl);
            this.dataLayoutControl1.Controls.Add(this.AnioSpinEdit);
            this.dataLayoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataLayoutControl1.Location = new System.Drawing.Point(0, 0);
            this.dataLayoutControl1.Name = "dataLayoutControl1";
            this.dataLayoutControl1.Root = this.Root;
            this.dataLayoutControl1.Size = new System.Drawing.Size(800, 289);
            this.dataLayoutControl1.TabIndex = 0;
            this.dataLayoutControl1.Text = "dataLayoutControl1";
            // 
            // ProjectsLookUpEdit
            // 
            this.ProjectsLookUpEdit.Location = new System.Drawing.Point(384, 12);
            this.ProjectsLookUpEdit.MenuManager = this.RibbonControl;
            this.ProjectsLookUpEdit.Name = "ProjectsLookUpEdit";
            this.ProjectsLookUpEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ProjectsLookUpEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("PROJECTID", "ID"),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("PROJECTNAME", "PROYECTO")});
            this.ProjectsLookUpEdit.Properties.DropDownRows = 10;
            this.ProjectsLookUpEdit.Size = new System.Drawing.Size(279, 20);
            this.ProjectsLookUpEdit.StyleController = this.dataLayoutControl1;
            this.ProjectsLookUpEdit.TabIndex = 8;
            // 
            // SearchSimpleButton
            // 
            this.SearchSimpleButton.Location = new System.Drawing.Point(707, 12);
            this.SearchSimpleButton.Name = "SearchSimpleButton";
            this.SearchSimpleButton.Size = new System.Drawing.Size(81, 22);
            this.SearchSimpleButton.StyleController = this.dataLayoutControl1;
            this.SearchSimpleButton.TabIndex = 7;
            this.SearchSimpleButton.Text = "Buscar";
            this.SearchSimpleButton.Click += new System.EventHandler(this.SearchSimpleButton_Click);
            // 
            // PorcentajeDescargasPivotGridControl
            // 
            this.PorcentajeDescargasPivotGridControl.Fields.AddRange(new DevExpress.XtraPivotGrid.PivotGridField[] {
            this.MesPivotGridField,
            this.ProjectPivotGridField,
            this.PorcentajePivotGridField});
            this.PorcentajeDescargasPivotGridControl.Location = new System.Drawing.Point(12, 38);
            this.PorcentajeDescargasPivotGridControl.MenuManager = this.RibbonControl;
            this.PorcentajeDescargasPivotGridControl.Name = "PorcentajeDescargasPivotGridControl";
            this.PorcentajeDescargasPivotGridControl.OptionsView.ShowColumnGrandTotalHeader = false;
            this.PorcentajeDescargasPivotGridControl.OptionsView.ShowColumnGrandTotals = false;
            this.PorcentajeDescargasPivotGridControl.OptionsView.ShowColumnHeaders = false;
            this.PorcentajeDescargasPivotGridControl.OptionsView.ShowColumnTotals = false;
            this.PorcentajeDescargasPivotGridControl.OptionsView.ShowDataHeaders = false;
            this.PorcentajeDescargasPivotGridControl.OptionsView.ShowRowGrandTotalHeader = false;
            this.PorcentajeDescargasPivotGridControl.OptionsView.ShowRowGrandTotals = false;
            this.PorcentajeDescargasPivotGridControl.OptionsView.ShowRowHeaders = false;
            this.PorcentajeDescargasPivotGridControl.OptionsView.ShowRowTotals = false;
            this.PorcentajeDescargasPivotGridControl.Size = new System.Drawing.Size(776, 239);
            this.PorcentajeDescargasPivotGridControl.TabIndex = 4;
            this.PorcentajeDescargasPivotGridControl.CustomAppearance += new DevExpress.XtraPivotGrid.PivotCustomAppearanceEventHandler(this.PorcentajeDescargasPivotGridControl_CustomAppearance);
            // 
            // MesPivotGridField
            // 
            this.MesPivotGridField.Area = DevExpress.XtraPivotGrid.PivotArea.ColumnArea;
            this.MesPivotGridField.AreaIndex = 0;
            this.MesPivotGridField.FieldName = "MES";
            this.MesPivotGridField.Name = "MesPivotGridField";
            // 
            // ProjectPivotGridField
            // 
            this.ProjectPivotGridField.Area = DevExpress.XtraPivotGrid.PivotArea.RowArea;
            this.ProjectPivotGridField.AreaIndex = 0;
            this.ProjectPivotGridField.FieldName = "PROYECTO";
            this.ProjectPivotGridField.Name = "ProjectPivotGridField";
            // 
            // PorcentajePivotGridField
            // 
            this.PorcentajePivotGridField.Area = DevExpress.XtraPivotGrid.PivotArea.DataArea;
            this.PorcentajePivotGridField.AreaIndex = 0;
            this.PorcentajePivotGridField.FieldName = "PORCENTAJE";
            this.PorcentajePivotGridField.Name = "PorcentajePivotGridField";
            // 
            // AnioSpinEdit
            // 
            this.AnioSpinEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.AnioSpinEdit.Location = new System.Drawing.Point(60, 12);
            this.AnioSpinEdit.MenuManager = this.RibbonControl;
            this.AnioSpinEdit.Name = "AnioSpinEdit";
            this.AnioSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.AnioSpinEdit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.AnioSpinEdit.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.AnioSpinEdit.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.None;
            this.AnioSpinEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.AnioSpinEdit.Size = new System.Drawing.Size(249, 20);
            this.AnioSpinEdit.StyleController = this.dataLayoutControl1;
            this.AnioSpinEdit.TabIndex = 5;
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2,
            this.layoutControlItem4,
            this.emptySpaceItem2,
            this.layoutControlItem3,
            this.emptySpaceItem3});
            this.Root.Name = "Root";
            this.Root.Size = new System.Drawing.Size(800, 289);
            this.Root.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.PorcentajeDescargasPivotGridControl;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 26);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(780, 243);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.AnioSpinEdit;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.MaxSize = new System.Drawing.Size(301, 26);
            this.layoutControlItem2.MinSize = new System.Drawing.Size(301, 26);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(301, 26);
            this.layoutControlItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem2.Text = "Año";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(45, 13);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.SearchSimpleButton;
            this.layoutControlItem4.Location = new System.Drawing.Point(695, 0);
            this.layoutControlItem4.MaxSize = new System.Drawing.Size(85, 26);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(85, 26);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(85, 26);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.Location = new System.Drawing.Point(301, 0);
            this.emptySpaceItem2.MaxSize = new System.Drawing.Size(23, 26);
            this.emptySpaceItem2.MinSize = new System.Drawing.Size(23, 26);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(23, 26);
            this.emptySpaceItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.ProjectsLookUpEdit;
            this.layoutControlItem3.Location = new System.Drawing.Point(324, 0);
            this.layoutControlItem3.MaxSize = new System.Drawing.Size(331, 26);
            this.layoutControlItem3.MinSize = new System.Drawing.Size(331, 26);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(331, 26);
            this.layoutControlItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem3.Text = "Empresa:";
            this.layoutControlItem3.TextSize = new System.Drawing.Size(45, 13);
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            this.emptySpaceItem3.Location = new System.Drawing.Point(655, 0);
            this.emptySpaceItem3.MaxSize = new System.Drawing.Size(40, 26);
            this.emptySpaceItem3.MinSize = new System.Drawing.Size(40, 26);
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            this.emptySpaceItem3.Size = new System.Drawing.Size(40, 26);
            this.emptySpaceItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // xANR200010
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.FechaCreacionFormulario = new System.DateTime(2022, 5, 26, 0, 0, 0, 0);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("xANR200010.IconOptions.Icon")));
            this.Name = "xANR200010";
            this.ProgramadorAutor = "Ing. Juan Pérez";
            this.Text = "Metadatos VS CFDI";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.xANR200010_Load);
            ((System.ComponentModel.ISupportInitialize)(this.RibbonControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ClientPanel)).EndInit();
            this.ClientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GeneralSmallImageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RepositoryItemProgressBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataLayoutControl1)).EndInit();
            this.dataLayoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ProjectsLookUpEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PorcentajeDescargasPivotGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AnioSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

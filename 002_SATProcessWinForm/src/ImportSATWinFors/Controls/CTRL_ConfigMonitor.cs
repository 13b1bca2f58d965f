/*
 * Edits the monitor service's configuration file through a DevExpress form. On Load it creates the
 * file in the application base directory if it is missing, reads it into SATWSMonitor and copies
 * each setting into an editor. Save checks the editors and copies their values back into that same
 * object. It also records the permissions source in the application settings, saves project
 * permissions when the source is not the corporate one, and rewrites the file. Windows user names
 * are fetched on worker threads through _CallBack, which reports back by string step codes handled
 * in _CallBack_GralCallBack. SATWSMonitor stays null until Load has run, so IsFirstInstall,
 * InstalationPath and Save depend on Load having completed first.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.MonitorSAT;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.Controls;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.DataLayer.Permissions;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessWinForm.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace ImportSATWinFors.Controls
{
    public partial class CTRL_ConfigMonitor : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// In-memory configuration shared by every method here. VerifyConfig fills it from disk,
        /// LoadConfig copies it into the editors, and Save writes the editors back into it before
        /// persisting it to the file.
        /// </summary>
        private MonitorSAT SATWSMonitor;
        /// <summary>
        /// True only when the configuration has been loaded and its installation path is null,
        /// empty or whitespace. Before Load runs, SATWSMonitor is null, so this returns false
        /// rather than throwing.
        /// </summary>
        public bool IsFirstInstall
        {
            get
            {
                if (SATWSMonitor != null && string.IsNullOrWhiteSpace(SATWSMonitor.Configuracion.RutaInstalacion))
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Returns the stored path, not the editor's text, so it only reflects a path chosen in the
        /// UI after Save has copied it into the configuration. It dereferences SATWSMonitor
        /// directly, so it assumes Load has already run.
        /// </summary>
        public string InstalationPath { get { return SATWSMonitor.Configuracion.RutaInstalacion; } }

        /// <summary>
        /// Relative path. LoadConfig places it under the drive root of the base directory when no
        /// path is stored. For example, a base directory on drive C: yields this path under "C:\".
        /// The folder-browser handler also uses it as the fallback base before appending
        /// DEFAULT_FOLDER.
        /// </summary>
        private const string DEFAULT_PATH = @"Fabrikam\SATProcessService";
        private const string DEFAULT_FOLDER = "SATProcessService";

        /// <summary>
        /// Created in Load. RunMethod starts the given thread, and the worker methods call
        /// FireEvent, which raises GralCallBack with a step code for _CallBack_GralCallBack to
        /// handle.
        /// </summary>
        private CLS_BackgroundCallBack _CallBack;
        /// <summary>
        /// Loading overlay over this control. It is shown on SHOW_LOADING and hidden on
        /// HIDE_LOADING or ERROR.
        /// </summary>
        private CTRL_LoadingSplash _Splash;

        /// <summary>
        /// Permission back end chosen by the factory from the source index. LoadConfig sets it and
        /// the source combo's handler replaces it. Save branches on whether it is
        /// CLS_ProjectPermissionCorp_BAL.
        /// </summary>
        private IPermissions PermissionInstance;
        /// <summary>
        /// Loaded in LoadConfig for the configured user. Its Projects list is bound directly as the
        /// grid's DataSource, so the Add and Remove handlers mutate this same list, and Save hands
        /// it back to PermissionInstance.Save.
        /// </summary>
        private ProjectPermission projectPermission;

        /// <summary>
        /// Guards the Windows-user dropdown. The button handler clears it before starting a load,
        /// and it is set back to true only by the HIDE_LOADING and ERROR steps. While it is false,
        /// further button clicks do nothing.
        /// </summary>
        private bool bEnableEvents = true;

        #region Constructores

        /// <summary>
        /// Only builds the designer controls. All configuration loading waits for the Load event.
        /// </summary>
        public CTRL_ConfigMonitor()
        {
            InitializeComponent();
        }

        #endregion

        #region Eventos

        /// <summary>
        /// The order matters here. The splash and callback must exist before any worker thread
        /// fires events, and VerifyConfig must fill SATWSMonitor before LoadConfig reads it.
        /// </summary>
        private void CTRL_ConfigMonitor_Load(object sender, EventArgs e)
        {
            try
            {
                _Splash = new CTRL_LoadingSplash(this, CTRL_LoadingSplash.eLoadingType.FromImage, DevExpress.Utils.HorzAlignment.Center);
                _CallBack = new CLS_BackgroundCallBack();
                _CallBack.GralCallBack += _CallBack_GralCallBack;


                // Forces the General tab to open first. The designer leaves the automatic-tasks
                // tab selected.
                tabbedControlGroup2.SelectedTabPage = layoutControlGroup1;

                VerifyConfig();
                // LoadConfig changes the permissions combo's SelectedIndex. This raises
                // SourcePermissionsComboBoxEdit_SelectedIndexChanged, which is what fills the user
                // lookup's data source.
                LoadConfig();

                // The current Windows user is looked up only when the file has none stored, so a
                // saved user is never replaced at load time.
                if (string.IsNullOrWhiteSpace(SATWSMonitor.Configuracion.UsuarioWindows))
                {
                    _CallBack.RunMethod(new Thread(LoadCurrentUserWindows));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("CTRL_ConfigMonitor_Load:" + ex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Dispatches on the worker's StepCustom string; unknown codes are ignored. Each worker
        /// fires SHOW_LOADING, then its result or ERROR, and finally HIDE_LOADING from a finally
        /// block, so the splash is always hidden and bEnableEvents restored even when the worker
        /// fails.
        /// </summary>
        private void _CallBack_GralCallBack(object sender, CLS_BackgroundResponse e)
        {
            try
            {
                switch (e.Response.StepCustom)
                {
                    case "SHOW_LOADING":
                        if (!_Splash.Visible)
                        {
                            _Splash.Visible = true;
                        }
                        // The caption is always replaced. The description is replaced only when a
                        // non-blank one is sent, so otherwise the previous description stays.
                        _Splash.SetCaption(e.Response.MssgGral);
                        if (!string.IsNullOrWhiteSpace(e.Response.MssgDet))
                        {
                            _Splash.SetDescription(e.Response.MssgDet);
                        }

                        break;
                    case "HIDE_LOADING":
                        _Splash.Visible = false;
                        bEnableEvents = true;
                        break;
                    case "ERROR":
                        if (_Splash.Visible)
                        {
                            _Splash.Visible = false;
                        }

                        // A null error message is shown as an empty string rather than throwing.
                        // This step also re-enables the dropdown guard, because the worker's
                        // HIDE_LOADING still follows.
                        MessageBox.Show((e.Response.MssgError ?? ""), "Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        bEnableEvents = true;
                        break;
                    case "FINISHED":
                        MessageBox.Show((e.Response.MssgGral ?? ""), "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    case "LOAD_CURRENT_USER":
                        comboBoxEditUsuarioWindows.EditValue = e.Response.StrValue;
                        break;
                    case "LOAD_USERS":
                        // The 'as' cast yields null if Obj is not a List<string>. The foreach
                        // would then throw, and that exception is caught and shown below. The item
                        // list is cleared first, so the combo ends up holding exactly the names
                        // returned.
                        List<string> users = (e.Response.Obj as List<string>);
                        comboBoxEditUsuarioWindows.Properties.Items.Clear();
                        foreach (string user in users)
                        {
                            comboBoxEditUsuarioWindows.Properties.Items.Add(user);
                        }

                        break;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("_CallBack_GralCallBack:" + ex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Changes only the editor text. The chosen path reaches SATWSMonitor only when Save copies
        /// RutaInstalacionTextEdit into it. LoadConfig disables this button once a path is stored.
        /// </summary>
        private void RutaInstalacionTextEdit_Properties_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            try
            {
                // Cancelling the dialog keeps the current path; an empty selection falls through
                // to DEFAULT_PATH.
                if (RutaInstalacionXtraFolderBrowserDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                string selectedPath = RutaInstalacionXtraFolderBrowserDialog.SelectedPath;

                if (string.IsNullOrWhiteSpace(selectedPath))
                {
                    selectedPath = DEFAULT_PATH;
                }

                // DEFAULT_FOLDER is always appended. For example, choosing "D:\Apps" gives
                // "D:\Apps\SATProcessService".
                RutaInstalacionTextEdit.Text = Path.Combine(selectedPath, DEFAULT_FOLDER);

            }
            catch (Exception ex)
            {
                MessageBox.Show("RutaInstalacionTextEdit_Properties_ButtonClick:" + ex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void comboBoxEditUsuarioWindows_Properties_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            try
            {
                // The first click with an empty item list starts LoadUsersWindows on a worker
                // thread. Later clicks, while the load is running, are blocked by the flag.
                if (bEnableEvents)
                {
                    bEnableEvents = false;

                    if (comboBoxEditUsuarioWindows.Properties.Items.Count <= 0)
                    {
                        _CallBack.RunMethod(new Thread(LoadUsersWindows));
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("comboBoxEditUsuarioWindows_Properties_ButtonClick:" + ex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void radioGroup1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void CancelarPopupsimpleButton_Click(object sender, EventArgs e)
        {
            DaysOfMonthPopupContainerEdit.CancelPopup();
        }

        private void AceptarPopupsimpleButton_Click(object sender, EventArgs e)
        {
            DaysOfMonthPopupContainerEdit.ClosePopup();
        }

        /// <summary>
        /// Each toggle rewrites the popup text from the current selection, sorted and without the
        /// '0' entries. For example, selecting 15, then 1, then 8 shows "1,8,15".
        /// </summary>
        private void DaysOfMonthlistBoxControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                DaysOfMonthPopupContainerEdit.EditValue = GetSelectDaysOfMonthAsString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("DaysOfMonthlistBoxControl_SelectedIndexChanged: {0}", ex.Message), "Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Ensures the file exists before anything reads it. The default object is written only
        /// when the file is absent.
        /// </summary>
        private void VerifyConfig()
        {
            if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Resources.ConfigMonitorSatFileName)))
            {
                //Crear archivo de configuración por primera vez
                SATWSMonitor = new MonitorSAT()
                {
                    Configuracion = new MonitorSATConfiguracion()
                    {
                        HorasDeVida = 72,
                        DescargasSimultaneas = 5,
                        ExtraccionesSimultaneas = 5,
                        ImportacionesSimultaneas = 5,
                        Puerto = SATProcessCore.Properties.Settings.Default.AuditaNetServicePort,
                        DescargaDiaria = true,
                        DiasAtras = 3,
                        Reintentos = 3,
                        Frecuencia = 15,
                        RepasoSemanal = true,
                        DaysOfWeek = new DayOfWeek[] { DayOfWeek.Sunday },
                        RepasoMensual = true,
                        DaysOfMonth = new int[] { 5 }
                    }
                };

                SATWSMonitor.SaveToFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Resources.ConfigMonitorSatFileName));
            }

            // Always reloads from disk, even right after writing defaults. SATWSMonitor therefore
            // holds exactly what the file contains.
            SATWSMonitor = MonitorSAT.LoadFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Resources.ConfigMonitorSatFileName));
        }

        /// <summary>
        /// Copies every stored setting into its editor. PermissionInstance must be assigned before
        /// the GetByUserInitials call further down, because that call uses it.
        /// </summary>
        private void LoadConfig()
        {
            // The stored integer is cast straight to eSourceData. The combo items "Archivo de
            // Configuración" (0) and "Minetra Corp" (1) must stay in the same order as that enum.
            PermissionInstance = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance((CLS_ProjectPermissionFactory_BAL.eSourceData)SATWSMonitor.Configuracion.SourcePermissions);
            SourcePermissionsComboBoxEdit.SelectedIndex = SATWSMonitor.Configuracion.SourcePermissions;

            DescargasSimultaneasSpinEdit.EditValue = SATWSMonitor.Configuracion.DescargasSimultaneas;
            ExtraccionesSimultaneasSpinEdit.EditValue = SATWSMonitor.Configuracion.ExtraccionesSimultaneas;
            ImportacionesSimultaneasSpinEdit.EditValue = SATWSMonitor.Configuracion.ImportacionesSimultaneas;

            //Si las horas de vida configuradas son menores a 72 horas se setean a 72 horas
            if (SATWSMonitor.Configuracion.HorasDeVida >= 0 && SATWSMonitor.Configuracion.HorasDeVida <= 71)
            {
                // Stored lifetimes from 0 to 71 are raised to 72 in the editor, and anything else
                // passes through. For example, 48 shows as 72, 96 stays 96, and -1 stays -1. Save
                // rejects 0 to 71, so the editor mirrors that rule.
                TiempoVidaSolicitudSpinEdit.EditValue = 72;
            }
            else
            {
                TiempoVidaSolicitudSpinEdit.EditValue = SATWSMonitor.Configuracion.HorasDeVida;
            }

            // Sets Text rather than EditValue. The handler raised by the SelectedIndex change
            // above sets EditValue after binding the user list, but only when a stored user
            // exists.
            UsuarioLookUpEdit.Text = SATWSMonitor.Configuracion.Usuario;
            PuertoSpinEdit.EditValue = SATWSMonitor.Configuracion.Puerto;
            comboBoxEditUsuarioWindows.EditValue = SATWSMonitor.Configuracion.UsuarioWindows;

            if (string.IsNullOrWhiteSpace(SATWSMonitor.Configuracion.TipoServicio))
            {
                // A blank service type selects the first item, "PRODUCTIVO".
                TipoServiciocomboBoxEdit.SelectedIndex = 0;
            }
            else
            {
                TipoServiciocomboBoxEdit.EditValue = SATWSMonitor.Configuracion.TipoServicio;
            }


            if (string.IsNullOrWhiteSpace(SATWSMonitor.Configuracion.RutaInstalacion))
            {
                // With no stored path, a default under the drive root is proposed and stays
                // editable.
                string root = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);
                RutaInstalacionTextEdit.Text = Path.Combine(root, DEFAULT_PATH);
            }
            else
            {
                RutaInstalacionTextEdit.EditValue = SATWSMonitor.Configuracion.RutaInstalacion;
                // Once a path is stored, the editor becomes read-only and its browse button is
                // disabled, so the installation path cannot be changed from this control
                // afterwards.
                RutaInstalacionTextEdit.ReadOnly = true;
                RutaInstalacionTextEdit.Properties.Buttons[0].Enabled = false;
            }

            // The second argument is passed as an empty string. The grid is bound to the returned
            // Projects list itself, not to a copy.
            projectPermission = PermissionInstance.GetByUserInitials(SATWSMonitor.Configuracion.Usuario, "");
            ProjectsGridControl.DataSource = projectPermission.Projects;


            //Configuracion de reintentos de descarga
            DiariocheckEdit.Checked = SATWSMonitor.Configuracion.DescargaDiaria;
            // These text editors carry regex masks from the designer. Days back and retries each
            // accept one digit from 1 to 9, and the retry interval accepts 1 to 60.
            DiasAtrastextEdit.EditValue = SATWSMonitor.Configuracion.DiasAtras;
            ReintentostextEdit.EditValue = SATWSMonitor.Configuracion.Reintentos;
            RetryTimetextEdit.EditValue = SATWSMonitor.Configuracion.RetryTime;

            // The daily time is loaded even when the daily download is off.
            DayTimeEdit.EditValue = SATWSMonitor.Configuracion.DayTime;

            // Weekly and monthly fields are loaded only when enabled. Otherwise the check box
            // stays unchecked, no days are marked, and the time editor keeps its designer default.
            if (SATWSMonitor.Configuracion.RepasoSemanal)
            {
                SemanalcheckEdit.Checked = SATWSMonitor.Configuracion.RepasoSemanal;
                SetSelectedDaysOfWeek();
                WeekTimeEdit.EditValue = SATWSMonitor.Configuracion.WeekTime;
            }

            if (SATWSMonitor.Configuracion.RepasoMensual)
            {
                MensualcheckEdit.Checked = SATWSMonitor.Configuracion.RepasoMensual;
                List<int> DaysOfMonth = new List<int>();
                foreach (var d in SATWSMonitor.Configuracion.DaysOfMonth)
                {
                    try
                    {
                        DaysOfMonth.Add(d);
                    }
                    catch { }
                }
                // The stored days are copied into a list and then marked in the popup list box by
                // their text value.
                SetSelectDaysOfMonth(DaysOfMonth.ToArray());
                MonthTimeEdit.EditValue = SATWSMonitor.Configuracion.MonthTime;
            }

        }

        /// <summary>
        /// Checks the editors in order and returns false with a message at the first one that
        /// fails. It returns true only after the file has been written. Any exception, such as a
        /// parse failure on an editor value, is shown and turns into false. showMessage controls
        /// only the final success message.
        /// </summary>
        public bool Save(bool showMessage)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(RutaInstalacionTextEdit.Text))
                {
                    MessageBox.Show("Es necesario especificar la ruta de instalación", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                //Configurar Monitor de SAT

                if (int.Parse(DescargasSimultaneasSpinEdit.EditValue.ToString()) < 0)
                {
                    MessageBox.Show("La número de descargas simultáneas no puede ser menor a cero", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                if (int.Parse(ExtraccionesSimultaneasSpinEdit.EditValue.ToString()) < 0)
                {
                    MessageBox.Show("El número de extracciones simultáneas no puede ser menor a cero", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                if (int.Parse(ImportacionesSimultaneasSpinEdit.EditValue.ToString()) < 0)
                {
                    MessageBox.Show("El número de importaciones simultáneas no puede ser menor a cero", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                // The concurrency counts may be zero, but the port must be strictly positive.
                if (int.Parse(PuertoSpinEdit.EditValue.ToString()) <= 0)
                {
                    MessageBox.Show("Es necesario definir el puerto del servicio", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                // Null-safe check: a Windows user combo with no value counts as missing.
                if (string.IsNullOrEmpty(comboBoxEditUsuarioWindows.EditValue?.ToString()))
                {
                    MessageBox.Show("Es necesario definir el usuario de windows", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                if (string.IsNullOrEmpty(TipoServiciocomboBoxEdit.EditValue.ToString()))
                {
                    MessageBox.Show("Es necesario definir el Tipo de Servicio", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                // The same 0 to 71 range that LoadConfig raises to 72 is rejected here. A negative
                // value passes this check.
                if (Convert.ToInt32(TiempoVidaSolicitudSpinEdit.EditValue) >= 0 && Convert.ToInt32(TiempoVidaSolicitudSpinEdit.EditValue) <= 71)
                {
                    MessageBox.Show("Es tiempo de vida no puede ser menor a 72 hrs", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                // Fields are copied into SATWSMonitor only after every editor check above has
                // passed.
                SATWSMonitor.Configuracion.DescargasSimultaneas = Convert.ToInt32(DescargasSimultaneasSpinEdit.EditValue);
                SATWSMonitor.Configuracion.ExtraccionesSimultaneas = Convert.ToInt32(ExtraccionesSimultaneasSpinEdit.EditValue);
                SATWSMonitor.Configuracion.ImportacionesSimultaneas = Convert.ToInt32(ImportacionesSimultaneasSpinEdit.EditValue);
                SATWSMonitor.Configuracion.HorasDeVida = Convert.ToInt32(TiempoVidaSolicitudSpinEdit.EditValue);
                SATWSMonitor.Configuracion.Puerto = Convert.ToInt32(PuertoSpinEdit.EditValue);
                SATWSMonitor.Configuracion.RutaInstalacion = RutaInstalacionTextEdit.EditValue.ToString();
                SATWSMonitor.Configuracion.UsuarioWindows = comboBoxEditUsuarioWindows.EditValue.ToString();
                SATWSMonitor.Configuracion.TipoServicio = TipoServiciocomboBoxEdit.EditValue.ToString();

                //Configuracion de reintentos de descarga
                SATWSMonitor.Configuracion.DescargaDiaria = Convert.ToBoolean(DiariocheckEdit.EditValue);
                SATWSMonitor.Configuracion.DiasAtras = Convert.ToInt32(DiasAtrastextEdit.EditValue);
                SATWSMonitor.Configuracion.Reintentos = Convert.ToInt32(ReintentostextEdit.EditValue);
                SATWSMonitor.Configuracion.RetryTime = Convert.ToInt32(RetryTimetextEdit.EditValue);

                // Only the time of day matters, so each time is stored on the fixed date
                // 2000-01-01. For example, 14:30:00 is stored as 2000-01-01 14:30:00.
                SATWSMonitor.Configuracion.DayTime = new DateTime(2000, 1, 1, DayTimeEdit.Time.Hour, DayTimeEdit.Time.Minute, DayTimeEdit.Time.Second);

                SATWSMonitor.Configuracion.RepasoSemanal = SemanalcheckEdit.Checked;
                // When weekly or monthly review is unchecked, only the flag is saved, and the
                // previously stored days and time stay in the file.
                if (SemanalcheckEdit.Checked)
                {
                    SATWSMonitor.Configuracion.DaysOfWeek = GetSelectedDaysOfWeek();
                    SATWSMonitor.Configuracion.WeekTime = new DateTime(2000, 1, 1, WeekTimeEdit.Time.Hour, WeekTimeEdit.Time.Minute, WeekTimeEdit.Time.Second);
                }

                SATWSMonitor.Configuracion.RepasoMensual = MensualcheckEdit.Checked;
                if (MensualcheckEdit.Checked)
                {
                    SATWSMonitor.Configuracion.DaysOfMonth = GetSelectDaysOfMonth();
                    SATWSMonitor.Configuracion.MonthTime = new DateTime(2000, 1, 1, MonthTimeEdit.Time.Hour, MonthTimeEdit.Time.Minute, MonthTimeEdit.Time.Second);
                }

                SATWSMonitor.Configuracion.SourcePermissions = SourcePermissionsComboBoxEdit.SelectedIndex;
                // The source index is also written to the shared core settings and saved there, so
                // code reading SourcePermissionsData sees the same source. This happens before the
                // user check below. If that check fails, the settings and the in-memory object are
                // already updated, but the file is not written.
                SATProcessCore.Properties.Settings.Default.SourcePermissionsData = SATWSMonitor.Configuracion.SourcePermissions;
                SATProcessCore.Properties.Settings.Default.Save();

                if (PermissionInstance is CLS_ProjectPermissionCorp_BAL && string.IsNullOrEmpty(UsuarioLookUpEdit.EditValue?.ToString()))
                {
                    MessageBox.Show("Es necesario definir el usuario de minetra", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                //Insertar configuración de usuario
                if (PermissionInstance is CLS_ProjectPermissionCorp_BAL)
                {
                    SATWSMonitor.Configuracion.Usuario = UsuarioLookUpEdit.EditValue.ToString();
                }
                else
                {
                    SATWSMonitor.Configuracion.Usuario = UsuarioLookUpEdit.EditValue?.ToString();
                    projectPermission.UserInitials = UsuarioLookUpEdit.EditValue?.ToString();
                    // DataSource is the same list that the Add and Remove handlers edited, so
                    // their changes are what gets saved.
                    projectPermission.Projects = (List<Project>)ProjectsGridControl.DataSource;
                    PermissionInstance.Save(projectPermission);
                }

                // The file is written last, after all checks and the permission save have
                // succeeded.
                SATWSMonitor.SaveToFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Resources.ConfigMonitorSatFileName));

                if (showMessage)
                {
                    MessageBox.Show("Configuración guardada correctamente", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Save:" + ex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
        }

        /// <summary>
        /// Loads all users, drops the first row whose INICPW is 'ROOT', and rebinds the lookup. The
        /// data source is set to null first so the lookup rebinds. The configured user is then
        /// reselected when one is stored.
        /// </summary>
        public void LoadUsersCorp()
        {
            try
            {
                DataTable dtUsuarios = LORVAVEX.MINETRA.CoreFoundation.Corp.BusinessLayer.CLS_User_BAL.GetAllUsers();
                DataRow[] drAdmin = dtUsuarios.Select("[INICPW] = 'ROOT'");
                if (drAdmin != null && drAdmin.Length > 0)
                {
                    dtUsuarios.Rows.Remove(drAdmin[0]);
                }

                UsuarioLookUpEdit.Properties.DataSource = null;
                UsuarioLookUpEdit.Properties.DataSource = dtUsuarios;
                UsuarioLookUpEdit.Refresh();

                if (!string.IsNullOrEmpty(SATWSMonitor.Configuracion.Usuario))
                {
                    UsuarioLookUpEdit.EditValue = SATWSMonitor.Configuracion.Usuario;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same flow as LoadUsersCorp, with the table source chosen by isCorp. The 'ROOT' row is
        /// removed only from the corporate table. Per the designer setup, the lookup shows and
        /// stores the INICPW column and also lists NOMBREPW.
        /// </summary>
        public void LoadUsers(bool isCorp)
        {
            try
            {
                DataTable usuarios;
                if (isCorp)
                {
                    usuarios = LORVAVEX.MINETRA.CoreFoundation.Corp.BusinessLayer.CLS_User_BAL.GetAllUsers();
                    DataRow[] drAdmin = usuarios.Select("[INICPW] = 'ROOT'");
                    if (drAdmin != null && drAdmin.Length > 0)
                    {
                        usuarios.Rows.Remove(drAdmin[0]);
                    }
                }
                else
                {
                    usuarios = LORVAVEX.PROCNASA.Classes.CLS_USUARIO.GetAllUsuarioDbPass();
                }

                UsuarioLookUpEdit.Properties.DataSource = null;
                UsuarioLookUpEdit.Properties.DataSource = usuarios;
                UsuarioLookUpEdit.Refresh();

                if (!string.IsNullOrEmpty(SATWSMonitor.Configuracion.Usuario))
                {
                    UsuarioLookUpEdit.EditValue = SATWSMonitor.Configuracion.Usuario;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Meant to run on a worker thread started through _CallBack. It never touches controls
        /// directly; the names reach the combo through the LOAD_USERS step.
        /// </summary>
        public void LoadUsersWindows()
        {
            try
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo
                {
                    StepCustom = "SHOW_LOADING",
                    MssgGral = "Espere un momento",
                    MssgDet = "Cargando usuarios..."
                });

                List<string> users = SATProcessCore.Global.Funciones.GetWindowsUsersNames();

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo
                {
                    StepCustom = "LOAD_USERS",
                    Obj = users
                });
            }
            catch (Exception ex)
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo
                {
                    StepCustom = "ERROR",
                    MssgError = "LoadUsersWindows: " + ex.Message
                });
            }
            finally
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo
                {
                    StepCustom = "HIDE_LOADING"
                });
            }
        }

        /// <summary>
        /// Reads the corporate configuration only when no server name is loaded yet. It returns
        /// false, with a message, if the name is still blank after that read, and true otherwise.
        /// </summary>
        private bool LoadCorpSys()
        {
            if (string.IsNullOrWhiteSpace(LORVAVEX.PROCNASA.GLOBAL.CONFIG_CORP.DbMinetraServer))
            {
                LORVAVEX.PROCNASA.GLOBAL.CONFIG_CORP.Read();

                if (string.IsNullOrWhiteSpace(LORVAVEX.PROCNASA.GLOBAL.CONFIG_CORP.DbMinetraServer))
                {
                    MessageBox.Show("No hay servidor de Minetra Corp configurado.", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Worker-thread counterpart of LoadUsersWindows for the single current user. The name is
        /// applied to the combo by the LOAD_CURRENT_USER step.
        /// </summary>
        private void LoadCurrentUserWindows()
        {


            try
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo
                {
                    StepCustom = "SHOW_LOADING",
                    MssgGral = "Espere un momento",
                    MssgDet = "Cargando usuario..."
                });

                // Get user windows
                string userName = SATProcessCore.Global.Funciones.GetWindowsCurrentUserName();

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo
                {
                    StepCustom = "LOAD_CURRENT_USER",
                    StrValue = userName
                });
            }
            catch (Exception ex)
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo
                {
                    StepCustom = "ERROR",
                    MssgError = "LoadCurrentUserWindows: " + ex.Message
                });
            }
            finally
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo
                {
                    StepCustom = "HIDE_LOADING"
                });
            }
        }

        public void ValidarSolicitudesExistentes()
        {
            try
            {
                // Uses the factory's parameterless overload and the logged-in user's initials, not
                // PermissionInstance or the configured user.
                ProjectPermission proyectosUsuarioActual = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance().GetByUserInitials(LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales, "");

                foreach (var p in proyectosUsuarioActual.Projects)
                {
                    //Buscar por proyecto
                    LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess.CLS_SolicitudUsuario_BAL solicitudes = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess.CLS_SolicitudUsuario_BAL("");
                    solicitudes.ConnectionString = p.EbookConnectionString;
                    solicitudes.AsigSolicitudUsuariobySolcitudSAT();
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new exception whose message carries this method's
                // name as a prefix.
                throw new Exception("ValidarSolicitudesExistentes: " + ex.Message);
            }
        }

        #endregion

        #region Metodos Auxiliares

        /// <summary>
        /// Obtiene los dias de la semana que el usuario selecciono
        /// </summary>
        /// <returns>Arreglo con los dias con su enumerado correspondiente </returns>
        private DayOfWeek[] GetSelectedDaysOfWeek()
        {
            // Checked values are the strings "0" to "6" from the designer, and each casts straight
            // to DayOfWeek, where 0 is Sunday. For example, checking "Lunes" (value "1") and
            // "Viernes" (value "5") yields Monday and Friday.
            List<object> indiceSeleccionado = WeekDayscheckedComboBoxEdit.Properties.Items.GetCheckedValues();
            List<DayOfWeek> semana = new List<DayOfWeek>();

            foreach (var iS in indiceSeleccionado)
            {
                DayOfWeek diaSelect = (DayOfWeek)Convert.ToInt32(iS.ToString());
                semana.Add(diaSelect);
            }

            return semana.ToArray();
        }

        /// <summary>
        /// Marca los dias de la semana que el usuario tenia configurados
        /// </summary>
        private void SetSelectedDaysOfWeek()
        {
            // Only checks items that match stored days and never unchecks any. This works on load
            // because the combo starts with nothing checked.
            for (int i = 0; i < WeekDayscheckedComboBoxEdit.Properties.Items.Count; i++)
            {
                foreach (var d in SATWSMonitor.Configuracion.DaysOfWeek)
                {
                    if (Convert.ToInt32(WeekDayscheckedComboBoxEdit.Properties.Items[i].Value) == (int)d)
                    {
                        WeekDayscheckedComboBoxEdit.Properties.Items[i].CheckState = System.Windows.Forms.CheckState.Checked;
                    }
                }
            }
        }

        /// <summary>
        /// Obtiene los días seleccionados
        /// </summary>
        /// <returns></returns>
        private int[] GetSelectDaysOfMonth()
        {
            // The list box holds the days in groups of five (1,8,15,22,29, then 2,9,16,23,30, and
            // so on), with three "0" entries filling the short groups. A "0" can be selected, but
            // it is dropped here. For example, "15","0","1" becomes [1,15].
            List<int> selectedDays = DaysOfMonthlistBoxControl.SelectedItems.Select(x => Convert.ToInt32(x)).ToList();
            //Eliminar los 0
            selectedDays.RemoveAll(x => x == 0);

            return selectedDays.OrderBy(x => x).ToArray();
        }

        /// <summary>
        /// Marca los dias del mes que el usuario tenia configurados
        /// </summary>
        private void SetSelectDaysOfMonth(int[] DaysOfMonth)
        {
            // Clears every selection, then selects the first item whose text equals each day. Days
            // with no matching item, such as 32, are skipped, and any exception is swallowed.
            try
            {
                //Primero des selecciona todos (por si las dudas)
                DaysOfMonthlistBoxControl.UnSelectAll();

                //Si el arreglo es nulo o esta vac[io no hace nada
                if (DaysOfMonth == null || DaysOfMonth.Length == 0)
                {
                    return;
                }

                foreach (int day in DaysOfMonth)
                {
                    int selectIndex = DaysOfMonthlistBoxControl.Items.IndexOf(day.ToString());
                    if (selectIndex >= 0)
                    {
                        DaysOfMonthlistBoxControl.SetSelected(selectIndex, true);
                    }
                }
            }
            catch { }
        }

        private string GetSelectDaysOfMonthAsString()
        {
            // Comma-separated sorted days. For example, [1,15] becomes "1,15".
            return string.Join(",", GetSelectDaysOfMonth().ToArray());
        }

        #endregion

        /// <summary>
        /// Shows the project picker modally and reads its selection after the using block. Only
        /// projects whose Id is not already in the list are added, with ConfigurationName and
        /// ProjectKey mapped to Name and Key. RefreshDataSource is called because a plain
        /// List&lt;Project&gt; does not notify the grid of changes.
        /// </summary>
        private void AddProjectSimpleButton_Click(object sender, EventArgs e)
        {
            try
            {
                List<Project> projects = (List<Project>)ProjectsGridControl.DataSource;

                SATProcessWinForm.Forms.Permisos.xSPC800010 xForm = new SATProcessWinForm.Forms.Permisos.xSPC800010();
                using (xForm)
                {
                    xForm.ShowDialog();
                }

                foreach (var currentSelected in xForm.SelectedProjects)
                {
                    if (projects.Find(x => x.Id.Equals(currentSelected.Id)) == null)
                    {
                        projects.Add(new Project
                        {
                            Id = currentSelected.Id,
                            Name = currentSelected.ConfigurationName,
                            Key = currentSelected.ProjectKey
                        });
                    }
                }

                ProjectsGridControl.RefreshDataSource();
            }
            catch (Exception ex)
            {
                MessageBox.Show("AddProjectSimpleButton_Click: " + ex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Removes the focused row's Project object from the bound list. Nothing happens when no
        /// row is focused.
        /// </summary>
        private void RemoveProjectSimpleButton_Click(object sender, EventArgs e)
        {
            try
            {
                List<Project> projects = (List<Project>)ProjectsGridControl.DataSource;

                Project currentSelected = (Project)ProjectsGridView.GetFocusedRow();
                if (currentSelected == null)
                    return;

                projects.Remove(currentSelected);

                ProjectsGridControl.RefreshDataSource();
            }
            catch (Exception ex)
            {
                MessageBox.Show("RemoveProjectSimpleButton_Click: " + ex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The combo index is cast straight to the source enum, and a fresh permission instance
        /// replaces the old one. For the corporate source the server configuration is checked
        /// first. The user lookup is reloaded for the chosen source whatever LoadCorpSys returns.
        /// </summary>
        private void SourcePermissionsComboBoxEdit_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var sourceSelected = (CLS_ProjectPermissionFactory_BAL.eSourceData)SourcePermissionsComboBoxEdit.SelectedIndex;

                PermissionInstance = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance(sourceSelected);

                bool isCorp = PermissionInstance is CLS_ProjectPermissionCorp_BAL;
                if (isCorp)
                {
                    LoadCorpSys();
                }

                LoadUsers(isCorp);
            }
            catch (Exception ex)
            {
                MessageBox.Show("SourcePermissionsComboBoxEdit_SelectedIndexChanged: " + ex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}

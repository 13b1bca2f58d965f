/*
 * Runs a wizard that installs a service or, once it is installed, changes its configuration. The
 * Load handler reads the saved settings into ConfigurationInfo and binds the basic and advanced
 * editors to it. It also fills the project grid from the permission source and sets the task and
 * telemetry controls from the stored tasks and client settings. Each page's validating handler
 * checks its fields only when moving forward. Next on the telemetry page hands
 * InstallOrConfigureService to a background thread. Background steps report back through
 * _CallBack_GralCallBack, which uses the StepCustom string to drive the splash, messages and the
 * Windows user list, and Finish starts the service if it is not running.
 */
#region Referencias

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraWizard;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using LORVAVEX.MINETRA.WinForms;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.Classes;
using LORVAVEX.PROCNASA.Controls;
using SATProcessCore.BusinessLayer.Configuration.Service;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.BusinessLayer.Service;
using SATProcessCore.DataLayer.Permissions;
using SATProcessCore.EntityObjects.Configuration.Service;
using SATProcessCore.EntityObjects.Enums;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessWinForm.Forms.Permisos;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

#endregion Referencias

namespace SATProcessWinForm.Forms.Asistente
{
    public partial class xSPC500010 : eBookGeneralRibbonForm
    {
        #region Atributos

        /// <summary>
        /// Created in Load; its LoadFromFile result becomes ConfigurationInfo, or a new empty
        /// instance when it returns null.
        /// </summary>
        private SATProcessCore.BusinessLayer.Configuration.Service.CLS_Configuration_BAL ConfigurationBAL;

        /// <summary>
        /// Fixed caption text; as a field of the same name it hides the inherited Control.Tag
        /// property inside this class.
        /// </summary>
        private string Tag = "Monitor Solicitudes SAT (WS)";

        /// <summary>
        /// Relative fallback used when the folder dialog returns no path; DEFAULT_FOLDER is still
        /// appended to it.
        /// </summary>
        private const string DEFAULT_PATH = "LORVAVEX\\SATProcessService";

        private const string DEFAULT_FOLDER = "SATProcessService";

        /// <summary>
        /// Read only by WizardPageTelemetry_PageValidating, where any non-blank text blocks moving
        /// forward and becomes the page's error text.
        /// </summary>
        private string ErrorMessage = string.Empty;

        /// <summary>
        /// Runs the worker threads started by this form and raises GralCallBack, whose handler is
        /// subscribed in Load before any RunMethod call.
        /// </summary>
        private CLS_BackgroundCallBack _CallBack;

        /// <summary>
        /// Progress bar over this form; shown by SHOW_LOADING and hidden by HIDE_LOADING, ERROR or
        /// SHOW_INFO.
        /// </summary>
        private CTRL_LoadingSplash _Splash;

        /// <summary>
        /// Client settings from _ClientConfiguration.GetConfig; only SendStatistics is read here,
        /// and a null result leaves the telemetry check box untouched.
        /// </summary>
        private CLS_EstuderConfigurationInfo _ProjectConfiguration;

        private CLS_ClientConfiguration _ClientConfiguration;

        /// <summary>
        /// Picked once in Load from the stored SourceData; later edits to the source combo change
        /// SourceData through its binding but do not rebuild this instance here.
        /// </summary>
        private IPermissions PermissionInstance;

        /// <summary>
        /// Non-null after Load; when initials are stored, its Projects list is the same list object
        /// the project grid edits.
        /// </summary>
        private ProjectPermission projectPermission;

        /// <summary>
        /// Binding target for the basic and advanced editors, so edits on those pages land here
        /// directly; the Minetra user fields are written by MinetraUserLookUpEdit_EditValueChanged
        /// instead.
        /// </summary>
        private SATProcessCore.EntityObjects.Configuration.Service.CLS_Configuration_Info ConfigurationInfo;

        /// <summary>
        /// True when the service was already installed at load time; it only picks the window
        /// title.
        /// </summary>
        private bool InstallCompleted;

        #endregion Atributos

        #region Controles

        private System.ComponentModel.IContainer components;
        private WizardControl InstallationWizardControl;
        private WelcomeWizardPage WelcomeWizardPage;
        private WizardPage WizardPageBasicConfiguration;
        private CompletionWizardPage WizardPageCompletion;
        private WizardPage WizardPageAvancedConfiguration;
        private WizardPage WizardPageProjects;
        private WizardPage WizardPageAutomaticTasks;
        private WizardPage WizardPageTelemetry;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private ButtonEdit InstallationPathButtonEdit;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private ComboBoxEdit ServiceTypeComboBoxEdit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private ComboBoxEdit WindowsUserComboBoxEdit;
        private SpinEdit PortSpinEdit;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControl layoutControl2;
        private SpinEdit HoursExpiredspinEdit;
        private SpinEdit DownloadsSpinEdit;
        private SpinEdit ExtractionsSpinEdit;
        private SpinEdit ImportationsSpinEdit;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DevExpress.XtraLayout.LayoutControl layoutControl4;
        private DevExpress.XtraGrid.GridControl ProjectsGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView ProjectsGridView;
        private DevExpress.XtraGrid.Columns.GridColumn ProjectIdGridColumn;
        private DevExpress.XtraGrid.Columns.GridColumn ProjectNameGridColumn;
        private SimpleButton AddProjectSimpleButton;
        private SimpleButton RemoveProjectSimpleButton;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem27;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem28;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem29;
        private DevExpress.XtraLayout.LayoutControl layoutControl3;
        private CheckEdit DailyCheckEdit;
        private CheckEdit WeeklyCheckEdit;
        /// <summary>
        /// Its SelectedIndex is set straight from the stored DaysOfWeek value cast to int, so item
        /// order must follow that enum.
        /// </summary>
        private ComboBoxEdit WeekDayscheckedComboBoxEdit;
        private CheckEdit MonthlyCheckEdit;
        private CheckEdit CanceledCheckEdit;
        private CheckEdit CuadresCheckEdit;
        private CheckEdit MonthlyClosingsCheckEdit;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup5;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup7;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup8;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem18;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem17;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup9;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
        private DevExpress.XtraLayout.LayoutControlItem D;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup10;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem21;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup11;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem14;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup12;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem15;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup13;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem16;
        private TimeEdit DailyDateEdit;
        private ComboBoxEdit PermissionSourceComboBoxEdit;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem5;
        private TimeEdit CuadresDateEdit;
        private TimeEdit CanceledDateEdit;
        private TimeEdit MonthlyDateEdit;
        private TimeEdit WeeklyDateEdit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem26;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem24;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem23;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem22;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem20;
        private DevExpress.XtraLayout.LayoutControl layoutControl5;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup14;
        private LabelControl labelControl1;
        private CheckEdit TelemetryCheckEdit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem30;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem31;
        private SpinEdit DaysOfMonthDateEdit;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem7;
        /// <summary>
        /// Overwritten in FinishClick with whether the service is stopped, so its checked state
        /// never comes from the user at that point.
        /// </summary>
        private CheckEdit StartServiceCheckEdit;
        /// <summary>
        /// Its EditValue ends up holding the selected user's initials, which the basic page
        /// validation checks.
        /// </summary>
        private LookUpEdit MinetraUserLookUpEdit;
        private XtraFolderBrowserDialog RutaInstalacionXtraFolderBrowserDialog;
        /// <summary>
        /// Holds the daily task's DaysAgo; the automatic tasks page rejects values below 4 when the
        /// daily task is checked.
        /// </summary>
        private SpinEdit DailySpinEdit;
        /// <summary>
        /// Day of month for the monthly closings check; Load shows 5 when the stored task has no
        /// days.
        /// </summary>
        private SpinEdit DayVerificationOfMonthlyClosingsDateEdit;

        #endregion Controles

        #region Constructores

        /// <summary>
        /// Only builds the controls; reading the configuration, the bindings and the lookups all
        /// happen in the Load handler.
        /// </summary>
        public xSPC500010()
        {
            InitializeComponent();
        }

        #endregion Constructores

        #region Eventos

        private void xSPC500010_Load(object sender, EventArgs e)
        {
            try
            {
                FormNameBarStaticItem.Caption = Name;
                // The handler is attached before any RunMethod call so responses from the first
                // worker thread are not lost.
                _CallBack = new CLS_BackgroundCallBack();
                _CallBack.GralCallBack += _CallBack_GralCallBack;
                _Splash = new CTRL_LoadingSplash(this, CTRL_LoadingSplash.eLoadingType.Bar, DevExpress.Utils.HorzAlignment.Center);

                ConfigurationBAL = new CLS_Configuration_BAL();

                // Returns null when there is nothing saved, which the next check replaces with
                // defaults so every binding below has a target.
                ConfigurationInfo = ConfigurationBAL.LoadFromFile();

                if (ConfigurationInfo == null)
                {
                    ConfigurationInfo = new SATProcessCore.EntityObjects.Configuration.Service.CLS_Configuration_Info();
                }

                InstallCompleted = CLS_GeneralFunctions_BAL.IsServiceInstalled();

                Text = InstallCompleted ? "Asistente de Configuración." : "Asistente de Instalación.";

                // Once the service is installed its path can no longer be changed from this
                // wizard.
                if (CLS_GeneralFunctions_BAL.IsServiceInstalled())
                {
                    InstallationPathButtonEdit.Enabled = false;
                }

                // Each binding reads the named property now and writes the editor's value back to
                // ConfigurationInfo on edit; WinForms throws if the property name does not exist.
                InstallationPathButtonEdit.DataBindings.Add("EditValue", ConfigurationInfo, "InstallationPath");

                // Bound through SelectedIndex, so ServiceType is stored as the item's position and
                // the combo's item order must match the stored numbers.
                ServiceTypeComboBoxEdit.DataBindings.Add("SelectedIndex", ConfigurationInfo, "ServiceType");

                WindowsUserComboBoxEdit.DataBindings.Add("EditValue", ConfigurationInfo, "WindowsUser");

                PortSpinEdit.DataBindings.Add("EditValue", ConfigurationInfo, "Port");

                // SourceData is also stored as an index; the next step casts that same number to
                // eSourceData to choose the permission source.
                PermissionSourceComboBoxEdit.DataBindings.Add("SelectedIndex", ConfigurationInfo, "SourceData");

                HoursExpiredspinEdit.DataBindings.Add("EditValue", ConfigurationInfo, "ExpirationHours");

                DownloadsSpinEdit.DataBindings.Add("EditValue", ConfigurationInfo, "ParallelDownloads");

                ExtractionsSpinEdit.DataBindings.Add("EditValue", ConfigurationInfo, "ParallelExtractions");

                ImportationsSpinEdit.DataBindings.Add("EditValue", ConfigurationInfo, "ParallelImportations");

                PermissionInstance = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance((CLS_ProjectPermissionFactory_BAL.eSourceData)ConfigurationInfo.SourceData);

                // Projects are looked up only for stored initials; a null lookup result becomes an
                // empty ProjectPermission so the grid still gets a list.
                if (!string.IsNullOrWhiteSpace(ConfigurationInfo.MinetraUserInitials))
                {
                    projectPermission = PermissionInstance.GetByUserInitials(ConfigurationInfo.MinetraUserInitials, "") ?? new ProjectPermission();
                    // AddProjectSimpleButton_Click and RemoveProjectSimpleButton_Click cast this
                    // source to List<Project>, so Projects must be that type.
                    ProjectsGridControl.DataSource = projectPermission.Projects;
                }

                // This keeps projectPermission non-null when there are no stored initials.
                if (projectPermission == null)
                {
                    projectPermission = new ProjectPermission();
                }

                // Each stored task checks its box and fills its editors; if two tasks share a
                // process type, the later one sets the editors last.
                if (ConfigurationInfo.Tasks != null && ConfigurationInfo.Tasks.Count() > 0)
                {
                    foreach (var item in ConfigurationInfo.Tasks)
                    {
                        switch (item.ProcessType)
                        {
                            case SATProcessCore.EntityObjects.Enums.eProcessType.Daily:
                                DailyCheckEdit.Checked = true;
                                DailySpinEdit.EditValue = item.DaysAgo;
                                DailyDateEdit.EditValue = item.ExecutionTime;
                                break;

                            case SATProcessCore.EntityObjects.Enums.eProcessType.Weekly:
                                WeeklyCheckEdit.Checked = true;
                                // Only the first stored day is shown; an empty DaysOfWeek makes
                                // First throw, the outer catch reports it and the remaining load
                                // steps are skipped.
                                WeekDayscheckedComboBoxEdit.SelectedIndex = (int)item.DaysOfWeek.First();
                                WeeklyDateEdit.EditValue = item.ExecutionTime;
                                break;

                            case SATProcessCore.EntityObjects.Enums.eProcessType.Monthly:
                                MonthlyCheckEdit.Checked = true;
                                // Same as the weekly case: only the first day of the month is
                                // shown, and an empty array throws into the outer catch.
                                DaysOfMonthDateEdit.EditValue = item.DaysOfMonth.First();
                                MonthlyDateEdit.EditValue = item.ExecutionTime;
                                break;

                            case SATProcessCore.EntityObjects.Enums.eProcessType.Canceled:
                                CanceledCheckEdit.Checked = true;
                                CanceledDateEdit.EditValue = item.ExecutionTime;
                                break;

                            case SATProcessCore.EntityObjects.Enums.eProcessType.Cuadres:
                                CuadresCheckEdit.Checked = true;
                                CuadresDateEdit.EditValue = item.ExecutionTime;
                                break;
                            case SATProcessCore.EntityObjects.Enums.eProcessType.MonthlyClosings:
                                MonthlyClosingsCheckEdit.Checked = true;
                                // Uses the first stored day, or 5 when none is stored; for example
                                // DaysOfMonth {12} shows 12 and {} shows 5. This task carries no
                                // execution time here.
                                DayVerificationOfMonthlyClosingsDateEdit.EditValue = item.DaysOfMonth.Length == 0 ? 5 : item.DaysOfMonth[0];
                                break;

                            default:
                                break;
                        }
                    }
                }

                _ClientConfiguration = new CLS_ClientConfiguration();

                _ProjectConfiguration = _ClientConfiguration.GetConfig();

                if (_ProjectConfiguration != null)
                {
                    TelemetryCheckEdit.Checked = _ProjectConfiguration.SendStatistics;
                }

                // LoadUsers fills the Minetra user lookup. It runs before the current Windows user
                // is requested so the basic page has both lists ready.
                LoadUsers();

                if (string.IsNullOrWhiteSpace(ConfigurationInfo.WindowsUser))
                {
                    // Only when no Windows user was saved; the lookup is handed to _CallBack on a
                    // new thread.
                    _CallBack.RunMethod(new Thread(LoadCurrentUserWindows));
                }
            }
            catch (Exception Gex)
            {
                // Any failure stops the remaining load steps, but the form stays open with
                // whatever was filled in before it.
                MessageBox.Show("xSPC500010_Load:" + Gex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Fetches the Windows user list the first time the editor's button is pressed and the list
        /// is empty.
        /// </summary>
        private void WindowsUserComboBoxEdit_Properties_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            try
            {
                if (bEnableEvents)
                {
                    // bEnableEvents is cleared before the fetch; only the ERROR step in
                    // _CallBack_GralCallBack sets it back, so until then later clicks skip this
                    // block.
                    bEnableEvents = false;

                    if (WindowsUserComboBoxEdit.Properties.Items.Count <= 0)
                    {
                        _CallBack.RunMethod(new Thread(LoadUsersWindows));
                    }
                }
            }
            catch (Exception Gex)
            {
                MessageBox.Show("WindowsUserComboBoxEdit_Properties_ButtonClick:" + Gex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void InstallationPathButtonEdit_Properties_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            try
            {
                // Cancelling the dialog keeps the current path.
                if (RutaInstalacionXtraFolderBrowserDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                var Path = RutaInstalacionXtraFolderBrowserDialog.SelectedPath;

                // SelectedPath is empty when nothing is chosen. In that case the relative
                // DEFAULT_PATH is used instead.
                if (string.IsNullOrWhiteSpace(Path))
                {
                    Path = DEFAULT_PATH;
                }

                // DEFAULT_FOLDER is always appended to the chosen folder. For example, "C:\Program
                // Files" becomes "C:\Program Files\SATProcessService", and an empty selection
                // gives "LORVAVEX\SATProcessService\SATProcessService". Setting Text updates
                // InstallationPath through the binding.
                InstallationPathButtonEdit.Text = System.IO.Path.Combine(Path, DEFAULT_FOLDER);
            }
            catch (Exception Gex)
            {
                MessageBox.Show("InstallationPathButtonEdit_Properties_ButtonClick:" + Gex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Double-clicking the path editor runs its first button, and so the same folder dialog
        /// logic, which requires that the button exists.
        /// </summary>
        private void InstallationPathButtonEdit_DoubleClick(object sender, EventArgs e)
        {
            InstallationPathButtonEdit.Properties.Buttons[0].PerformClick();
        }

        /// <summary>
        /// Checks the basic page when moving forward; moving back always passes.
        /// </summary>
        private void WizardPageBasicConfiguration_PageValidating(object sender, WizardPageValidatingEventArgs e)
        {
            try
            {
                if (e.Direction == Direction.Backward)
                {
                    return;
                }

                // The checks do not return early, so when several fail, the message from the last
                // failing check is the one shown. For example, an empty path and no Minetra user
                // shows only the Minetra user message.
                if (string.IsNullOrWhiteSpace(InstallationPathButtonEdit.Text))
                {
                    e.ErrorText = "Es necesario especificar la ruta de instalación";
                    e.Valid = false;
                }

                if (ServiceTypeComboBoxEdit.SelectedIndex < 0)
                {
                    e.ErrorText = "Es necesario especificar el tipo de servicio";
                    e.Valid = false;
                }

                if (string.IsNullOrWhiteSpace(WindowsUserComboBoxEdit.Text))
                {
                    e.ErrorText = "Es necesario definir el usuario de windows";
                    e.Valid = false;
                }

                // EditValue is parsed as an int. A null or non-integer value throws, and the catch
                // shows it and keeps the page.
                if (int.Parse(PortSpinEdit.EditValue.ToString()) <= 0)
                {
                    e.ErrorText = "Es necesario definir el puerto del servicio";
                    e.Valid = false;
                }

                if (PermissionSourceComboBoxEdit.SelectedIndex < 0)
                {
                    e.ErrorText = "Es necesario definir el origen de datos";
                    e.Valid = false;
                }

                // The Minetra user is checked through the lookup's value, not its display text.
                // MinetraUserLookUpEdit_EditValueChanged sets that value to the user's initials.
                if (string.IsNullOrWhiteSpace(Convert.ToString(MinetraUserLookUpEdit.EditValue)))
                {
                    e.ErrorText = "Es necesario definir el usuario de minetra";
                    e.Valid = false;
                }
            }
            catch (Exception Gex)
            {
                e.Valid = false;
                MessageBox.Show("WizardPageBasicConfiguration_PageValidating:" + Gex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Requires each of the four numeric settings to be at least 1 when moving forward; as on
        /// the basic page, the last failing message wins.
        /// </summary>
        private void WizardPageAvancedConfiguration_PageValidating(object sender, WizardPageValidatingEventArgs e)
        {
            try
            {
                if (e.Direction == Direction.Backward)
                {
                    return;
                }

                // A null EditValue or a value whose text is not a plain integer makes int.Parse
                // throw, and the catch marks the page invalid.
                if (int.Parse(HoursExpiredspinEdit.EditValue.ToString()) <= 0)
                {
                    e.ErrorText = "La número de horas de vencimiento no puede ser menor a cero";
                    e.Valid = false;
                }

                if (int.Parse(DownloadsSpinEdit.EditValue.ToString()) <= 0)
                {
                    e.ErrorText = "La número de descargas simultáneas no puede ser menor a cero";
                    e.Valid = false;
                }

                if (int.Parse(ExtractionsSpinEdit.EditValue.ToString()) <= 0)
                {
                    e.ErrorText = "El número de extracciones simultáneas no puede ser menor a cero";
                    e.Valid = false;
                }

                if (int.Parse(ImportationsSpinEdit.EditValue.ToString()) <= 0)
                {
                    e.ErrorText = "El número de importaciones simultáneas no puede ser menor a cero";
                    e.Valid = false;
                }
            }
            catch (Exception Gex)
            {
                e.Valid = false;
                MessageBox.Show("WizardPageAvancedConfiguration_PageValidating:" + Gex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Only the daily and weekly tasks are checked here; the other task types need no input on
        /// this page.
        /// </summary>
        private void WizardPageAutomaticTasks_PageValidating(object sender, WizardPageValidatingEventArgs e)
        {
            try
            {
                if (e.Direction == Direction.Backward)
                {
                    return;
                }
                // Convert.ToInt32 turns a null EditValue into 0; for example 3 days ago is
                // rejected and 4 passes.
                if (DailyCheckEdit.Checked && Convert.ToInt32(DailySpinEdit.EditValue) < 4)
                {
                    e.ErrorText = "los días atras de la descarga diaria no puede ser menor a 4 dias";
                    e.Valid = false;
                }
                if (WeeklyCheckEdit.Checked && WeekDayscheckedComboBoxEdit.SelectedIndex < 0)
                {
                    e.ErrorText = "Es necesario definir el día del repaso semanal";
                    e.Valid = false;
                }
            }
            catch (Exception Gex)
            {
                MessageBox.Show("WizardPageAutomaticTasks_PageValidating:" + Gex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Moving back from the telemetry page is never blocked; moving forward is blocked only
        /// while ErrorMessage holds text.
        /// </summary>
        private void WizardPageTelemetry_PageValidating(object sender, WizardPageValidatingEventArgs e)
        {
            try
            {
                if (e.Direction == Direction.Forward)
                {
                    if (!string.IsNullOrWhiteSpace(ErrorMessage))
                    {
                        e.Valid = false;
                        e.ErrorText = ErrorMessage;
                        return;
                    }
                }
            }
            catch (Exception Gex)
            {
                MessageBox.Show("WizardPageTelemetry_PageValidating:" + Gex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Intercepts Next only on the telemetry page; every other page advances through the
        /// wizard's normal handling.
        /// </summary>
        private void InstallationWizardControl_NextClick(object sender, WizardCommandButtonClickEventArgs e)
        {
            try
            {
                if (e.Page == WizardPageTelemetry)
                {
                    // Marking the click handled keeps the wizard from moving on by itself; this
                    // handler does not move to the completion page either.
                    e.Handled = true;
                    // InstallOrConfigureService runs on a new thread given to _CallBack, and its
                    // progress reaches the form through the callback steps.
                    _CallBack.RunMethod(new Thread(() =>
                    {
                        InstallOrConfigureService();
                    }
                    ));
                }
            }
            catch (Exception Gex)
            {
                MessageBox.Show("InstallationWizardControl_NextClick:" + Gex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Starts the service when it is not already running and confirms it with a message.
        /// </summary>
        private void InstallationWizardControl_FinishClick(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The check box is set to the inverse of IsServiceRunning, so for a stopped
                // service it becomes checked and StartService runs; a running service is left
                // alone.
                StartServiceCheckEdit.Checked = !CLS_GeneralFunctions_BAL.IsServiceRunning();
                if (StartServiceCheckEdit.Checked)
                {
                    StartService();
                    MessageBox.Show("Servicio iniciado correctamente", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception Gex)
            {
                // A failure is shown as a warning; e.Cancel is never set here.
                MessageBox.Show("InstallationWizardControl_FinishClick: " + Gex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Copies the selected row's name and initials into ConfigurationInfo, since these fields
        /// have no binding.
        /// </summary>
        private void MinetraUserLookUpEdit_EditValueChanged(object sender, EventArgs e)
        {
            // GetSelectedDataRow yields a DataRowView for the chosen row, or null when nothing
            // matches, in which case nothing changes.
            DataRowView drv = (sender as LookUpEdit).GetSelectedDataRow() as DataRowView;
            if (drv != null)
            {
                ConfigurationInfo.MinetraUserName = drv["NOMBREPW"].ToString();
                ConfigurationInfo.MinetraUserInitials = drv["INICPW"].ToString();
                // The lookup's value becomes the initials, which is what the basic page checks;
                // the project grid is not reloaded for the new user.
                MinetraUserLookUpEdit.EditValue = ConfigurationInfo.MinetraUserInitials;
            }
        }

        /// <summary>
        /// Lets the user pick projects in a dialog and merges them into the grid's list.
        /// </summary>
        private void AddProjectSimpleButton_Click(object sender, EventArgs e)
        {
            try
            {
                // With no data source yet, a new list is made; that list is then separate from
                // projectPermission.Projects.
                var currentProjectList = ProjectsGridControl.DataSource == null ? new List<Project>() : (List<Project>)ProjectsGridControl.DataSource;

                // The dialog receives the same list object the grid shows.
                xSPC800010 ProjectsFormList = new xSPC800010() { ProjectsGrid = currentProjectList };

                ProjectsFormList.ShowDialog();

                // Selected projects are merged however the dialog was closed, skipping any whose
                // Id is already listed. For example, ids {1, 2} plus a selection of {2, 3} gives
                // {1, 2, 3}.
                foreach (var currentSelected in ProjectsFormList.SelectedProjects)
                {
                    if (currentProjectList.Find(x => x.Id.Equals(currentSelected.Id)) == null)
                    {
                        currentProjectList.Add(new Project
                        {
                            Id = currentSelected.Id,
                            Name = currentSelected.ConfigurationName,
                            Key = currentSelected.ProjectKey
                        });
                    }
                }

                // List<T> raises no change notifications, so the grid is told to reread its source
                // after the in-place edits.
                ProjectsGridControl.DataSource = currentProjectList;

                ProjectsGridControl.RefreshDataSource();
            }
            catch (Exception Gex)
            {
                MessageBox.Show("AddProjectSimpleButton_Click: " + Gex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Removes the focused project from the grid's list in place and refreshes the grid.
        /// </summary>
        private void RemoveProjectSimpleButton_Click(object sender, EventArgs e)
        {
            try
            {
                var currentProjectList = (List<Project>)ProjectsGridControl.DataSource;
                var currentRow = (Project)ProjectsGridView.GetFocusedRow();

                // With no focused row there is nothing to remove.
                if (currentRow == null)
                {
                    return;
                }

                // List.Remove deletes the first element equal to the focused row object and leaves
                // the list unchanged if none matches.
                currentProjectList.Remove(currentRow);

                ProjectsGridControl.RefreshDataSource();
            }
            catch (Exception Gex)
            {
                MessageBox.Show("RemoveProjectSimpleButton_Click: " + Gex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Dispatches background responses by their StepCustom text; steps it does not know are
        /// ignored.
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
                        _Splash.SetCaption(e.Response.MssgGral);
                        // A blank MssgDet leaves the previous description on the splash.
                        if (!string.IsNullOrWhiteSpace(e.Response.MssgDet))
                        {
                            _Splash.SetDescription(e.Response.MssgDet);
                        }
                        break;

                    case "HIDE_LOADING":
                        _Splash.Visible = false;
                        break;

                    case "ERROR":
                        if (_Splash.Visible)
                        {
                            _Splash.Visible = false;
                        }
                        MessageBox.Show(e.Response.MssgError ?? "", "Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Re-enables the Windows user button so a failed fetch can be tried again.
                        bEnableEvents = true;
                        break;

                    case "SHOW_INFO":
                        if (_Splash.Visible)
                        {
                            _Splash.Visible = false;
                        }
                        MessageBox.Show(e.Response.MssgGral ?? "", "Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;

                    case "LOAD_CURRENT_USER":
                        // Setting EditValue also writes WindowsUser back to ConfigurationInfo
                        // through the binding made in Load.
                        WindowsUserComboBoxEdit.EditValue = e.Response.StrValue;
                        break;

                    case "LOAD_USERS":
                        var Names = e.Response.Obj as List<string>;
                        // The list is replaced, not appended to, so repeated loads leave no
                        // duplicates.
                        WindowsUserComboBoxEdit.Properties.Items.Clear();
                        WindowsUserComboBoxEdit.Properties.Items.AddRange(Names);
                        break;

                    case "FINISHED":
                        // FINISHED only shows the message; it does not hide the splash.
                        MessageBox.Show(e.Response.MssgGral ?? "", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;

                    default:
                        break;
                }
            }
            catch (Exception Gex)
            {
                MessageBox.Show("_CallBack_GralCallBack:" + Gex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion Eventos
    }
}

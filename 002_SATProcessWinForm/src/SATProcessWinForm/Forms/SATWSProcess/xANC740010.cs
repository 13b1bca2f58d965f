/*
 * Runs a wizard that stops, reconfigures, copies and reinstalls a Windows service with its support
 * files, then saves a telemetry choice and can start the service. Going forward from the
 * configuration page hands a new Thread running ProcessService to _CallBack.RunMethod.
 * ProcessService reports each step as a CLS_BackgroundResponseInfo, and CallBack_GralCallBack
 * turns its StepCustom string into splash updates, message boxes or a page change. The steps use
 * the shared _Monitor settings, loaded from the config file in the program folder, for the install
 * path and service type. The FINISHED step moves the wizard on to the telemetry page.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using ImportSATWinFors.Controls;
using Ionic.Zip;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.MonitorSAT;
using LORVAVEX.MINETRA.WinForms;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.Controls;
using static LORVAVEX.PROCNASA.GLOBAL;
using SATProcessCore.BusinessLayer;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.BusinessLayer.PHPCFDI;
using SATProcessCore.BusinessLayer.Service;
using SATProcessWinForm.Classes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace SATProcessWinForm.Forms.SATWSProcess
{
    public class xANC740010 : eBookGeneralRibbonForm
    {
        /// <summary>
        /// Matched against the first '|'-separated part of each SATProcess window title in
        /// VerificarSiExistMonitorRunning, so it decides which running processes are killed.
        /// </summary>
        private readonly string Tag = "Monitor Solicitudes SAT (WS)";

        /// <summary>
        /// Monitor settings read from the config file in the program folder. LoadConfigMonitor,
        /// CopiarArchivosServicio and InstallService reload it, and the other steps read
        /// RutaInstalacion from it, so it must be loaded before any of them runs.
        /// </summary>
        private MonitorSAT _Monitor;
        private CLS_BackgroundCallBack _CallBack;
        private CTRL_LoadingSplash _Splash;
        /// <summary>
        /// Set from the config control at load. While true, the config page does not validate on
        /// its own, so only the FINISHED callback moves the wizard forward. ProcessService receives
        /// a copy of it as a parameter.
        /// </summary>
        private bool FirstInstall;
        /// <summary>
        /// Set only by the FINISHED callback. After that, going forward from the config page never
        /// starts another install.
        /// </summary>
        private bool InstallCompleted;
        /// <summary>
        /// Checked with IsAlive to block a second concurrent install and to refuse Finish while the
        /// install runs.
        /// </summary>
        private Thread _InstallThread;
        private CLS_EstuderConfigurationInfo _ProjectConfiguration;
        private CLS_ClientConfiguration _ClientConfiguration;
        public xANC740010()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Load order matters: the splash and callback must exist before any wizard step fires
        /// events. The monitor config is loaded only on a non-first install. The telemetry box
        /// starts from the saved SendStatistics value.
        /// </summary>
        private void xANC740010_Load(object sender, EventArgs e)
        {
            try
            {
                FormNameBarStaticItem.Caption = Name;
                _CallBack = new CLS_BackgroundCallBack();
                _CallBack.GralCallBack += CallBack_GralCallBack;
                _Splash = new CTRL_LoadingSplash(this, CTRL_LoadingSplash.eLoadingType.Cube, DevExpress.Utils.HorzAlignment.Center);
                // On a first install, _Monitor stays null here until CopiarArchivosServicio loads
                // it from the saved config file.
                FirstInstall = ctrL_ConfigMonitor1.IsFirstInstall;
                if (!FirstInstall)
                {
                    LoadConfigMonitor();
                }
                _ClientConfiguration = new CLS_ClientConfiguration();
                _ProjectConfiguration = _ClientConfiguration.GetConfig();
                TelemetryCheckEdit.Checked = _ProjectConfiguration.SendStatistics;
            }
            catch (Exception ex)
            {
                MessageBox.Show("xANC740010_Load: " + ex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Single dispatcher for every progress message from ProcessService and
        /// DownloadAndExtractPHPCFDIFiles. Each case except SHOW_LOADING and FINISHED re-enables
        /// events and hides the splash. Unknown StepCustom values are ignored.
        /// </summary>
        private void CallBack_GralCallBack(object sender, CLS_BackgroundResponse e)
        {
            try
            {
                switch (e.Response.StepCustom)
                {
                    case "SHOW_LOADING":
                        // Events stay disabled while the splash shows and are re-enabled by
                        // HIDE_LOADING, ERROR or SHOW_INFO.
                        bEnableEvents = false;
                        // Blank values keep the previous text. Later steps send only MssgDet, so
                        // the caption "Espere un momento" from the first step stays while the
                        // detail line changes.
                        if (!string.IsNullOrWhiteSpace(e.Response.MssgGral))
                        {
                            _Splash.SetCaption(e.Response.MssgGral);
                        }
                        if (!string.IsNullOrWhiteSpace(e.Response.MssgDet))
                        {
                            _Splash.SetDescription(e.Response.MssgDet);
                        }
                        if (!_Splash.Visible)
                        {
                            _Splash.Visible = true;
                        }
                        break;
                    case "HIDE_LOADING":
                        bEnableEvents = true;
                        if (_Splash.Visible)
                        {
                            _Splash.Visible = false;
                        }
                        break;
                    case "ERROR":
                        bEnableEvents = true;
                        MessageBox.Show(e.Response.MssgError ?? "", "Información", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        if (_Splash.Visible)
                        {
                            _Splash.Visible = false;
                        }
                        break;
                    case "SHOW_INFO":
                        bEnableEvents = true;
                        MessageBox.Show(e.Response.MssgGral ?? "", "Información", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        if (_Splash.Visible)
                        {
                            _Splash.Visible = false;
                        }
                        break;
                    // The splash is not hidden here. The HIDE_LOADING sent from ProcessService's
                    // finally block hides it. Jumping straight to TelemetryWizardPage is how a
                    // first install leaves the config page, which never validated by itself.
                    case "FINISHED":
                        MessageBox.Show(e.Response.MssgGral ?? "", "Información", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        FirstInstall = false;
                        InstallCompleted = true;
                        WizardControl.SelectedPage = TelemetryWizardPage;
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("CallBack_GralCallBack: " + ex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Only a forward move from the config page starts work. Backward moves and other pages
        /// pass through.
        /// </summary>
        private void ConfigWizardPage_PageValidating(object sender, DevExpress.XtraWizard.WizardPageValidatingEventArgs e)
        {
            try
            {
                if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
                {
                    if (WizardControl.SelectedPage == ConfigWizardPage)
                    {
                        // Once an install has finished, or while one is still running, returning to
                        // this page and going forward again does not start another one.
                        if (!InstallCompleted && (_InstallThread == null || !_InstallThread.IsAlive))
                        {
                            _InstallThread = new Thread(() =>
                            {
                                ProcessService(FirstInstall);
                            });
                            _CallBack.RunMethod(_InstallThread);
                        }
                        // On a first install the page stays invalid, and the wizard waits for
                        // FINISHED to change page. Otherwise it moves on right away while the
                        // thread keeps running.
                        e.Valid = !FirstInstall;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Going back saves nothing. Going forward writes the checkbox into the project config, and
        /// any exception from saving is caught and ignored, so the move is never blocked.
        /// </summary>
        private void TelemetryWizardPage_PageValidating(object sender, DevExpress.XtraWizard.WizardPageValidatingEventArgs e)
        {
            try
            {
                if (e.Direction == DevExpress.XtraWizard.Direction.Backward)
                {
                    return;
                }

                _ProjectConfiguration.SendStatistics = TelemetryCheckEdit.Checked;
                _ClientConfiguration.Save(_ProjectConfiguration);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// If the service fails to start, a message is shown, but the finish action itself is not
        /// cancelled. While the install is still running, finishing is refused.
        /// </summary>
        private void WizardControl_FinishClick(object sender, CancelEventArgs e)
        {
            try
            {
                if (_InstallThread != null && _InstallThread.IsAlive)
                {
                    e.Cancel = true;
                    MessageBox.Show("La instalación del servicio sigue en proceso", "Información", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // StartService throws on failure, so the success message is skipped and the catch
                // below shows the error instead.
                if (StartServiceCheckEdit.Checked)
                {
                    StartService();
                    MessageBox.Show("Servicio iniciado correctamente", "Información", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("WizardControl_FinishClick: " + ex.Message, "Información", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// If the config file exists, _Monitor is reloaded so the install uses the values saved on
        /// disk. Otherwise it keeps the object already in memory. The static path and service type
        /// must be set before InstallService is called.
        /// </summary>
        private void InstallService()
        {
            string configMonitor = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SATProcessWinForm.Properties.Resources.ConfigMonitorSatFileName);
            if (File.Exists(configMonitor))
            {
                _Monitor = MonitorSAT.LoadFromFile(configMonitor);
            }
            CLS_GeneralFunctions_BAL.servicePath = _Monitor.Configuracion.RutaInstalacion;
            CLS_GeneralFunctions_BAL.TipoServicio = _Monitor.Configuracion.TipoServicio;
            CLS_GeneralFunctions_BAL.InstallService();
        }

        /// <summary>
        /// Uses RutaInstalacion from _Monitor, so _Monitor must already be loaded, normally by an
        /// earlier ProcessService run or at form load.
        /// </summary>
        private void StartService()
        {
            try
            {
                CLS_GeneralFunctions_BAL.servicePath = _Monitor.Configuracion.RutaInstalacion;
                CLS_GeneralFunctions_BAL.StartService();
            }
            catch (Exception ex)
            {
                // The message is prefixed with the method name. The original exception is not kept
                // as an inner exception.
                throw new Exception("StartService: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs the whole install in a fixed order. The service is stopped and monitor windows are
        /// closed before files in the install folder are overwritten. The settings are saved before
        /// the copy because the copy reads them back from disk. Copying precedes the project checks
        /// because those read Permisos.cfg from the install folder.
        /// </summary>
        private void ProcessService(bool FirstInstall)
        {
            try
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                {
                    StepCustom = "SHOW_LOADING",
                    MssgGral = "Espere un momento",
                    MssgDet = "Deteniendo servicios..."
                });

                // Detener el servicio si esta corriendo
                if (CLS_GeneralFunctions_BAL.IsServiceInstalled() && CLS_GeneralFunctions_BAL.IsServiceRunning())
                {
                    CLS_GeneralFunctions_BAL.StopService();
                }

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                {
                    StepCustom = "SHOW_LOADING",
                    MssgDet = "Cerrando Monitor SAT"
                });

                VerificarSiExistMonitorRunning();

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                {
                    StepCustom = "SHOW_LOADING",
                    MssgDet = "Guardando configuración..."
                });

                // Guardado de configuración de monitor
                if (!ctrL_ConfigMonitor1.Save(false))
                {
                    return;
                }


                _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                {
                    StepCustom = "SHOW_LOADING",
                    MssgDet = "Copiando archivos..."
                });

                CopiarArchivosServicio();

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                {
                    StepCustom = "SHOW_LOADING",
                    MssgDet = "Verificando recurso PHPCFDI..."
                });

                DownloadAndExtractPHPCFDIFiles();

                // The splash is hidden while the per-project checks run because each one shows its
                // own progress form.
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                {
                    StepCustom = "HIDE_LOADING"
                });

                RunCHKPerConfiguredProject();

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                {
                    StepCustom = "SHOW_LOADING",
                    MssgDet = "Instalando servicio..."
                });

                // Instala o actualiza el servicio
                if (CLS_GeneralFunctions_BAL.IsServiceInstalled())
                {
                    CLS_GeneralFunctions_BAL.UninstallService();
                    InstallService();
                }
                else
                {
                    InstallService();
                }

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                {
                    StepCustom = "FINISHED",
                    MssgGral = "Configuración completa"
                });
            }
            catch (Exception ex)
            {

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                {
                    StepCustom = "ERROR",
                    MssgError = ex.Message
                });
            }
            finally
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                {
                    StepCustom = "HIDE_LOADING",
                });
            }
        }

        /// <summary>
        /// Copies the DLLs listed for this program in the products XML, plus the .sys files,
        /// Permisos.cfg and the monitor config, from the program folder into RutaInstalacion. The
        /// install folder is created first if it does not exist.
        /// </summary>
        private void CopiarArchivosServicio()
        {
            try
            {
                string baseDir = AppDomain.CurrentDomain.BaseDirectory;

                var AllDLLsFiles = CLS_ProductsDLL.LoadXML();
                // The satellite name is compared ignoring case under the current culture. Entries
                // for other programs are skipped.
                var lstSatelites = AllDLLsFiles.FindAll(x => x.NameSatelite.Equals(SATProcessCore.Properties.Resources.ProgramName, StringComparison.CurrentCultureIgnoreCase));

                if (lstSatelites != null && lstSatelites.Count >= 0)
                {
                    string configMonitor = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SATProcessWinForm.Properties.Resources.ConfigMonitorSatFileName);
                    // Reloaded from disk so RutaInstalacion reflects what ctrL_ConfigMonitor1.Save
                    // just wrote.
                    _Monitor = MonitorSAT.LoadFromFile(configMonitor);

                    // Copiar archivo Satelite hacia ruta de instalacion
                    if (!Directory.Exists(_Monitor.Configuracion.RutaInstalacion))
                    {
                        Directory.CreateDirectory(_Monitor.Configuracion.RutaInstalacion);
                    }

                    foreach (CLS_ProductsDLL.SateliteInfo satelite in lstSatelites)
                    {
                        string pathOrigin = Path.Combine(baseDir, satelite.NameDll);
                        CopiarArchivo(satelite.NameDll, pathOrigin, _Monitor.Configuracion.RutaInstalacion);
                    }

                    string pathLorvavexSys = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lorvavex.sys");
                    CopiarArchivo("Lorvavex.sys", pathLorvavexSys, _Monitor.Configuracion.RutaInstalacion);

                    string pathProjectsSys = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Projects.sys");
                    CopiarArchivo("Projects.sys", pathProjectsSys, _Monitor.Configuracion.RutaInstalacion);

                    string pathMinetraCorp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MinetraCorp.sys");
                    CopiarArchivo("MinetraCorp.sys", pathMinetraCorp, _Monitor.Configuracion.RutaInstalacion);

                    string pathpermisos = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Permisos.cfg");
                    CopiarArchivo("Permisos.cfg", pathpermisos, _Monitor.Configuracion.RutaInstalacion);

                    // The monitor config is copied last, into the same install folder it names.
                    string MonitorSatConf = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SATProcessWinForm.Properties.Resources.ConfigMonitorSatFileName);
                    CopiarArchivo(SATProcessWinForm.Properties.Resources.ConfigMonitorSatFileName, MonitorSatConf, _Monitor.Configuracion.RutaInstalacion);

                }
            }
            catch (Exception ex)
            {

                throw new Exception("CopiarArchivosServicio: " + ex.Message);
            }
        }

        /// <summary>
        /// A missing source file is skipped without error. An existing destination file is
        /// overwritten. The destination file name is FileName, not taken from PathOrigin.
        /// </summary>
        private void CopiarArchivo(string FileName, string PathOrigin, string PathDestiny)
        {
            if (File.Exists(PathOrigin))
            {
                string pathFileDestiny = Path.Combine(PathDestiny, FileName);
                File.Copy(PathOrigin, pathFileDestiny, true);
            }
        }

        /// <summary>
        /// Kills every process named SATProcess whose window title, up to the first '|', equals
        /// Tag. For example, the title "Monitor Solicitudes SAT (WS)|x" matches. An empty title
        /// splits to a single empty string, which never matches.
        /// </summary>
        private void VerificarSiExistMonitorRunning()
        {
            foreach (Process process in Process.GetProcessesByName("SATProcess"))
            {
                string[] title = process.MainWindowTitle.Split('|');
                if (Tag == title[0])
                {
                    process.Kill();
                }
            }
        }

        /// <summary>
        /// The configuration file is checked, created and loaded in the program's folder.
        /// </summary>
        private void LoadConfigMonitor()
        {
            try
            {
                // The config lives in the program folder, not in the install folder it describes.
                string configMonitor = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SATProcessWinForm.Properties.Resources.ConfigMonitorSatFileName);
                // Si no existe el archivo lo crea.
                if (!File.Exists(configMonitor))
                {
                    // A default MonitorSAT is written first, so the load below always reads a file
                    // that exists.
                    _Monitor = new MonitorSAT();
                    _Monitor.SaveToFile(configMonitor);
                }

                // Lo cargara por que ya existe.
                _Monitor = MonitorSAT.LoadFromFile(configMonitor);
            }
            catch (Exception ex)
            {

                throw new Exception("LoadConfigMonitor: " + ex.Message);
            }
        }

        /// <summary>
        /// Si no existe PHPCFDI lo busca en la web y lo descarga en la ruta de instalación.
        /// </summary>
        private void DownloadAndExtractPHPCFDIFiles()
        {
            try
            {
                // Works on the install folder, so CopiarArchivosServicio must have loaded _Monitor
                // first.
                CLS_PHPCFDI_BAL phpcfdiSynchronize = new CLS_PHPCFDI_BAL(_Monitor.Configuracion.RutaInstalacion, false);

                // If PHP and its scripts are missing, they are downloaded, unzipped and stamped
                // with a version. If they exist, only the scripts are updated.
                if (!phpcfdiSynchronize.VerifyIfPhpAndScriptsExist())
                {
                    _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                    {
                        StepCustom = "SHOW_LOADING",
                        MssgDet = "Descargando recurso..."
                    });

                    string zipPath = phpcfdiSynchronize.DownloadZipResource();

                    _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                    {
                        StepCustom = "SHOW_LOADING",
                        MssgDet = "Descomprimiendo recurso..."
                    });

                    phpcfdiSynchronize.DescompressZip(zipPath);

                    _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                    {
                        StepCustom = "SHOW_LOADING",
                        MssgGral = "Verificando recurso PHPCFDI...",
                        MssgDet = "Asignando version..."
                    });

                    phpcfdiSynchronize.CreateScriptsVersion();
                }
                else
                {
                    _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                    {
                        StepCustom = "SHOW_LOADING",
                        MssgGral = "Verificando recurso PHPCFDI...",
                        MssgDet = "Actualizando scripts..."
                    });

                    phpcfdiSynchronize.UpdateScripts();
                }

                // A non-blank message is shown as SHOW_INFO, which also hides the splash. An empty
                // result means nothing needs to be reported.
                var redistPackageMssg = phpcfdiSynchronize.VerifyIfPHPNeedRedistPackage();
                if (!string.IsNullOrWhiteSpace(redistPackageMssg))
                {
                    _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                    {
                        StepCustom = "SHOW_INFO",
                        MssgGral = redistPackageMssg
                    });
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Hides the splash in every case. ProcessService shows it again for the next step.
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo()
                {
                    StepCustom = "HIDE_LOADING"
                });
            }
        }

        /// <summary>
        /// The checks run with each assigned project's eBook connection string, set on the global
        /// CONFIG.SystemConnectionString. The original value is restored whether a check
        /// succeeds or throws.
        /// </summary>
        private void RunCHKPerConfiguredProject()
        {
            int projectId = 0;
            string projectName = string.Empty;
            // Saved before the loop so the finally block can restore it after any number of
            // projects, including none.
            string systemConnectionString = CONFIG.SystemConnectionString;

            try
            {

                var permissionsFactory = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance();
                string permissionsFilePath = Path.Combine(_Monitor.Configuracion.RutaInstalacion, "Permisos.cfg");
                // Permissions are read from the Permisos.cfg copy in the install folder for the
                // logged-in user's initials, so this method must run after CopiarArchivosServicio.
                var permissions = permissionsFactory.GetByUserInitials(gUsuario.Iniciales, permissionsFilePath);

                List<SATProcessCore.EntityObjects.Permissions.Project> assignedProjects = permissions.Projects;

                foreach (var item in assignedProjects)
                {
                    CHKAuditaNET chk = new CHKAuditaNET()
                    {
                        EBookConnectionString = item.EbookConnectionString,
                        PasswordConnectionString = item.PasswordConnectionString,
                        EstuderConnectionString = item.EstuderConnectionString,
                        ProjectID = item.Id
                    };

                    // Switched before the check runs, because the check reads the global
                    // connection string while it executes.
                    CONFIG.SystemConnectionString = item.EbookConnectionString;
                    // Recorded before the check so the catch can report which project failed. If
                    // the failure happens before the loop, they stay at 0 and an empty name.
                    projectId = item.Id;
                    projectName = item.Name;

                    // The progress form is shown modeless around the check and disposed by the
                    // using block even if the check throws.
                    using (xFrmProgress frm = new xFrmProgress(chk.ProgressTable))
                    {
                        frm.Text = string.Format("Verificando proyecto: [{0} - {1}]", item.Id, item.Name);
                        frm.Show();
                        chk.ExecuteAssemblyBookStructure();
                        frm.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // projectName and projectId name the project whose check failed. The inner
                // exception keeps the real cause.
                throw new Exception(string.Format("RunCHKPerConfiguredProject:\r\n\r\nError en Projecto {0} con ID {1}\r\n\r\n{2}", projectName, projectId, ex.Message), ex);
            }
            finally
            {
                CONFIG.SystemConnectionString = systemConnectionString;
            }
        }

        /// <summary>
        /// Holds the designer components released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraWizard.WizardControl WizardControl;
        private DevExpress.XtraWizard.WelcomeWizardPage welcomeWizardPage1;
        private DevExpress.XtraWizard.WizardPage ConfigWizardPage;
        private DevExpress.XtraWizard.CompletionWizardPage completionWizardPage1;
        private CTRL_ConfigMonitor ctrL_ConfigMonitor1;
        private CheckEdit StartServiceCheckEdit;
        private DevExpress.XtraWizard.WizardPage TelemetryWizardPage;
        private CheckEdit TelemetryCheckEdit;
        private LabelControl labelControl1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order in Pages.AddRange, not the order of Controls.Add, sets the navigation order:
        /// welcome, configuration, telemetry, completion. FINISHED depends on the telemetry page
        /// following the configuration page.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(xANC740010));
            this.WizardControl = new DevExpress.XtraWizard.WizardControl();
            this.welcomeWizardPage1 = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.ConfigWizardPage = new DevExpress.XtraWizard.WizardPage();
            this.ctrL_ConfigMonitor1 = new CTRL_ConfigMonitor();
            this.completionWizardPage1 = new DevExpress.XtraWizard.CompletionWizardPage();
            this.StartServiceCheckEdit = new CheckEdit();
            this.TelemetryWizardPage = new DevExpress.XtraWizard.WizardPage();
            this.labelControl1 = new LabelControl();
            this.TelemetryCheckEdit = new CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.RibbonControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ClientPanel)).BeginInit();
            this.ClientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GeneralSmallImageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RepositoryItemProgressBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.WizardControl)).BeginInit();
            this.WizardControl.SuspendLayout();
            this.ConfigWizardPage.SuspendLayout();
            this.completionWizardPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.StartServiceCheckEdit.Properties)).BeginInit();
            this.TelemetryWizardPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TelemetryCheckEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // RibbonControl
            // 
            this.RibbonControl.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("RibbonControl.ApplicationButtonImageOptions.Image")));
            this.RibbonControl.ExpandCollapseItem.Id = 0;
            this.RibbonControl.SearchEditItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.RibbonControl.SearchEditItem.EditWidth = 150;
            this.RibbonControl.SearchEditItem.Id = -5000;
            this.RibbonControl.SearchEditItem.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.RibbonControl.Size = new System.Drawing.Size(800, 49);
            this.RibbonControl.Toolbar.ShowCustomizeItem = false;
            // 
            // ClientPanel
            // 
            this.ClientPanel.Controls.Add(this.WizardControl);
            this.ClientPanel.Size = new System.Drawing.Size(800, 436);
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
            // WizardControl
            // 
            this.WizardControl.Controls.Add(this.welcomeWizardPage1);
            this.WizardControl.Controls.Add(this.ConfigWizardPage);
            this.WizardControl.Controls.Add(this.completionWizardPage1);
            this.WizardControl.Controls.Add(this.TelemetryWizardPage);
            this.WizardControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WizardControl.Name = "WizardControl";
            this.WizardControl.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.welcomeWizardPage1,
            this.ConfigWizardPage,
            this.TelemetryWizardPage,
            this.completionWizardPage1});
            this.WizardControl.Size = new System.Drawing.Size(800, 436);
            this.WizardControl.Text = "Configuración basica";
            this.WizardControl.FinishClick += new System.ComponentModel.CancelEventHandler(this.WizardControl_FinishClick);
            // 
            // welcomeWizardPage1
            // 
            this.welcomeWizardPage1.IntroductionText = "El asistente le ayudara a configurar el servicio de AuditaNet";
            this.welcomeWizardPage1.Name = "welcomeWizardPage1";
            this.welcomeWizardPage1.Size = new System.Drawing.Size(583, 303);
            // 
            // ConfigWizardPage
            // 
            this.ConfigWizardPage.Controls.Add(this.ctrL_ConfigMonitor1);
            this.ConfigWizardPage.DescriptionText = "Configure los parametros para el funcionamiento del servicio";
            this.ConfigWizardPage.Name = "ConfigWizardPage";
            this.ConfigWizardPage.Size = new System.Drawing.Size(768, 291);
            this.ConfigWizardPage.Text = "Configuracion basica.";
            this.ConfigWizardPage.PageValidating += new DevExpress.XtraWizard.WizardPageValidatingEventHandler(this.ConfigWizardPage_PageValidating);
            // 
            // ctrL_ConfigMonitor1
            // 
            this.ctrL_ConfigMonitor1.Location = new System.Drawing.Point(131, 3);
            this.ctrL_ConfigMonitor1.Name = "ctrL_ConfigMonitor1";
            this.ctrL_ConfigMonitor1.Size = new System.Drawing.Size(480, 285);
            this.ctrL_ConfigMonitor1.TabIndex = 0;
            // 
            // completionWizardPage1
            // 
            this.completionWizardPage1.Controls.Add(this.StartServiceCheckEdit);
            this.completionWizardPage1.Name = "completionWizardPage1";
            this.completionWizardPage1.Size = new System.Drawing.Size(583, 303);
            // 
            // StartServiceCheckEdit
            // 
            this.StartServiceCheckEdit.Location = new System.Drawing.Point(19, 241);
            this.StartServiceCheckEdit.MenuManager = this.RibbonControl;
            this.StartServiceCheckEdit.Name = "StartServiceCheckEdit";
            this.StartServiceCheckEdit.Properties.Caption = "Iniciar servicio";
            this.StartServiceCheckEdit.Size = new System.Drawing.Size(264, 19);
            this.StartServiceCheckEdit.TabIndex = 0;
            // 
            // TelemetryWizardPage
            // 
            this.TelemetryWizardPage.Controls.Add(this.labelControl1);
            this.TelemetryWizardPage.Controls.Add(this.TelemetryCheckEdit);
            this.TelemetryWizardPage.DescriptionText = "Información sobre la recolección de datos estadísticos del sistema";
            this.TelemetryWizardPage.Name = "TelemetryWizardPage";
            this.TelemetryWizardPage.Size = new System.Drawing.Size(768, 291);
            this.TelemetryWizardPage.Text = "Telemetria";
            this.TelemetryWizardPage.PageValidating += new DevExpress.XtraWizard.WizardPageValidatingEventHandler(this.TelemetryWizardPage_PageValidating);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(10, 10);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(10);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(534, 65);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = resources.GetString("labelControl1.Text");
            // 
            // TelemetryCheckEdit
            // 
            this.TelemetryCheckEdit.Location = new System.Drawing.Point(10, 88);
            this.TelemetryCheckEdit.MenuManager = this.RibbonControl;
            this.TelemetryCheckEdit.Name = "TelemetryCheckEdit";
            this.TelemetryCheckEdit.Properties.Caption = "Habilitar recolección de estadísticas";
            this.TelemetryCheckEdit.Size = new System.Drawing.Size(264, 19);
            this.TelemetryCheckEdit.TabIndex = 1;
            // 
            // xANC740010
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 516);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("xANC740010.IconOptions.Icon")));
            this.Name = "xANC740010";
            this.Text = "Asistente de servicio";
            this.Load += new System.EventHandler(this.xANC740010_Load);
            ((System.ComponentModel.ISupportInitialize)(this.RibbonControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ClientPanel)).EndInit();
            this.ClientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GeneralSmallImageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RepositoryItemProgressBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.WizardControl)).EndInit();
            this.WizardControl.ResumeLayout(false);
            this.ConfigWizardPage.ResumeLayout(false);
            this.completionWizardPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.StartServiceCheckEdit.Properties)).EndInit();
            this.TelemetryWizardPage.ResumeLayout(false);
            this.TelemetryWizardPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TelemetryCheckEdit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

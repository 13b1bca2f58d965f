/*
 * Holds the working methods of an installation wizard form that sets up a background service and
 * its schedule. User lists are loaded, and each long install step is reported by firing _CallBack
 * events whose StepCustom code (SHOW_LOADING, HIDE_LOADING, ERROR, FINISHED and others) tells the
 * handler what to show. A first run stops the service, closes the monitor, saves the
 * configuration, copies files, downloads catalogs and PHP resources, checks every permitted
 * project, and reinstalls the service. A later run only saves, copies the configuration files and
 * rechecks. ConfigurationInfo is reloaded from file at several steps, and wizard controls are
 * changed through Invoke when called off the UI thread.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.Base;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service;
using LORVAVEX.MINETRA.WinForms;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.Classes;
using static LORVAVEX.PROCNASA.GLOBAL;
using SATProcessCore.BusinessLayer;
using SATProcessCore.BusinessLayer.Configuration.Service;
using SATProcessCore.BusinessLayer.PHPCFDI;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.BusinessLayer.Service;
using SATProcessCore.DataLayer.Permissions;
using SATProcessCore.EntityObjects.Configuration.Service;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessCore.Global;
using SATProcessCore.Properties;
using SATProcessWinForm.Classes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using PHPCFDI_BAL = SATProcessCore.BusinessLayer.PHPCFDI.CLS_PHPCFDI_BAL;
namespace SATProcessWinForm.Forms.Asistente
{
    public partial class xSPC500010 : eBookGeneralRibbonForm
    {
        #region Metodos

        /// <summary>
        /// Fills the user lookup from the database table and preselects the configured user's
        /// initials when a user name is already stored.
        /// </summary>
        void LoadUsers()
        {
            try
            {
                DataTable usersTable = CLS_USUARIO.GetAllUsuarioDbPass();
                // Clearing DataSource before assigning the new table makes the lookup rebind even
                // when it already points at a table.
                MinetraUserLookUpEdit.Properties.DataSource = null;
                MinetraUserLookUpEdit.Properties.DataSource = usersTable;
                MinetraUserLookUpEdit.Refresh();
                if (!string.IsNullOrEmpty(ConfigurationInfo.MinetraUserName))
                    MinetraUserLookUpEdit.EditValue = ConfigurationInfo.MinetraUserInitials;
            }
            catch (Exception ex)
            {
                // Only the message is kept, with the method name as a prefix; the caller gets a
                // new plain Exception.
                throw new Exception("LoadUsers: " + ex.Message);
            }
        }

        /// <summary>
        /// Unlike LoadUsers, failures are not thrown: they are reported as an ERROR event, and
        /// HIDE_LOADING is fired in every case so the loading indicator never stays up.
        /// </summary>
        void LoadUsersWindows()
        {
            try
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_LOADING", MssgGral = "Espere un momento", MssgDet = "Cargando usuarios..." });

                List<string> users = Funciones.GetWindowsUsersNames();

                // The list of names travels in Obj, so the LOAD_USERS handler must cast it back to
                // a list of strings.
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "LOAD_USERS", Obj = users });
            }
            catch (Exception ex)
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "ERROR", MssgError = "LoadUsersWindows: " + ex.Message });
            }
            finally
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "HIDE_LOADING" });
            }
        }

        /// <summary>
        /// Same loading and error pattern as LoadUsersWindows, but the single current user name is
        /// passed in StrValue under LOAD_CURRENT_USER.
        /// </summary>
        void LoadCurrentUserWindows()
        {
            try
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_LOADING", MssgGral = "Espere un momento", MssgDet = "Cargando usuario..." });

                string user = Funciones.GetWindowsCurrentUserName();

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "LOAD_CURRENT_USER", StrValue = user });
            }
            catch (Exception ex)
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "ERROR", MssgError = "LoadCurrentUserWindows: " + ex.Message });
            }
            finally
            {
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "HIDE_LOADING" });
            }
        }

        #region Carga

        /// <summary>
        /// Reads the configuration back from file, so it installs what Save last wrote rather than
        /// the form's in-memory values. It then sets the static path and service type used by the
        /// general functions class before installing.
        /// </summary>
        void InstallService()
        {
            ConfigurationInfo = ConfigurationBAL.LoadFromFile();
            CLS_GeneralFunctions_BAL.servicePath = ConfigurationInfo.InstallationPath;
            // Enum.GetName turns the stored numeric service type into its member name; a value
            // that matches no member yields null.
            CLS_GeneralFunctions_BAL.TipoServicio = Enum.GetName(typeof(SATProcessCore.EntityObjects.Enums.eServiceType), ConfigurationInfo.ServiceType);
            CLS_GeneralFunctions_BAL.InstallService();
        }

        /// <summary>
        /// Sets the shared static service path before starting, because the start call reads it
        /// from there rather than taking a parameter.
        /// </summary>
        void StartService()
        {
            try
            {
                CLS_GeneralFunctions_BAL.servicePath = ConfigurationInfo.InstallationPath;
                CLS_GeneralFunctions_BAL.StartService();
            }
            catch (Exception ex)
            {
                throw new Exception("StartService: " + ex.Message);
            }
        }

        #endregion

        #region Instalación

        /// <summary>
        /// Runs the full first-time installation in a fixed order: the service is stopped and the
        /// monitor closed before files in the installation folder are overwritten. Configuration is
        /// saved before copying so the copied configuration file is current, and the old service is
        /// uninstalled just before the new install. Errors are stored in ErrorMessage instead of
        /// being thrown, so the caller learns of failure only through that field and
        /// InstallCompleted staying false.
        /// </summary>
        void ProcessService()
        {
            try
            {
                //Verificar si el servicio existe
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_LOADING", MssgGral = "Espere un momento", MssgDet = "Deteniendo servicios..." });

                // Verificamos si el servicio está instalado y en ejecución para detenerlo
                if (CLS_GeneralFunctions_BAL.IsServiceInstalled() && CLS_GeneralFunctions_BAL.IsServiceRunning())
                    CLS_GeneralFunctions_BAL.StopService();

                // Any monitor process still running would hold files in the installation folder
                // that the copy step below overwrites.
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_LOADING", MssgGral = "Espere un momento", MssgDet = "Cerrando Monitor SAT" });

                //Verifica si hay una instancia corriendo del monitor!
                VerificarSiExistMonitorRunning();

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_LOADING", MssgGral = "Espere un momento", MssgDet = "Guardando configuración..." });

                //Guardar Configuracion
                if (!Save())
                    return;

                // Copying uses the installation path that Save has just written to the
                // configuration file.
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_LOADING", MssgGral = "Espere un momento", MssgDet = "Copiando archivos..." });

                //Copiar Executable y archivos necesarios
                CopiarArchivosServicio();

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_LOADING", MssgGral = "Espere un momento", MssgDet = "Descargando Catalogos..." });

                //Descargar catálogos
                var installSrvBal = new CLS_InstallBooksDefaultService_BAL(string.Empty);
                installSrvBal.DownloadDefaultCatalogs();

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_LOADING", MssgGral = "Espere un momento", MssgDet = "Verificando recurso PHPCFDI..." });

                // Verificar y descargar archivos PHP y a la vez generar el archivo de versiones si no existe
                DownloadAndExtractPHPCFDIFiles();

                // The loading overlay is hidden here because the per-project checks open their own
                // progress window for each project.
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "HIDE_LOADING" });

                //Ejecutar Chk a cada libro
                RunCHKPerConfiguredProject();

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_LOADING", MssgGral = "Espere un momento", MssgDet = "Instalando servicio..." });

                // Una vez terminado se instala el servicio
                if (CLS_GeneralFunctions_BAL.IsServiceInstalled())
                    CLS_GeneralFunctions_BAL.UninstallService();

                // InstallService reloads the configuration and sets the service path and type
                // itself before installing.
                InstallService();

                // Marks the wizard so a later run through InstallOrConfigureService takes the
                // lighter reconfiguration branch.
                InstallCompleted = true;

                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "FINISHED", MssgGral = "Configuración completada" });
            }
            catch (Exception ex)
            {
                ErrorMessage = "ProcessService: " + ex.Message;
            }
            finally {
                // Fired even after FINISHED or an error, so the overlay is always hidden; earlier
                // steps may already have hidden it.
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "HIDE_LOADING" });
            }

        }

        /// <summary>
        /// Copies every file listed for this program in the products XML, then the fixed .sys, .cfg
        /// and service configuration files, from the application's base folder into the
        /// installation folder. The folder is created first if needed.
        /// </summary>
        void CopiarArchivosServicio()
        {
            try
            {
                string pathToBase = AppDomain.CurrentDomain.BaseDirectory;

                // Obtener los datos de los srchivos por copiar
                var listOfFiles = CLS_ProductsDLL.LoadXML().FindAll(x => x.NameSatelite.Equals(Resources.ProgramName, StringComparison.CurrentCultureIgnoreCase));

                // Configuration is reloaded so the target folder is the installation path Save has
                // just written.
                if (listOfFiles != null && listOfFiles.Count >= 0)
                {
                    // Cargar Configuracion para obtener ruta de instalación
                    ConfigurationInfo = ConfigurationBAL.LoadFromFile();

                    // Verificar existencia de carpeta de servicio y si no está, se crea.
                    if (!Directory.Exists(ConfigurationInfo.InstallationPath))
                        Directory.CreateDirectory(ConfigurationInfo.InstallationPath);

                    // Hacer la copia de archivos que no existan.
                    foreach (var sateliteInfo in listOfFiles)
                    {
                        // Each listed file is looked up by its NameDll in the running
                        // application's base folder.
                        var pathOfFile = Path.Combine(pathToBase, sateliteInfo.NameDll);

                        CopiarArchivo(sateliteInfo.NameDll, pathOfFile, ConfigurationInfo.InstallationPath);
                    }

                    // Copiar archivo Lorvavex.sys
                    var LorvavexSysFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lorvavex.sys");
                    CopiarArchivo("Lorvavex.sys", LorvavexSysFile, ConfigurationInfo.InstallationPath);

                    // Copiar archivo Projects.sys
                    var ProjectsSysFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Projects.sys");
                    CopiarArchivo("Projects.sys", ProjectsSysFile, ConfigurationInfo.InstallationPath);

                    // Copiar archivo Permisos.cfg
                    var PermisosCFGFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Permisos.cfg");
                    CopiarArchivo("Permisos.cfg", PermisosCFGFile, ConfigurationInfo.InstallationPath);

                    // Copiar archivo de configuración del servicio
                    var ConfigFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SATProcessCore.Properties.Settings.Default.ServiceConfigurationFileName);
                    CopiarArchivo(SATProcessCore.Properties.Settings.Default.ServiceConfigurationFileName, ConfigFile, ConfigurationInfo.InstallationPath);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CopiarArchivosServicio: " + ex.Message);
            }
        }

        /// <summary>
        /// Copies one file into PathDestiny under FileName, replacing any file already there. A
        /// missing source is skipped silently, so an absent file does not stop the rest of the
        /// copies.
        /// </summary>
        void CopiarArchivo(string FileName, string PathOrigin, string PathDestiny)
        {

            if (File.Exists(PathOrigin))
            {
                var pathFileDestiny = Path.Combine(PathDestiny, FileName);
                File.Copy(PathOrigin, pathFileDestiny, true);
            }
        }

        /// <summary>
        /// Makes sure the PHP resource exists under the installation path. When the PHP runtime or
        /// its scripts are missing, the zip is downloaded, extracted from the path the download
        /// returns, and a scripts version file is created. Otherwise only the scripts are updated.
        /// A redistributable warning is shown as SHOW_INFO and does not stop the install.
        /// </summary>
        void DownloadAndExtractPHPCFDIFiles()
        {
            try
            {
                var phpBal = new PHPCFDI_BAL(ConfigurationInfo.InstallationPath, false);

                if (!phpBal.VerifyIfPhpAndScriptsExist())
                {
                    _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_LOADING", MssgGral = "Verificando recurso PHPCFDI...", MssgDet = "Descargando recurso..." });

                    var newPath = phpBal.DownloadZipResource();

                    _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_LOADING", MssgGral = "Verificando recurso PHPCFDI...", MssgDet = "Extrayendo recurso..." });

                    phpBal.DescompressZip(newPath);

                    _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_LOADING", MssgGral = "Verificando recurso PHPCFDI...", MssgDet = "Asignando version..." });

                    phpBal.CreateScriptsVersion();
                }
                else
                {
                    _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_LOADING", MssgGral = "Verificando recurso PHPCFDI...", MssgDet = "Actualizando scripts..." });

                    phpBal.UpdateScripts();
                }

                // A blank result means nothing more is needed; any other text is a message for the
                // user.
                string needRedistError = phpBal.VerifyIfPHPNeedRedistPackage();

                if (!string.IsNullOrWhiteSpace(needRedistError))
                {
                    _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOW_INFO", MssgGral = needRedistError });
                }
            }
            catch (Exception ex)
            {
                // Unlike the other wrappers, the inner exception is kept, so the original stack
                // trace survives.
                throw new Exception("DownloadAndExtractPHPCFDIFiles: " + ex.Message, ex);
            }
            finally
            {
                // Always hides the overlay, including on the success path, before the caller fires
                // its next step.
                _CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "HIDE_LOADING" });
            }
        }

        /// <summary>
        /// Finds processes by the fixed monitor process name and kills those whose window title, up
        /// to the first '|', compares equal to the form's Tag.
        /// </summary>
        void VerificarSiExistMonitorRunning()
        {
            var MonitorInstances = Process.GetProcessesByName("SATProcess");

            foreach (var item in MonitorInstances)
            {
                // Split always returns at least one element, so title[0] exists even for an empty
                // title or one without '|'; for example "A|B" gives "A".
                string[] title = item.MainWindowTitle.Split('|');

                if (Tag == title[0])
                    item.Kill();
            }
        }

        /// <summary>
        /// Runs the structure check for every project the current user may access according to
        /// Permisos.cfg in the installation folder. For each project the global system connection
        /// string is switched to that project's book database while a progress window bound to the
        /// check's ProgressTable is shown. The check runs on the calling thread, so each project
        /// completes before the next starts.
        /// </summary>
        void RunCHKPerConfiguredProject()
        {
            // These stay at 0 and empty if the failure happens before the first project is
            // reached, for example while reading permissions.
            int ID = 0;
            string projectName = string.Empty;

            //Obtenemos la lista de libros configurados!
            string ConnectionStringOriginal = CONFIG.SystemConnectionString;

            try
            {
                IPermissions pjInstance = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance();

                //Obtenemos configuración y rutas
                string PermissionsPath = System.IO.Path.Combine(ConfigurationInfo.InstallationPath, "Permisos.cfg");

                // Permissions are looked up by the logged-in user's initials, so only that user's
                // projects are checked.
                ProjectPermission permissions = pjInstance.GetByUserInitials(gUsuario.Iniciales, PermissionsPath);

                foreach (var config in permissions.Projects)
                {
                    var audBal = new CHKAuditaNET
                    {
                        EBookConnectionString = config.EbookConnectionString,
                        PasswordConnectionString = config.PasswordConnectionString,
                        EstuderConnectionString = config.EstuderConnectionString,
                        ProjectID = config.Id
                    };
                    // The global connection string is changed here and put back only in the
                    // finally block, so any code reading it during the loop sees the current
                    // project's database.
                    CONFIG.SystemConnectionString = config.EbookConnectionString;
                    ID = config.Id;
                    projectName = config.Name;

                    //Ensamblar estructuras necesarias!
                    using (var progressForm = new xFrmProgress(audBal.ProgressTable))
                    {
                        // The title shows the project's id and name, for example "Verificando
                        // proyecto: [3 - Ventas]" for project 3 named Ventas.
                        progressForm.Text = String.Format("Verificando proyecto: [{0} - {1}]", config.Id, config.Name);
                        progressForm.Show();

                        // Runs synchronously; the using block disposes the progress window even if
                        // this call throws.
                        audBal.ExecuteAssemblyBookStructure();

                        progressForm.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // ID and projectName name the project whose check failed.
                throw new Exception(String.Format("RunCHKPerConfiguredProject:\r\n\r\nError en Projecto {0} con ID {1}\r\n\r\n{2}", projectName, ID, ex.Message), ex);
            }
            finally
            {
                // The original connection string is restored whether the checks succeed or fail.
                CONFIG.SystemConnectionString = ConnectionStringOriginal;
            }
        }

        /// <summary>
        /// Rebuilds the scheduled task list from scratch on every call, so clearing a check box
        /// removes that task from the saved configuration. Each checked option adds one task that
        /// keeps only the time of day from its editor, plus a fixed key and three retries with a
        /// RetryTime of 60. The method returns true once everything is written; any failure is
        /// rethrown with a Save prefix and the inner exception.
        /// </summary>
        bool Save()
        {
            try
            {
                #region : Establecer parámetros según especificaciones en csv
                // Replacing the list, rather than adding to it, keeps repeated saves from
                // duplicating tasks.
                ConfigurationInfo.Tasks = new List<CLS_Task_Info>();
                CLS_Task_Info taskInfo = null;

                #region Descarga Diaria
                if (DailyCheckEdit.Checked)
                {
                    // The date part is the same constant for every task; only hour, minute and
                    // second come from the time editor.
                    taskInfo = new CLS_Task_Info("Descarga Diaria", new DateTime(2000, 1, 1, DailyDateEdit.Time.Hour, DailyDateEdit.Time.Minute, DailyDateEdit.Time.Second), SATProcessCore.EntityObjects.Enums.eProcessType.DailyDownload);
                    // Convert.ToInt32 turns a null EditValue into 0 and throws on text that is not
                    // a number.
                    taskInfo.DaysAgo = Convert.ToInt32(DailySpinEdit.EditValue);
                    taskInfo.Key = "bb8ce035-1e10-4956-bb29-5bd654c6dcd8";
                    taskInfo.Retries = 3;
                    taskInfo.RetryTime = 60;
                    ConfigurationInfo.Tasks.Add(taskInfo);
                }
                #endregion

                #region Repaso Semanal
                if (WeeklyCheckEdit.Checked)
                {
                    // Only one weekday is scheduled, taken from the combo's selected index cast to
                    // DayOfWeek: index 0 is Sunday and index 1 is Monday.
                    DayOfWeek[] daysOfWeek = new DayOfWeek[] { (DayOfWeek)WeekDayscheckedComboBoxEdit.SelectedIndex };
                    taskInfo = new CLS_Task_Info("Repaso Semanal", new DateTime(2000, 1, 1, WeeklyDateEdit.Time.Hour, WeeklyDateEdit.Time.Minute, WeeklyDateEdit.Time.Second), SATProcessCore.EntityObjects.Enums.eProcessType.WeeklyRevision, daysOfWeek);
                    taskInfo.Key = "4231b971-0846-42c9-800e-5a84c4c75827";
                    taskInfo.Retries = 3;
                    taskInfo.RetryTime = 60;
                    ConfigurationInfo.Tasks.Add(taskInfo);
                }
                #endregion

                #region Repaso Mensual
                if (MonthlyCheckEdit.Checked)
                {
                    // A single day of the month is scheduled; a null editor value converts to 0.
                    int[] daysOfMonth = new int[] { Convert.ToInt32(DaysOfMonthDateEdit.EditValue) };
                    taskInfo = new CLS_Task_Info("Repaso Mensual", new DateTime(2000, 1, 1, MonthlyDateEdit.Time.Hour, MonthlyDateEdit.Time.Minute, MonthlyDateEdit.Time.Second), SATProcessCore.EntityObjects.Enums.eProcessType.MonthlyRevision, daysOfMonth);
                    taskInfo.Key = "00801811-e7da-4284-b749-9bd0c7844d87";
                    taskInfo.Retries = 3;
                    taskInfo.RetryTime = 60;
                    ConfigurationInfo.Tasks.Add(taskInfo);
                }
                #endregion

                #region Verificación de Cancelados
                if (CanceledCheckEdit.Checked)
                {
                    taskInfo = new CLS_Task_Info("Verificacion Cancelados", new DateTime(2000, 1, 1, CanceledDateEdit.Time.Hour, CanceledDateEdit.Time.Minute, CanceledDateEdit.Time.Second), SATProcessCore.EntityObjects.Enums.eProcessType.VerifyCanceledCFDI);
                    taskInfo.Key = "c9ec27dc-3a6c-40af-a06f-813041d5fd6c";
                    taskInfo.Retries = 3;
                    taskInfo.RetryTime = 60;
                    ConfigurationInfo.Tasks.Add(taskInfo);
                }
                #endregion

                #region Cuadres Globales
                if (CuadresCheckEdit.Checked)
                {
                    taskInfo = new CLS_Task_Info("Cuadres Globales", new DateTime(2000, 1, 1, CuadresDateEdit.Time.Hour, CuadresDateEdit.Time.Minute, CuadresDateEdit.Time.Second), SATProcessCore.EntityObjects.Enums.eProcessType.CuadresGlobales);
                    taskInfo.Key = "178cb3b0-9b6c-41d0-bd45-da5d8a59c301";
                    taskInfo.Retries = 3;
                    taskInfo.RetryTime = 60;
                    ConfigurationInfo.Tasks.Add(taskInfo);
                }
                #endregion

                #region Cierres Mensuales
                if (MonthlyClosingsCheckEdit.Checked)
                {
                    // This task always runs at midnight; only its day of the month comes from the
                    // form, set below after construction.
                    taskInfo = new CLS_Task_Info("Cierres Mensuales", new DateTime(2000, 1, 1, 0, 0, 0), SATProcessCore.EntityObjects.Enums.eProcessType.MonthlyClosingsValidation);
                    taskInfo.Key = "d900bd82-811d-49dc-8684-5a23b4abcaae";
                    taskInfo.Retries = 3;
                    taskInfo.RetryTime = 60;
                    taskInfo.DaysOfMonth = new int[] { Convert.ToInt32(DayVerificationOfMonthlyClosingsDateEdit.EditValue) };
                    ConfigurationInfo.Tasks.Add(taskInfo);
                }
                #endregion

                #endregion
                #region : Guardar Configuraciones
                // The writes below happen in order and are not undone on failure: if a later one
                // throws, the settings saved here stay changed.
                SATProcessCore.Properties.Settings.Default.SourcePermissionsData = ConfigurationInfo.SourceData;

                SATProcessCore.Properties.Settings.Default.Save();

                projectPermission.UserInitials = ConfigurationInfo.MinetraUserInitials;
                // The cast throws InvalidCastException if the grid's DataSource is not a list of
                // Project.
                projectPermission.Projects = (List<SATProcessCore.EntityObjects.Permissions.Project>)ProjectsGridControl.DataSource;

                PermissionInstance.Save(projectPermission);

                _ProjectConfiguration.SendStatistics = TelemetryCheckEdit.Checked;

                // Writes both the task configuration and the project configuration, including the
                // telemetry flag just set.
                ConfigurationBAL.SaveToFile(ConfigurationInfo, _ProjectConfiguration);
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Save: " + ex.Message + " ", ex);
            }
        }

        #endregion

        /// <summary>
        /// Enables or disables Back, Next and Cancel on the telemetry page together. When called
        /// from a worker thread it re-runs the assignment on the UI thread through Invoke and
        /// returns, because WinForms controls may only be changed on the thread that created them.
        /// </summary>
        void SetButtonsStatus(bool enabled)
        {
            if (WizardPageTelemetry.InvokeRequired)
            {
                WizardPageTelemetry.Invoke(new Action(() => 
                {
                    WizardPageTelemetry.AllowBack =
                    WizardPageTelemetry.AllowNext =
                    WizardPageTelemetry.AllowCancel = enabled;
                }));
                return;
            }
            WizardPageTelemetry.AllowBack =
            WizardPageTelemetry.AllowNext =
            WizardPageTelemetry.AllowCancel = enabled;
        }

        /// <summary>
        /// Moves the wizard to its completion page, marshalling to the UI thread through Invoke
        /// when called from another thread.
        /// </summary>
        void GoToCompletionPage()
        {
            if (WizardPageCompletion.InvokeRequired)
            {
                WizardPageCompletion.Invoke(new Action(() => {
                    InstallationWizardControl.SelectedPage = WizardPageCompletion;
                }));
                return;
            }
            InstallationWizardControl.SelectedPage = WizardPageCompletion;
        }

        /// <summary>
        /// Entry point for the install work: it disables the wizard buttons, runs either the full
        /// install or the lighter reconfiguration, then always re-enables the buttons and moves to
        /// the completion page. Errors are not rethrown; they end up in ErrorMessage for the
        /// completion page to use.
        /// </summary>
        void InstallOrConfigureService()
        {

            try
            {
                SetButtonsStatus(false);

                if (!InstallCompleted)
                {
                    ProcessService();
                }
                else
                {
                    // Origin and destination are worked out before Save, but the destination uses
                    // the installation path already held in ConfigurationInfo.
                    string configMonitorOrigin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Resources.ConfigMonitorSatFileName);
                    string configMonitorDestiny = Path.Combine(ConfigurationInfo.InstallationPath, Resources.ConfigMonitorSatFileName);
                    string permissionsOrigin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Permisos.cfg");
                    string permissionsDestiny = Path.Combine(ConfigurationInfo.InstallationPath, "Permisos.cfg");

                    bool success = Save();

                    if (success)
                    {
                        #region : Copiar configuraciones y verificar proyectos
                        // Comparing upper-cased paths skips the copy when source and target are
                        // the same file; for example "C:\App\x.cfg" and "c:\app\x.cfg" match, and
                        // File.Copy onto the same file would throw.
                        if (!configMonitorOrigin.ToUpper().Equals(configMonitorDestiny.ToUpper()))
                            File.Copy(configMonitorOrigin, configMonitorDestiny, true);

                        if (!permissionsOrigin.ToUpper().Equals(permissionsDestiny.ToUpper()))
                            File.Copy(permissionsOrigin, permissionsDestiny, true);

                        // Projects are rechecked after the permissions file is copied, because the
                        // check reads Permisos.cfg from the installation folder.
                        RunCHKPerConfiguredProject();
                        DownloadAndExtractPHPCFDIFiles();
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept; errors from ProcessService never reach here because
                // that method stores its own ErrorMessage.
                ErrorMessage = ex.Message;
            }
            finally
            {
                // Runs whether the work succeeded or failed, so the wizard never stays locked.
                SetButtonsStatus(true);
                GoToCompletionPage();
            }
        }

        #endregion

        /// <summary>
        /// Follows the standard form dispose pattern: designer components are released only on an
        /// explicit dispose, before the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }
    }
}

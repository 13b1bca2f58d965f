/*
 * Syncs the current user's corporate requests into the user-request store on a worker thread,
 * reporting progress through a background callback. Load creates the business objects, callback
 * and splash. The Sincronizar button starts LoadSolicitud through CallBack.RunMethod.
 * LoadSolicitud fires SHOW_LOADING, ERROR and HIDE_LOADING events, which GralCallback turns into
 * splash and message changes. The inherited bEnableEvents flag is shared by the click handler and
 * GralCallback to block a second sync while one is running.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.WinForms;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.Controls;
using static LORVAVEX.PROCNASA.GLOBAL;
using SATProcessCore.BusinessLayer.SATWSProcess;
using SATProcessCore.DataLayer.SATWSProcess.Entities;
using System;
using System.Data;
using System.Windows.Forms;

namespace SATProcessWinForm.Forms.Asistente
{
    public partial class xSPA100010 : eBookGeneralRibbonForm
    {
        /// <summary>
        /// Raises GralCallBack for every response fired from the worker thread.
        /// </summary>
        CLS_BackgroundCallBack CallBack;
        CTRL_LoadingSplash Splash;
        CLS_Solicitud_BAL SolicitudesBAL;
        CLS_SolicitudUsuario_BAL SolicitudesUsuarioBAL;

        public xSPA100010()
        {
            InitializeComponent();
            FormNameBarStaticItem.Caption = Name;
        }

        private void xSPA100010_Load(object sender, EventArgs e)
        {
            SolicitudesUsuarioBAL = new CLS_SolicitudUsuario_BAL(CONFIG.SystemConnectionString);
            SolicitudesBAL = new CLS_Solicitud_BAL(CONFIG.SystemConnectionString);

            CallBack = new CLS_BackgroundCallBack();
            // Progress splash centred over this form, shown and hidden only by GralCallback.
            Splash = new CTRL_LoadingSplash(this, CTRL_LoadingSplash.eLoadingType.Progress, HorzAlignment.Center);

            // Load must run before the button is used, because CallBack and both business objects
            // stay null until here.
            CallBack.GralCallBack += GralCallback;
        }

        private void GralCallback(object sender, CLS_BackgroundResponse e)
        {
            try
            {
                switch (e.Response.StepCustom)
                {
                    case "SHOW_LOADING":
                        // Keeps events disabled while the splash is up; a repeated SHOW_LOADING
                        // only replaces the caption and description.
                        bEnableEvents = false;
                        if (!Splash.Visible)
                            Splash.Visible = true;
                        Splash.SetCaption(e.Response.MssgGral);
                        Splash.SetDescription(e.Response.MssgDet);
                        break;
                    case "HIDE_LOADING":
                        bEnableEvents = true;
                        if (Splash.Visible)
                            Splash.Visible = false;
                        break;
                    case "ERROR":
                        // ERROR re-enables events but leaves the splash visible; the worker's
                        // finally block sends HIDE_LOADING afterwards.
                        bEnableEvents = true;
                        MessageBox.Show(e.Response.MssgError, @"Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case "SAVE_SOLICITUD":
                        break;
                    case "SAVE_SOLICITUD_SAT":
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"GralCallback: " + ex.Message, @"Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void SincronizarbarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Re-entry guard: a click during a sync returns at once, and the flag becomes true
            // again only through HIDE_LOADING or ERROR.
            if (!bEnableEvents) return;
            bEnableEvents = false;

            try
            {
                CallBack.RunMethod(new System.Threading.Thread(LoadSolicitud));
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"SincronizarbarButtonItem_ItemClick: " + ex.Message, @"Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void LoadSolicitud()
        {
            try
            {
                DataTable dt=null;
                CallBack.FireEvent(new CLS_BackgroundResponseInfo() { StepCustom = "SHOW_LOADING", MssgGral = "Espere un momento", MssgDet = "Cargando solicitudes..." });
                // Both steps are keyed by the current user's initials, and the table read here is
                // passed unchanged to the save.
                dt = SolicitudesUsuarioBAL.GetSolicitudesCorp(gUsuario.Iniciales);
                CallBack.FireEvent(new CLS_BackgroundResponseInfo() { StepCustom = "SHOW_LOADING", MssgGral = "Espere un momento", MssgDet = "Sincronizando solicitudes..." });
                SolicitudesUsuarioBAL.SaveSolicitudUsuario(dt, gUsuario.Iniciales);
            }
            catch (Exception ex)
            {
                // A failure in either the read or the save becomes one ERROR event prefixed
                // "LoadData: ".
                CallBack.FireEvent(new CLS_BackgroundResponseInfo() { StepCustom = "ERROR", MssgError = "LoadData: " + ex.Message });
            }
            finally
            {
                // Runs after success or failure alike, so after an error the user sees the warning
                // and then "Proceso Finalizado."
                CallBack.FireEvent(new CLS_BackgroundResponseInfo() { StepCustom = "HIDE_LOADING" });
                MessageBox.Show(@"Proceso Finalizado.", @"Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}

using ServerZeroCore.EntityObjects;
using SATProcessCore.Global;
using SATProcessCore.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LORVAVEX.MINETRA.CoreFoundation.Common.BusinessLayer
{
    /// <summary>
    /// Inicio de un proceso que al terminar envía su resumen.
    /// </summary>
    public class CLS_StartProcess_Info
    {
        public DateTime StartDate { get; set; }
    }

    /// <summary>
    /// Resultado de un proceso para su aviso: título, descripción, un dato y una fila por detalle (por ejemplo, cada
    /// descarga fallida: proyecto, documento, error, fecha y mensaje técnico).
    /// </summary>
    public class CLS_ResultadoProceso_Info
    {
        public class CLS_FieldRelation_Info
        {
            public string DetData0 { get; set; }
            public string DetData1 { get; set; }
            public string DetData2 { get; set; }
            public string DetData3 { get; set; }
            public string DetData4 { get; set; }
        }

        /// <summary>Clave del proceso (por ejemplo DOWNLOAD_CENTER).</summary>
        public string ProcessKey { get; private set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        public string Data0 { get; set; }
        public bool SuccessExecution { get; set; }
        public List<CLS_FieldRelation_Info> FieldsRelations { get; set; } = new List<CLS_FieldRelation_Info>();

        public CLS_ResultadoProceso_Info(string ProcessKey)
        {
            this.ProcessKey = ProcessKey;
        }
    }

    /// <summary>
    /// Avisos por correo de los procesos del servicio, con la cuenta y los destinatarios de Settings.Notification*.
    /// Un aviso que no sale se registra en la bitácora y no detiene el proceso.
    /// </summary>
    public class CLS_Notifications_BAL
    {
        public CLS_StartProcess_Info StartProcess()
        {
            return new CLS_StartProcess_Info { StartDate = Funciones.GetDateTimeNow() };
        }

        /// <summary>
        /// Envía el resumen del proceso: su título, descripción, duración y una línea por detalle.
        /// </summary>
        public bool EndProcess(CLS_StartProcess_Info StartProcess, CLS_ResultadoProceso_Info Resultado)
        {
            StringBuilder body = new StringBuilder();
            body.AppendLine(Resultado.Description);
            body.AppendLine(string.Format("Proceso {0}: {1}. Inicio {2:dd-MM-yyyy HH:mm:ss}, fin {3:dd-MM-yyyy HH:mm:ss}.", Resultado.ProcessKey,
                Resultado.SuccessExecution ? "terminado" : "con error", StartProcess.StartDate, Funciones.GetDateTimeNow()));
            foreach (CLS_ResultadoProceso_Info.CLS_FieldRelation_Info field in Resultado.FieldsRelations ?? new List<CLS_ResultadoProceso_Info.CLS_FieldRelation_Info>())
            {
                body.AppendLine(string.Join(" | ", new[] { field.DetData0, field.DetData1, field.DetData2, field.DetData3, field.DetData4 }.Where(x => !string.IsNullOrEmpty(x))));
            }
            return Send(Resultado.Caption ?? Resultado.ProcessKey, body.ToString());
        }

        /// <summary>
        /// Envía un aviso a los destinatarios configurados; false si no hay destinatarios o no salió.
        /// </summary>
        public bool Send(string Subject, string Body)
        {
            if (string.IsNullOrWhiteSpace(Settings.Default.NotificationReceivers))
                return false;
            try
            {
                CLS_EmailConfig_Info config = new CLS_EmailConfig_Info
                {
                    Server = Settings.Default.NotificationSmtpServer,
                    Port = Settings.Default.NotificationSmtpPort,
                    Login = Settings.Default.NotificationEmailAccount,
                    Password = Settings.Default.NotificationEmailPassword
                };
                return Funciones.SendMail(config, new CLS_EmailTemplate_Info { Subject = Subject, Body = Body, Receivers = Settings.Default.NotificationReceivers });
            }
            catch (Exception ex)
            {
                Funciones.Log("No se envió el aviso '" + Subject + "': " + ex.Message, "Notifications");
                return false;
            }
        }
    }
}

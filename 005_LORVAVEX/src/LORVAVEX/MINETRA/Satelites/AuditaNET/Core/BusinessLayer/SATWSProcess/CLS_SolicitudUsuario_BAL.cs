using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess
{
    /// <summary>
    /// Negocios de las solicitudes de descarga de los usuarios: las de la base corporativa (configuración
    /// MinetraCorp, CONFIG_CORP) y las de la base cuya cadena recibe.
    /// </summary>
    public class CLS_SolicitudUsuario_BAL
    {
        /// <summary>Cadena de conexión a la base donde se guardan las solicitudes.</summary>
        public string ConnectionString { get; set; }

        public CLS_SolicitudUsuario_BAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Solicitudes del usuario con esas iniciales en la base corporativa. La configuración corporativa se lee
        /// la primera vez que se necesita.
        /// </summary>
        public DataTable GetSolicitudesCorp(string iniciales)
        {
            if (string.IsNullOrWhiteSpace(CONFIG_CORP.SystemConnectionString))
                CONFIG_CORP.Read();
            return new CLS_SolicitudUsuario_DAL(CONFIG_CORP.SystemConnectionString).GetByUsuario(iniciales);
        }

        /// <summary>
        /// Guarda las solicitudes en la base de este objeto como del usuario con esas iniciales: agrega las nuevas
        /// y actualiza las que ya estaban.
        /// </summary>
        public void SaveSolicitudUsuario(DataTable solicitudes, string iniciales)
        {
            new CLS_SolicitudUsuario_DAL(ConnectionString).Save(solicitudes, iniciales);
        }

        /// <summary>
        /// Da su solicitud de usuario a cada solicitud del SAT de esta base que no la tiene (IdSolicitudUsuario vacío o
        /// sin renglón en dbSolicitudUsuario): una del usuario actual con el periodo y tipo de la del SAT, enlazada a ella.
        /// </summary>
        public void AsigSolicitudUsuariobySolcitudSAT()
        {
            DataTable sinUsuario = new DataTable();
            using (SqlDataAdapter adapter = new SqlDataAdapter("SELECT s.Id, s.IdSolicitudUsuario, s.FechaInicial, s.FechaFinal, s.TipoComprobante FROM dbSolicitudSAT s "
                + "WHERE s.IdSolicitudUsuario IS NULL OR s.IdSolicitudUsuario = '' OR NOT EXISTS (SELECT 1 FROM dbSolicitudUsuario u WHERE u.IdInterno = s.IdSolicitudUsuario)", ConnectionString))
                adapter.Fill(sinUsuario);

            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                foreach (DataRow row in sinUsuario.Rows)
                {
                    string idInterno = string.IsNullOrEmpty(row["IdSolicitudUsuario"] as string) ? Guid.NewGuid().ToString() : (string)row["IdSolicitudUsuario"];
                    using (SqlCommand command = new SqlCommand("INSERT INTO dbSolicitudUsuario (IdInterno, Usuario, FechaInicial, FechaFinal, TipoComprobante) VALUES (@IdInterno, @Usuario, @FechaInicial, @FechaFinal, @TipoComprobante); "
                        + "UPDATE dbSolicitudSAT SET IdSolicitudUsuario = @IdInterno WHERE Id = @Id", connection))
                    {
                        command.Parameters.AddWithValue("@IdInterno", idInterno);
                        command.Parameters.AddWithValue("@Usuario", gUsuario.Iniciales);
                        command.Parameters.AddWithValue("@FechaInicial", row["FechaInicial"]);
                        command.Parameters.AddWithValue("@FechaFinal", row["FechaFinal"]);
                        command.Parameters.AddWithValue("@TipoComprobante", row["TipoComprobante"]);
                        command.Parameters.AddWithValue("@Id", row["Id"]);
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Solicitudes del proyecto que ya tienen solicitudes del SAT y no están completadas.
        /// </summary>
        public List<CLS_SolicitudUsuario_Info> GetAllUserRequestWithoutCompleted(int IdProject)
        {
            return new CLS_SolicitudUsuario_DAL(ConnectionString).GetWithoutCompleted(IdProject);
        }

        /// <summary>
        /// Solicitudes hijas (ParentUserRequest) de la solicitud.
        /// </summary>
        public List<CLS_SolicitudUsuario_Info> GetChildUserRequests(string IdInterno)
        {
            return new CLS_SolicitudUsuario_DAL(ConnectionString).GetByParentUserRequest(IdInterno);
        }

        /// <summary>
        /// Solicitudes del proyecto con ese estatus.
        /// </summary>
        public List<CLS_SolicitudUsuario_Info> GetUserRequestsByStatus(int IdProject, CLS_SolicitudUsuario_Info.Estatus_Solicitud Estatus)
        {
            return new CLS_SolicitudUsuario_DAL(ConnectionString).GetByEstatus(IdProject, Estatus);
        }

        public CLS_SolicitudUsuario_Info GetEntityObjectByIdInterno(string IdInterno)
        {
            return new CLS_SolicitudUsuario_DAL(ConnectionString).GetEntityObjectByIdInterno(IdInterno);
        }

        public void Save(CLS_SolicitudUsuario_Info Info)
        {
            new CLS_SolicitudUsuario_DAL(ConnectionString).Save(Info);
        }
    }
}

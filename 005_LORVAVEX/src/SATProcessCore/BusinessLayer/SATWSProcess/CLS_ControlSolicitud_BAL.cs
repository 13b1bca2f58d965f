using System.Data.SqlClient;

namespace SATProcessCore.BusinessLayer.SATWSProcess
{
    /// <summary>
    /// Registro de las solicitudes del SAT que el servicio procesa (tabla dbControlSolicitud de la base del proyecto).
    /// </summary>
    public class CLS_ControlSolicitud_BAL
    {
        private readonly string ConnectionString;

        public CLS_ControlSolicitud_BAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Registra la solicitud del SAT de la solicitud de usuario.
        /// </summary>
        public void Registrar(string IdSolicitud, string IdSolicitudUsuario)
        {
            Execute("INSERT INTO dbControlSolicitud (IdSolicitud, IdSolicitudUsuario) VALUES (@IdSolicitud, @IdSolicitudUsuario)", IdSolicitud, IdSolicitudUsuario);
        }

        /// <summary>
        /// Quita el registro de la solicitud; no hace nada si no lo tiene.
        /// </summary>
        public void EliminarRegistro(string IdSolicitud)
        {
            Execute("DELETE FROM dbControlSolicitud WHERE IdSolicitud = @IdSolicitud", IdSolicitud, null);
        }

        private void Execute(string Sql, string IdSolicitud, string IdSolicitudUsuario)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = new SqlCommand(Sql, connection))
            {
                command.Parameters.AddWithValue("@IdSolicitud", IdSolicitud);
                command.Parameters.AddWithValue("@IdSolicitudUsuario", (object)IdSolicitudUsuario ?? System.DBNull.Value);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}

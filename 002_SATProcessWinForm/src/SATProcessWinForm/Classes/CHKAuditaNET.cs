using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace SATProcessWinForm.Classes
{
    /// <summary>
    /// Revisión (CHK) de la base de un proyecto para AuditaNET: prueba sus conexiones (eBook, contraseñas,
    /// Estuder) y crea en la base eBook los libros que faltan con los esquemas que trae el programa (carpeta sql).
    /// Cada paso queda como un renglón de ProgressTable (Paso, Descripcion, Estatus) en cuanto termina.
    /// </summary>
    public class CHKAuditaNET
    {
        #region Atributos
        /// <summary>
        /// Libros del eBook en el orden en que se crean (los libros se registran en dbMAESTRA).
        /// </summary>
        private static readonly string[] Books = { "dbMAESTRA", "gMaestraSAT", "gBitacoraSAT", "dbSolicitudSAT" };
        #endregion

        #region Properties
        public string EBookConnectionString { get; set; }
        public string PasswordConnectionString { get; set; }
        public string EstuderConnectionString { get; set; }
        public int ProjectID { get; set; }
        public DataTable ProgressTable { get; }
        #endregion

        #region Constructor
        public CHKAuditaNET()
        {
            ProgressTable = new DataTable("ProgressTable");
            ProgressTable.Columns.Add("Paso", typeof(int));
            ProgressTable.Columns.Add("Descripcion", typeof(string));
            ProgressTable.Columns.Add("Estatus", typeof(string));
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Prueba las conexiones y crea los libros que faltan; la primera falla detiene la revisión con su error.
        /// </summary>
        public void ExecuteAssemblyBookStructure()
        {
            CheckConnection("Conexión a la base eBook del proyecto " + ProjectID, EBookConnectionString);
            CheckConnection("Conexión a la base de contraseñas", PasswordConnectionString);
            CheckConnection("Conexión a la base Estuder", EstuderConnectionString);

            using (SqlConnection connection = new SqlConnection(EBookConnectionString))
            {
                connection.Open();
                foreach (string book in Books)
                {
                    Step("Libro " + book, () =>
                    {
                        if (TableExists(connection, book))
                            return "Existe";
                        string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", book + ".sql"));
                        new SqlCommand(schema, connection).ExecuteNonQuery();
                        return "Creado";
                    });
                }
            }
        }

        private void CheckConnection(string description, string connectionString)
        {
            // Un proyecto sin esa base en Projects.sys no la usa.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                AddRow(description, "Sin configurar");
                return;
            }
            Step(description, () =>
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                }
                return "Correcto";
            });
        }

        private static bool TableExists(SqlConnection connection, string table)
        {
            using (SqlCommand command = new SqlCommand("SELECT COUNT(*) FROM sys.tables WHERE name = @name", connection))
            {
                command.Parameters.AddWithValue("@name", table);
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        private void Step(string description, Func<string> action)
        {
            try
            {
                AddRow(description, action());
            }
            catch (Exception ex)
            {
                AddRow(description, "Error: " + ex.Message);
                throw new Exception(description + ": " + ex.Message, ex);
            }
        }

        private void AddRow(string description, string status)
        {
            ProgressTable.Rows.Add(ProgressTable.Rows.Count + 1, description, status);
        }
        #endregion
    }
}

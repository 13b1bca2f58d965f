using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;

namespace LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer
{
    /// <summary>
    /// Tipos de los valores de un renglón de libro.
    /// </summary>
    public class ModEnums
    {
        public enum FieldType
        {
            String = 0,
            Numeric = 1,
            Date = 2,
            Boolean = 3
        }
    }

    /// <summary>
    /// Valor (como texto) de un campo de libro y su tipo.
    /// </summary>
    public class CLS_FieldValues
    {
        public string Field { get; set; }
        public string Value { get; set; }
        public ModEnums.FieldType Type { get; set; }

        public CLS_FieldValues(string Field, string Value, ModEnums.FieldType Type)
        {
            this.Field = Field;
            this.Value = Value;
            this.Type = Type;
        }
    }

    /// <summary>
    /// Altas y cambios genéricos en los libros del eBook: la tabla física sale de dbMAESTRA y cada valor se
    /// convierte a su tipo y va como parámetro.
    /// </summary>
    public static class Functions
    {
        /// <summary>
        /// Agrega el renglón al libro; regresa su NUM_DOC.
        /// </summary>
        public static int InsertinBook(string BookName, List<CLS_FieldValues> FieldValues, object Transaction, string ConnectionString)
        {
            string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2}); SELECT SCOPE_IDENTITY();", Table(BookName, ConnectionString),
                string.Join(", ", FieldValues.Select(x => x.Field)), string.Join(", ", FieldValues.Select((x, i) => "@p" + i)));
            return Execute(sql, FieldValues, 0, ConnectionString);
        }

        /// <summary>
        /// Cambia el renglón NUM_DOC del libro; regresa los renglones cambiados.
        /// </summary>
        public static int UpdateinBook(string BookName, List<CLS_FieldValues> FieldValues, object Transaction, int Id, string ConnectionString)
        {
            string sql = string.Format("UPDATE {0} SET {1} WHERE NUM_DOC = @Id; SELECT @@ROWCOUNT;", Table(BookName, ConnectionString),
                string.Join(", ", FieldValues.Select((x, i) => x.Field + " = @p" + i)));
            return Execute(sql, FieldValues, Id, ConnectionString);
        }

        private static string Table(string BookName, string ConnectionString)
        {
            string table = new CLS_MAESTRA { ConnectionString = ConnectionString }.GetHeaderTableName(BookName);
            if (string.IsNullOrWhiteSpace(table))
                throw new Exception(string.Format("El libro {0} no está registrado.", BookName));
            return table;
        }

        private static int Execute(string Sql, List<CLS_FieldValues> FieldValues, int Id, string ConnectionString)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = new SqlCommand(Sql, connection))
            {
                command.Parameters.AddWithValue("@Id", Id);
                for (int i = 0; i < FieldValues.Count; i++)
                    command.Parameters.AddWithValue("@p" + i, Convert(FieldValues[i]));
                connection.Open();
                return System.Convert.ToInt32(command.ExecuteScalar());
            }
        }

        private static object Convert(CLS_FieldValues FieldValue)
        {
            if (FieldValue.Value == null)
                return DBNull.Value;
            switch (FieldValue.Type)
            {
                case ModEnums.FieldType.Numeric: return decimal.Parse(FieldValue.Value, CultureInfo.CurrentCulture);
                case ModEnums.FieldType.Date: return DateTime.Parse(FieldValue.Value, CultureInfo.CurrentCulture);
                case ModEnums.FieldType.Boolean: return bool.Parse(FieldValue.Value);
                default: return FieldValue.Value;
            }
        }
    }
}

/*
 * Keeps a log table of cancelled invoices, the book BitacoraCanceladosSAT. Its physical table name
 * is looked up once in the constructor and spliced into every SQL statement. Deleting negates
 * NUM_DOC, so every read filters on NUM_DOC > 0. Rows arrive either through the book layer (Insert
 * and Update) or through the stored procedure SP_INSERTINTO_BITACORACANCELADOS. That procedure
 * must first be installed on the target database by
 * CreateStoredProcedure_SP_INSERTINTO_BITACORACANCELADOS, because both InsertFromMetadata
 * overloads call it by name once per record. GetNewCancelations and the GetAllBitacora queries
 * then read pending rows, and MarkAsSent sets Sent = 1, which removes those rows from
 * GetNewCancelations.
 */
using MetadataInfo = metadatos.CfdiMetadataReader.MetadataInfo;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using SATProcessCore.EntityObjects.SATProcess;
using static SATProcessCore.EntityObjects.Enums.SolicitudSAT;
using SATProcessCore.Global;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Data;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATWSProcess;

namespace SATProcessCore.DataLayer.SATProcess
{
	/// <summary>
	/// Each instance is bound to one connection string and to the header table name resolved from
	/// it when the instance is built. Most of its methods wrap any failure in a new Exception whose
	/// message is prefixed with the method name.
	/// </summary>
	public class CLS_BitacoraCanceladosSAT_DAL
	{
		#region Private Members

		/// <summary>
		/// Used only by the constructor to resolve HeaderTableName; no other member reads it
		/// afterwards.
		/// </summary>
		private CLS_MAESTRA MasterDAL;

		#endregion

		#region Public Members

		/// <summary>
		/// Key passed to GetHeaderTableName to find the physical table, and to InsertinBook and
		/// UpdateinBook to name the book being written.
		/// </summary>
		public const string BookName = "BitacoraCanceladosSAT";

		/// <summary>
		/// Setting this after construction does not re-resolve HeaderTableName, which keeps the
		/// name found through the original connection.
		/// </summary>
		public string ConnectionString { get; set; }

		/// <summary>
		/// Stays empty if resolution yields nothing. Insert and Update then return 0, but the other
		/// queries still splice it in as is.
		/// </summary>
		public string HeaderTableName = string.Empty;

		#endregion

		#region Constructors

		/// <summary>
		/// A null, empty or whitespace connectionString falls back to the global system connection
		/// string. The table name is then looked up with whichever string was chosen.
		/// </summary>
		public CLS_BitacoraCanceladosSAT_DAL(string connectionString = "")
		{
			//configure connection_string
			ConnectionString = string.IsNullOrWhiteSpace(connectionString) ?
				LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString :
				connectionString;

			//creating MASTER data access layer object
			MasterDAL = new CLS_MAESTRA()
			{
				ConnectionString = this.ConnectionString
			};

			//obtain header table name
			HeaderTableName = MasterDAL.GetHeaderTableName(BookName);
		}

		#endregion

		#region Functions

		/// <summary>
		/// Looks up a single live entry by its NUM_DOC. When no row matches, it returns null rather
		/// than throwing. A soft-deleted entry, whose NUM_DOC has been negated, is never found, and
		/// neither is any id of 0 or below.
		/// </summary>
		public CLS_BitacoraCanceladosSAT_Info GetEntityObject(int id)
		{
			try
			{
				#region SQL
				// For id 7 this produces "SELECT * FROM <table> WHERE NUM_DOC > 0 AND NUM_DOC =
				// 7". Because id is an int, only digits and a sign can reach the text.
				string sql = string.Format(@"SELECT * FROM {0} WHERE {1} > 0 AND {2} = {3}", HeaderTableName, "NUM_DOC", "NUM_DOC", id);
				DataTable datatable = SqlHelper.ExecuteDatatable(sql, ConnectionString);
				#endregion

				if (datatable.Rows.Count > 0)
				{
					// If several rows matched, only the first one returned is mapped.
					return GetEntityObject(datatable.Rows[0]);
				}

				return null;
			}
			catch (Exception ex)
			{
				// The rethrown exception keeps only the message text, not the original exception.
				throw new Exception("GetEntityObject: " + ex.Message);
			}
		}

		/// <summary>
		/// Maps one row to an entity, copying each column only when it is not DBNull. A NULL column
		/// therefore leaves that property at its type default. Columns are read by name, so a
		/// result without one of these columns throws and the error surfaces as "GetEntityObject:
		/// ...".
		/// </summary>
		private CLS_BitacoraCanceladosSAT_Info GetEntityObject(DataRow row)
		{
			try
			{
				// Rejects a row that has no columns at all before any named column is read.
				if (row.ItemArray.Length == 0)
				{
					throw new Exception("Row is empty");
				}

				CLS_BitacoraCanceladosSAT_Info info = new CLS_BitacoraCanceladosSAT_Info();

				if (row["NUM_DOC"] != DBNull.Value)
				{
					// NUM_DOC becomes the ID. Update later passes that ID back to pick the row to
					// rewrite.
					info.ID = Convert.ToInt32(row["NUM_DOC"]);
				}

				if (row["RFCEmisor"] != DBNull.Value)
				{
					info.RFCEmisor = Convert.ToString(row["RFCEmisor"]);
				}

				if (row["RazonSocialEmisor"] != DBNull.Value)
				{
					info.RazonSocialEmisor = Convert.ToString(row["RazonSocialEmisor"]);
				}

				if (row["RFCReceptor"] != DBNull.Value)
				{
					info.RFCReceptor = Convert.ToString(row["RFCReceptor"]);
				}

				if (row["RazonSocialReceptor"] != DBNull.Value)
				{
					info.RazonSocialReceptor = Convert.ToString(row["RazonSocialReceptor"]);
				}

				if (row["TipoComprobante"] != DBNull.Value)
				{
					info.TipoComprobante = Convert.ToString(row["TipoComprobante"]);
				}

				if (row["Serie"] != DBNull.Value)
				{
					info.Serie = Convert.ToString(row["Serie"]);
				}

				if (row["Folio"] != DBNull.Value)
				{
					info.Folio = Convert.ToString(row["Folio"]);
				}

				if (row["UUID"] != DBNull.Value)
				{
					info.UUID = Convert.ToString(row["UUID"]);
				}

				if (row["Total"] != DBNull.Value)
				{
					info.Total = Convert.ToDecimal(row["Total"]);
				}

				if (row["FechaEmision"] != DBNull.Value)
				{
					info.FechaEmision = Convert.ToDateTime(row["FechaEmision"]);
				}

				if (row["FechaTimbrado"] != DBNull.Value)
				{
					info.FechaTimbrado = Convert.ToDateTime(row["FechaTimbrado"]);
				}

				if (row["FechaCancelacion"] != DBNull.Value)
				{
					info.FechaCancelacion = Convert.ToDateTime(row["FechaCancelacion"]);
				}

                if (row["Visto"] != DBNull.Value)
                {
                    info.Visto = Convert.ToBoolean(row["Visto"]);
                }

                if (row["FechaVisto"] != DBNull.Value)
                {
                    info.FechaVisto = Convert.ToDateTime(row["FechaVisto"]);
                }

                if (row["VistoPor"] != DBNull.Value)
                {
                    // VistoPor is the only text column that gets trimmed; the other strings are
                    // copied exactly as stored.
                    info.VistoPor = row["VistoPor"].ToString().Trim();
                }

                if (row["SchedulingDocumentId"] != DBNull.Value)
                {
                    info.SchedulingDocumentId = Convert.ToInt32(row["SchedulingDocumentId"]);
                }

                if (row["Sent"] != DBNull.Value)
                {
                    info.Sent = Convert.ToBoolean(row["Sent"]);
                }

                return info;
			}
			catch (Exception ex)
			{
				throw new Exception("GetEntityObject: " + ex.Message);
			}
		}

        /// <summary>
        /// Adds one entry through the book layer and returns whatever InsertinBook returns. It
        /// returns 0 without any database call when the entity is null or the header table name is
        /// blank.
        /// </summary>
        public int Insert(CLS_BitacoraCanceladosSAT_Info bitacoraCanceladosSAT)
        {
            try
            {
                if (bitacoraCanceladosSAT == null || string.IsNullOrWhiteSpace(HeaderTableName))
                {
                    return 0;
                }

                #region fieldvalues

                // Every value is passed as text and tagged with its field type, so the book layer
                // performs the conversion. A null text is stored as NULL: an entry nobody has seen
                // has no VistoPor and no FechaVisto.
                List<CLS_FieldValues> fieldValues = new List<CLS_FieldValues>()
                {
                    new CLS_FieldValues("RFCEmisor", bitacoraCanceladosSAT.RFCEmisor, ModEnums.FieldType.String),
                    new CLS_FieldValues("RazonSocialEmisor", bitacoraCanceladosSAT.RazonSocialEmisor, ModEnums.FieldType.String),
                    new CLS_FieldValues("RFCReceptor", bitacoraCanceladosSAT.RFCReceptor, ModEnums.FieldType.String),
                    new CLS_FieldValues("RazonSocialReceptor", bitacoraCanceladosSAT.RazonSocialReceptor, ModEnums.FieldType.String),
                    new CLS_FieldValues("TipoComprobante", bitacoraCanceladosSAT.TipoComprobante, ModEnums.FieldType.String),
                    new CLS_FieldValues("Serie", bitacoraCanceladosSAT.Serie, ModEnums.FieldType.String),
                    new CLS_FieldValues("Folio", bitacoraCanceladosSAT.Folio, ModEnums.FieldType.String),
                    new CLS_FieldValues("UUID", bitacoraCanceladosSAT.UUID, ModEnums.FieldType.String),
                    new CLS_FieldValues("Total", bitacoraCanceladosSAT.Total.ToString(), ModEnums.FieldType.Numeric),
                    new CLS_FieldValues("FechaEmision", bitacoraCanceladosSAT.FechaEmision.ToString(), ModEnums.FieldType.Date),
                    new CLS_FieldValues("FechaTimbrado", bitacoraCanceladosSAT.FechaTimbrado.ToString(), ModEnums.FieldType.Date),
                    new CLS_FieldValues("FechaCancelacion", bitacoraCanceladosSAT.FechaCancelacion.ToString(), ModEnums.FieldType.Date),
                    new CLS_FieldValues("Visto", bitacoraCanceladosSAT.Visto.ToString(), ModEnums.FieldType.Boolean),
                    new CLS_FieldValues("FechaVisto", bitacoraCanceladosSAT.FechaVisto > DateTime.MinValue ? bitacoraCanceladosSAT.FechaVisto.ToString() : null, ModEnums.FieldType.Date),
                    new CLS_FieldValues("VistoPor", bitacoraCanceladosSAT.VistoPor, ModEnums.FieldType.String),
                    new CLS_FieldValues("SchedulingDocumentId", bitacoraCanceladosSAT.SchedulingDocumentId.ToString(), ModEnums.FieldType.Numeric),
                    new CLS_FieldValues("Sent", bitacoraCanceladosSAT.Sent.ToString(), ModEnums.FieldType.Boolean)
                };
                #endregion

                #region Insert record

				// Numbers and dates above are turned into text with the current culture's default
				// ToString format, so the book layer receives culture-formatted text to convert.
				return Functions.InsertinBook(BookName, fieldValues, null, ConnectionString);
                #endregion
            }
            catch (Exception ex)
            {
				throw new Exception("Insert: " + ex.Message);
            }
        }

		/// <summary>
		/// Rewrites every column of the entry whose NUM_DOC equals the entity's ID, and returns
		/// UpdateinBook's result. It follows the same null and blank-table rule as Insert.
		/// </summary>
		public int Update(CLS_BitacoraCanceladosSAT_Info bitacoraCanceladosSAT)
        {
            try
            {
				if (bitacoraCanceladosSAT == null || string.IsNullOrWhiteSpace(HeaderTableName))
				{
					return 0;
				}

                #region fieldvalues

                // Mirrors Insert's list field for field. A column added to the table has to be
                // added here, in Insert, and in the row mapper. As in Insert, a FechaVisto still
                // at DateTime.MinValue, the default for an unset DateTime, is sent as null.
                List<CLS_FieldValues> fieldValues = new List<CLS_FieldValues>()
                {
                    new CLS_FieldValues("RFCEmisor", bitacoraCanceladosSAT.RFCEmisor, ModEnums.FieldType.String),
                    new CLS_FieldValues("RazonSocialEmisor", bitacoraCanceladosSAT.RazonSocialEmisor, ModEnums.FieldType.String),
                    new CLS_FieldValues("RFCReceptor", bitacoraCanceladosSAT.RFCReceptor, ModEnums.FieldType.String),
                    new CLS_FieldValues("RazonSocialReceptor", bitacoraCanceladosSAT.RazonSocialReceptor, ModEnums.FieldType.String),
                    new CLS_FieldValues("TipoComprobante", bitacoraCanceladosSAT.TipoComprobante, ModEnums.FieldType.String),
                    new CLS_FieldValues("Serie", bitacoraCanceladosSAT.Serie, ModEnums.FieldType.String),
                    new CLS_FieldValues("Folio", bitacoraCanceladosSAT.Folio, ModEnums.FieldType.String),
                    new CLS_FieldValues("UUID", bitacoraCanceladosSAT.UUID, ModEnums.FieldType.String),
                    new CLS_FieldValues("Total", bitacoraCanceladosSAT.Total.ToString(), ModEnums.FieldType.Numeric),
                    new CLS_FieldValues("FechaEmision", bitacoraCanceladosSAT.FechaEmision.ToString(), ModEnums.FieldType.Date),
                    new CLS_FieldValues("FechaTimbrado", bitacoraCanceladosSAT.FechaTimbrado.ToString(), ModEnums.FieldType.Date),
                    new CLS_FieldValues("FechaCancelacion", bitacoraCanceladosSAT.FechaCancelacion.ToString(), ModEnums.FieldType.Date),
                    new CLS_FieldValues("Visto", bitacoraCanceladosSAT.Visto.ToString(), ModEnums.FieldType.Boolean),
                    new CLS_FieldValues("FechaVisto", bitacoraCanceladosSAT.FechaVisto > DateTime.MinValue ? bitacoraCanceladosSAT.FechaVisto.ToString() : null, ModEnums.FieldType.Date),
                    new CLS_FieldValues("VistoPor", bitacoraCanceladosSAT.VistoPor, ModEnums.FieldType.String),
                    new CLS_FieldValues("SchedulingDocumentId", bitacoraCanceladosSAT.SchedulingDocumentId.ToString(), ModEnums.FieldType.Numeric),
                    new CLS_FieldValues("Sent", bitacoraCanceladosSAT.Sent.ToString(), ModEnums.FieldType.Boolean)

                };
                #endregion

                #region Update record

				// The row is chosen by ID. An entity that was never loaded, and still has ID 0,
				// targets NUM_DOC 0.
				return Functions.UpdateinBook(BookName, fieldValues, null, bitacoraCanceladosSAT.ID, ConnectionString);
				#endregion
			}
			catch (Exception ex)
			{
				throw new Exception("Update: " + ex.Message);
			}
		}

        /// <summary>
        /// Soft-deletes by negating NUM_DOC, for example 42 becomes -42, which hides the row from
        /// every query here that requires NUM_DOC &gt; 0. A second call with 42 matches nothing,
        /// because the row is now -42.
        /// </summary>
        public int Delete(int Id)
        {
            try
            {
				#region Sql
				StringBuilder sb = new StringBuilder();
				// NUM_DOC * (-1) runs on every row matching the WHERE clause on the next line, so
				// the statement relies on NUM_DOC identifying a single entry.
				sb.AppendLine("UPDATE " + HeaderTableName + " SET NUM_DOC = NUM_DOC * (-1)");
				sb.AppendLine(string.Format(@"WHERE {0} = {1}; SELECT @@RowCount ", "NUM_DOC", Id));

				return SqlHelper.ExecuteNonQuery(sb.ToString(), ConnectionString);
				#endregion
			}
			catch (Exception ex)
            {

				throw new Exception("Delete: " + ex.Message);
            }
        }

        /// <summary>
        /// Installs or updates the procedure on the database named by connection_string, which can
        /// differ from this instance's ConnectionString. The procedure text comes from a resource
        /// whose table placeholders are filled before anything runs.
        /// </summary>
        public void CreateStoredProcedure_SP_INSERTINTO_BITACORACANCELADOS(string connection_string)
        {
            try
            {
                string procedure = Properties.Resources.SP_INSERTINTO_BITACORACANCELADOS;

                // The table names are resolved in the database the procedure is installed in.
                CLS_MAESTRA mdal = new CLS_MAESTRA() { ConnectionString = connection_string };

                // The physical names of the gMaestraSAT and gMetadatosSAT books differ per
                // database, so they are looked up in the target database rather than copied from
                // this instance.
                string headerTableNameSAT = mdal.GetHeaderTableName("gMaestraSAT");
                string metadataTableNameSAT = mdal.GetHeaderTableName("gMetadatosSAT");

                // Replace substitutes every occurrence of each placeholder, not just the first.
                procedure = procedure.Replace("$gMaestraSAT$", headerTableNameSAT);
                procedure = procedure.Replace("$gMetadatosSAT$", metadataTableNameSAT);

                #region verify procedure

                // The existence check, the update check and the execution all use connection_string.
                if (SqlHelper.StoreProcedureExists("SP_INSERTINTO_BITACORACANCELADOS", connection_string))
                {
                    // Nothing is executed when the procedure exists and needs no update.
                    if (Funciones.StoredProcedureRequiresUpdate("SP_INSERTINTO_BITACORACANCELADOS",
                        procedure, connection_string))
                    {
                        // This turns the resource's CREATE statement into an ALTER, so the
                        // existing procedure is redefined in place. It depends on the resource
                        // text containing "CREATE PROCEDURE" spelled exactly that way.
                        procedure = procedure.Replace("CREATE PROCEDURE", "ALTER PROCEDURE");
                        SqlHelper.ExecuteNonQuery(procedure, connection_string);
                    }
                }
                else
                {
                    SqlHelper.ExecuteNonQuery(procedure, connection_string);
                }

                #endregion
            }
            catch (Exception ex)
            {
                throw new Exception("CreateStoredProcedure_SP_INSERTINTO_BITACORACANCELADOS: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Records cancellations found in metadata, skipping any UUID already present in both
        /// cancellation lists for the same date range. The procedure must already exist on
        /// connection_string's database.
        /// </summary>
        public void InsertFromMetadata(List<MetadataInfo> metadata_list, InvoiceType invoiceType, string companyRfc, 
            string connection_string, int SchedulingDocumentId)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(connection_string))
                {
                    throw new Exception("No se recibió la información de conexión");
                }

                CLS_MetadatosSAT_DAL metadatosDAL = new CLS_MetadatosSAT_DAL(connection_string);

                List<string> uuidListDB = new List<string>();
                List<string> uuidListSAT = new List<string>();

                // Sorting by emission date gives the earliest and latest records, which bound the
                // lookup range used below.
                List<MetadataInfo> metadataSorted = metadata_list.OrderBy(x => x.FechaEmision).ToList();

                // The range runs from midnight of the earliest emission day to one second before
                // midnight after the latest. For example, records emitted at 10:15 on day D and at
                // 08:00 on day D+2 give a range of D 00:00:00 to D+2 23:59:59.
                DateTime startDate = metadataSorted.FirstOrDefault().FechaEmision.Date;
                DateTime endDate = metadataSorted.LastOrDefault().FechaEmision.Date.AddDays(1).AddSeconds(-1);

                // EMITIDA selects the queries for issued invoices. Every other InvoiceType value
                // falls to the queries for received invoices.
                if (invoiceType == InvoiceType.EMITIDA)
                {
                    uuidListDB = metadatosDAL.GetCanceledEmitedOnDb(startDate, endDate, companyRfc);
                    uuidListSAT = metadatosDAL.GetCanceledEmitedOnSAT(startDate, endDate, companyRfc);
                }
                else
                {
                    uuidListDB = metadatosDAL.GetCanceledReceivedOnDb(startDate, endDate, companyRfc);
                    uuidListSAT = metadatosDAL.GetCanceledReceivedOnSAT(startDate, endDate, companyRfc);
                }

                using (SqlConnection conn = new SqlConnection(connection_string))
                {
                    conn.Open();

                    // Floor used for the three date parameters. Any metadata date at or before it,
                    // including an unset DateTime.MinValue, is sent as this value instead.
                    DateTime date = new DateTime(1900, 1, 1);

                    // This loop walks the original, unsorted list; the sorted copy serves only to
                    // find the range.
                    foreach (MetadataInfo imetadata_info in metadata_list)
                    {
                        // Find returns null when the UUID is absent. Matching ignores case, so an
                        // upper-case and a lower-case form of the same UUID count as equal.
                        string uuidInDB = uuidListDB.Find(x => x.Equals(imetadata_info.Uuid, StringComparison.OrdinalIgnoreCase));
                        string uuidInSAT = uuidListSAT.Find(x => x.Equals(imetadata_info.Uuid, StringComparison.OrdinalIgnoreCase));

                        // A record is skipped only when its UUID appears in both lists. When it is
                        // in one list or in neither, the procedure is called for it.
                        if (string.IsNullOrWhiteSpace(uuidInDB) || string.IsNullOrWhiteSpace(uuidInSAT))
                        {
                            // Every call shares the single connection opened above, and each
                            // command is disposed after it runs.
                            using (SqlCommand comm = new SqlCommand("SP_INSERTINTO_BITACORACANCELADOS", conn))
                            {
                                comm.CommandType = CommandType.StoredProcedure;
                                comm.CommandTimeout = 30;
                                // The user value is the initials of the globally logged-in user,
                                // not a value taken from the metadata.
                                comm.Parameters.AddWithValue("@user", LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales);
                                comm.Parameters.AddWithValue("@RFCEmisor", imetadata_info.RfcEmisor);
                                comm.Parameters.AddWithValue("@RazonSocialEmisor", imetadata_info.NombreEmisor);
                                comm.Parameters.AddWithValue("@RFCReceptor", imetadata_info.RfcReceptor);
                                comm.Parameters.AddWithValue("@RazonSocialReceptor", imetadata_info.NombreReceptor);
                                comm.Parameters.AddWithValue("@TipoComprobante", imetadata_info.EfectoComprobante);
                                // Serie and Folio are always sent as empty strings from this
                                // method.
                                comm.Parameters.AddWithValue("@Serie", "");
                                comm.Parameters.AddWithValue("@Folio", "");
                                comm.Parameters.AddWithValue("@UUID", imetadata_info.Uuid);
                                comm.Parameters.AddWithValue("@Total", imetadata_info.Monto);
                                comm.Parameters.AddWithValue("@FechaEmision", imetadata_info.FechaEmision > date ? 
                                    imetadata_info.FechaEmision : date);
                                comm.Parameters.AddWithValue("@FechaTimbrado", imetadata_info.FechaCertificacionSat > date ?
                                    imetadata_info.FechaCertificacionSat : date);
                                comm.Parameters.AddWithValue("@FechaCancelacion", imetadata_info.FechaCancelacion > date ?
                                    imetadata_info.FechaCancelacion : date);
                                comm.Parameters.AddWithValue("@SchedulingDocumentId",  SchedulingDocumentId);
                                comm.Parameters.AddWithValue("@Sent", false);
                                // This overload sends @OnlyInsert as false; the DataTable overload
                                // sends true.
                                comm.Parameters.AddWithValue("@OnlyInsert", false);

                                // The scalar result of the procedure is discarded.
                                comm.ExecuteScalar();
                            }
                        }
                    }

                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("InsertFromMetadata: " + ex.Message, ex);
            }
        }

        public void InsertFromMetadata(DataTable metadata, string connection_string, int schedulingDocumentId)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(connection_string))
                {
                    throw new Exception("No se recibió la información de conexión");
                }

                using (SqlConnection conn = new SqlConnection(connection_string))
                {
                    conn.Open();

                    DateTime sqlMinimumDate = new DateTime(1900, 1, 1);

                    foreach (DataRow rowData in metadata.Rows)
                    {
                        using (SqlCommand comm = new SqlCommand("SP_INSERTINTO_BITACORACANCELADOS", conn))
                        {
                            comm.CommandType = CommandType.StoredProcedure;
                            comm.CommandTimeout = 60;
                            comm.Parameters.AddWithValue("@user", LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales);
                            // Text columns go through ToString, so a DBNull becomes an empty
                            // string. Column names here follow the metadata (NombreEmisor,
                            // EfectoComprobante, Monto) rather than the log table's own names.
                            comm.Parameters.AddWithValue("@RFCEmisor", rowData["RFCEmisor"].ToString());
                            comm.Parameters.AddWithValue("@RazonSocialEmisor", rowData["NombreEmisor"].ToString());
                            comm.Parameters.AddWithValue("@RFCReceptor", rowData["RfcReceptor"].ToString());
                            comm.Parameters.AddWithValue("@RazonSocialReceptor", rowData["NombreReceptor"].ToString());
                            comm.Parameters.AddWithValue("@TipoComprobante", rowData["EfectoComprobante"].ToString());
                            comm.Parameters.AddWithValue("@Serie", "");
                            comm.Parameters.AddWithValue("@Folio", "");
                            comm.Parameters.AddWithValue("@UUID", rowData["UUID"].ToString());
                            comm.Parameters.AddWithValue("@Total", Convert.ToDouble(rowData["Monto"]));

                            object rowValue = rowData["FechaEmision"];
                            // Only DBNull and DateTime.MinValue are replaced by the floor here. A
                            // date after MinValue but before the floor is passed through
                            // unchanged, unlike in the list overload.
                            bool isNullOrEmpty = rowValue == DBNull.Value || Convert.ToDateTime(rowValue) == DateTime.MinValue;
                            comm.Parameters.AddWithValue("@FechaEmision", !isNullOrEmpty ?
                                Convert.ToDateTime(rowValue) : sqlMinimumDate);

                            rowValue = rowData["FechaCertificacionSat"];
                            isNullOrEmpty = rowValue == DBNull.Value || Convert.ToDateTime(rowValue) == DateTime.MinValue;
                            comm.Parameters.AddWithValue("@FechaTimbrado", !isNullOrEmpty ?
                                Convert.ToDateTime(rowValue) : sqlMinimumDate);

                            rowValue = rowData["FechaCancelacion"];
                            isNullOrEmpty = rowValue == DBNull.Value || Convert.ToDateTime(rowValue) == DateTime.MinValue;
                            comm.Parameters.AddWithValue("@FechaCancelacion", !isNullOrEmpty ?
                                Convert.ToDateTime(rowValue) : sqlMinimumDate);
                            comm.Parameters.AddWithValue("@SchedulingDocumentId", schedulingDocumentId);
                            comm.Parameters.AddWithValue("@Sent", false);
                            comm.Parameters.AddWithValue("@OnlyInsert", true);

                            comm.ExecuteScalar();
                        }
                    }

                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("InsertFromMetadata: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the live entries not yet marked as seen, where Visto is NULL or 0. The caller's
        /// company name is added as a constant Empresa column on every row.
        /// </summary>
        public DataTable GetAllBitacora(string companyName)
        {
            try
            {
                #region Sql
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("SELECT");
                // Single quotes are doubled so the name forms one SQL literal: a name like A'B
                // becomes 'A''B'. A null name gives an empty Empresa.
                sb.AppendLine(@"'" + (companyName ?? "").Replace("'", "''") + @"' AS Empresa");
                sb.AppendLine(@",UUID");
                sb.AppendLine(@",Serie");
                sb.AppendLine(@",Folio");
                sb.AppendLine(@",TipoComprobante");
                sb.AppendLine(@",RFCEmisor");
                sb.AppendLine(@",RazonSocialEmisor");
                sb.AppendLine(@",RFCReceptor");
                sb.AppendLine(@",RazonSocialReceptor");
                sb.AppendLine(@",FechaEmision");
                sb.AppendLine(@",FechaTimbrado");
                sb.AppendLine(@",FechaCancelacion");
                sb.AppendLine(@",Total");
                sb.AppendLine(@",SchedulingDocumentId");
                sb.AppendLine("FROM");
                // A null table name leaves FROM with no table, so the statement fails and comes
                // back as a "GetAllBitacora: ..." exception.
                sb.AppendLine(HeaderTableName != null ? HeaderTableName : "");
                sb.AppendLine("WHERE");
                sb.AppendLine("NUM_DOC > 0");
                sb.AppendLine("AND ISNULL(Visto, 0) = 0");

                return SqlHelper.ExecuteDatatable(sb.ToString(), ConnectionString);
                #endregion
            }
            catch (Exception ex)
            {
                throw new Exception("GetAllBitacora: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Same query as GetAllBitacora, narrowed to one SchedulingDocumentId.
        /// </summary>
        public DataTable GetAllBitacoraBySchedulingDocumentId(string companyName, int SchedulingDocumentId)
        {
            try
            {
                #region Sql
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("SELECT");
                sb.AppendLine(@"'" + (companyName ?? "").Replace("'", "''") + @"' AS Empresa");
                sb.AppendLine(@",UUID");
                sb.AppendLine(@",Serie");
                sb.AppendLine(@",Folio");
                sb.AppendLine(@",TipoComprobante");
                sb.AppendLine(@",RFCEmisor");
                sb.AppendLine(@",RazonSocialEmisor");
                sb.AppendLine(@",RFCReceptor");
                sb.AppendLine(@",RazonSocialReceptor");
                sb.AppendLine(@",FechaEmision");
                sb.AppendLine(@",FechaTimbrado");
                sb.AppendLine(@",FechaCancelacion");
                sb.AppendLine(@",Total");
                sb.AppendLine(@",SchedulingDocumentId");
                sb.AppendLine("FROM");
                sb.AppendLine(HeaderTableName != null ? HeaderTableName : "");
                sb.AppendLine("WHERE");
                sb.AppendLine("NUM_DOC > 0");
                sb.AppendLine("AND ISNULL(Visto, 0) = 0");
                sb.AppendLine(string.Format("AND {0} = {1}", "SchedulingDocumentId", SchedulingDocumentId));

                return SqlHelper.ExecuteDatatable(sb.ToString(), ConnectionString);
                #endregion
            }
            catch (Exception ex)
            {
                // The prefix reads "GetAllBitacora", so errors from this method carry the same
                // label as the method above.
                throw new Exception("GetAllBitacora: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Sets Sent = 1 on entries whose UUID is in the list. It returns false for a null or empty
        /// list without touching the database, and otherwise returns true even when no row matched.
        /// </summary>
        public bool MarkAsSent(List<string> uuids)
        {
            try
            {
                if (uuids == null || !uuids.Any())
                {
                    return false;
                }

                // Each command carries at most 2000 parameters, which keeps it under SQL Server's
                // 2100-parameter limit per request. For example, 4500 UUIDs run as three updates
                // of 2000, 2000 and 500.
                const int batchSize = 2000;

                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    conn.Open();

                    for (int start = 0; start < uuids.Count; start += batchSize)
                    {
                        using (SqlCommand comm = new SqlCommand())
                        {
                            comm.Connection = conn;
                            comm.CommandTimeout = 600;

                            List<string> parameterNames = new List<string>();
                            int end = Math.Min(start + batchSize, uuids.Count);

                            for (int i = start; i < end; i++)
                            {
                                // Names restart at @uuid0 for every batch, because each batch gets
                                // a new command. The last batch in the example above uses @uuid0
                                // through @uuid499.
                                string parameterName = "@uuid" + (i - start);
                                parameterNames.Add(parameterName);
                                // A null becomes empty. Whitespace is trimmed first and single
                                // quotes second, so " 'ABC' " becomes ABC.
                                comm.Parameters.AddWithValue(parameterName, (uuids[i] ?? "").Trim().Trim('\''));
                            }

                            comm.CommandText = @"
UPDATE " + HeaderTableName + @"
  SET SENT = 1
WHERE UUID IN (" + string.Join(", ", parameterNames) + ") AND ISNULL(SENT, 0) = 0";

                            comm.ExecuteScalar();
                        }
                    }

                    conn.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("MarkAsSent: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Marks every unsent entry of one scheduling document as sent. It returns true whenever no
        /// exception occurs, whether or not any row changed.
        /// </summary>
        public bool MarkAsSent(int documentId)
        {
            try
            {
                string sqlUpdate = string.Format(@"
UPDATE {0}
  SET SENT = 1
WHERE SchedulingDocumentId = {1} AND ISNULL(SENT, 0) = 0", HeaderTableName, documentId);

                SqlHelper.ExecuteScalar(sqlUpdate, ConnectionString, 600);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("MarkAsSent: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the live entries of one scheduling document whose Sent equals 0. When nothing
        /// matches it returns an empty list, never null.
        /// </summary>
        public List<CLS_BitacoraCanceladosSAT_Info> GetNewCancelations(int scheduledDocumentId)
        {
            try
            {
                var bitacoraCanceladosSATList = new List<CLS_BitacoraCanceladosSAT_Info>();

                #region SQL

                var sb = new StringBuilder();
                sb.AppendLine(@"SELECT * FROM");
                sb.AppendLine(HeaderTableName != null ? HeaderTableName : "");
                sb.AppendLine(@"WHERE");
                sb.AppendLine(@"NUM_DOC > 0 AND");
                sb.AppendLine(string.Format(@"{0} = {1} AND", "SchedulingDocumentId", scheduledDocumentId));
                // Plain Sent = 0 does not match a NULL Sent, so such rows are not returned here,
                // although MarkAsSent treats NULL as unsent and would update them.
                sb.AppendLine(@"Sent = 0");

                DataTable datatable = SqlHelper.ExecuteDatatable(sb.ToString(), ConnectionString, 600);

                foreach (DataRow row in datatable.Rows)
                {
                    // Each row goes through the same column mapping as GetEntityObject(int), so
                    // NULL columns leave property defaults.
                    bitacoraCanceladosSATList.Add(GetEntityObject(row));
                }

                return bitacoraCanceladosSATList;
                #endregion
            }
            catch (Exception ex)
            {
                throw new Exception("GetNewCancelations: " + ex.Message, ex);
            }
        }

        #endregion
    }
}

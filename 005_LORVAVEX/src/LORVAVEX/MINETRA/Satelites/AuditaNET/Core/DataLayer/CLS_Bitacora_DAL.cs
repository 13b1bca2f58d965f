using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Data;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    /// <summary>
    /// Encapsula el acceso a la información asociada a la bitácora del SAT.
    /// </summary>
    public class CLS_Bitacora_DAL
    {
        /// <summary>
        /// Métodos y propiedades para administrar los nombres de los campos de la entidad CLS_Bitacora_DAL
        /// y CLS_Bitacora_BAL.
        /// </summary>
        private CLS_BitacoraSATFieldNames fielNames = new CLS_BitacoraSATFieldNames();

        /// <summary>
        /// This stays null unless the constructor finds a configured connection string or a caller
        /// assigns one.
        /// </summary>
        private string m_ConnectionString;


        /// <summary>
        /// Constructor.
        /// </summary>
        public CLS_Bitacora_DAL()
        {
            // A blank system connection string leaves ConnectionString null, so it must be set
            // before any query runs.
            if (!string.IsNullOrWhiteSpace(PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
            {
                this.ConnectionString = PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
            }
        }
       
        /// <summary>
        /// Obtiene o establece un valor de tipo <see cref="System.String"/> que contiene la cadena
        /// de conexión para acceder a la información.
        /// </summary>
        public string ConnectionString
        {
            get { return m_ConnectionString; }
            set { this.m_ConnectionString = value; }
        }

        /// <summary>
        /// Obtiene un valor de tipo <see cref="System.String" /> que contiene
        /// el nombre de la tabla que almacena los registros de la bitácora.
        /// Esta propiedad es sólo para fines de diagnóstico.
        /// </summary>
        public string BookName
        {
            // Every query resolves the physical table through GetHeaderTableName from this name
            // rather than using it directly.
            get { return "gBitacoraSAT"; }
        }

        /// <summary>
        /// Retorna en un datatable el resultado del SP_Bit_Satelites
        /// </summary>
        /// <returns></returns>
        public DataTable GetBitResults(string anio, string mes)
        {            
            // A non-numeric mes or anio makes int.Parse fail. Any failure here surfaces as a plain
            // Exception that carries only the original message.
            try
            {
                string Table = new CLS_MAESTRA() { ConnectionString = this.ConnectionString }.GetHeaderTableName(BookName);
                // An empty table name makes the method return null, not an empty table.
                if (!string.IsNullOrEmpty(Table))
                {
                    // Days come from master..spt_values numbers (type 'P') added to the first of
                    // the month and stop before the next month, so February yields 28 or 29 rows.
                    // Day totals are parsed from dd/mm/yyyy text (style 103), so the month is matched
                    // zero-padded, and days without log rows report 0.
                    return SqlHelper.ExecuteDatatable($@"declare @month int, @year int
                                    declare @tab table (total numeric(10,0), fecha date, origensat varchar(50))
                                    set @month = {int.Parse(mes)} 
                                    set @year = {int.Parse(anio)} 

                                    insert into @tab
                                    SELECT MAX(MessageSat) as total
		                                    ,convert(date,left(eventosat,10),103) as fecha
		                                    ,origensat
                                    FROM {Table} 
                                    where eventosat like '%/' + right('0' + cast(@month as varchar(10)), 2) + '/' + cast(@year as varchar(10)) + '%'
                                    group by eventosat, origensat

                                    select A.fecha
		                                    ,isnull(B.total,0) as 'EncontradosE'
		                                    ,isnull(C.total,0) as 'EncontradosR'
		                                    ,(select count(*) from gmaestrasat where cast(fechafacturacionsat as date) = A.fecha and (origensat = 'Clientes' or origensat = 'Recibos de Nómina')) as Emitidos
		                                    ,(select count(*) from gmaestrasat where cast(fechafacturacionsat as date) = A.fecha and origensat = 'Proveedores') as Recibidos
                                    from
                                    (
                                    SELECT CAST(CAST(CAST(@year AS VARCHAR) + '-' + CAST(@Month AS VARCHAR) + '-01' AS DATETIME) + Number as date) as fecha
                                    FROM master..spt_values
                                    WHERE type = 'P' 
                                    AND (CAST(CAST(@year AS VARCHAR) + '-' + CAST(@Month AS VARCHAR) + '-01' AS DATETIME) + Number ) < DATEADD(mm,1,CAST(CAST(@year AS VARCHAR) + '-' + CAST(@Month AS VARCHAR) + '-01' AS DATETIME))
                                    ) A
                                    left join @tab B on B.fecha = A.fecha and B.origensat = 'EncontradosE'
                                    left join @tab C on C.fecha = A.fecha and C.origensat = 'EncontradosR'", ConnectionString, 0);
                }
            }

            catch (Exception Ex)
            {
                throw new Exception(Ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Returns log rows with origin 'Mas500', ordered by the date taken from the first 10
        /// characters of MessageSat. Single quotes in mes and anio are doubled, and both are
        /// matched as given, so their padding must match the stored text.
        /// </summary>
        public DataTable GetMas500(string anio, string mes)
        {
            try
            {
                string Table = new CLS_MAESTRA() { ConnectionString = this.ConnectionString }.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(Table))
                {
                    return SqlHelper.ExecuteDatatable($@"select messagesat as rango
                                        ,convert(date,left(messagesat,10),103) as fecha
                                    from {Table} 
                                    where origensat = 'Mas500'
                                    and left(messagesat,10) like '%/{mes?.Replace("'", "''")}/{anio?.Replace("'", "''")}%' 
                                    order by fecha", ConnectionString, 0);
                }
            }

            catch (Exception Ex)
            {
                throw new Exception(Ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Obtiene el reporte del espacio utilizado en la tabla de la bitácora.
        /// </summary>
        public DataTable SpaceUsed()
        {
            try
            {
                // sp_spaceused reports the rows, reserved, data, index_size and unused figures for
                // the resolved table.
                var BookName = new CLS_MAESTRA() { ConnectionString = this.ConnectionString }.GetHeaderTableName(this.BookName);
                return SqlHelper.ExecuteDatatable(string.Format("exec sp_spaceused N'{0}'", BookName), ConnectionString, 3600);
            }
            catch (Exception Ex)
            {
                throw new Exception(string.Format("SpaceUsed: {0}", Ex.Message));
            }
        }

        /// <summary>
        /// Cuenta el número de registros anteriores a la fecha indicada.
        /// </summary>
        /// <param name="date">Fecha anterior</param>
        public int CountOldRegisters(DateTime date)
        {
            try
            {
                var BookName = new CLS_MAESTRA() { ConnectionString = this.ConnectionString }.GetHeaderTableName(this.BookName);
                // dateadd/datediff truncates each value to midnight, so every row on the cutoff
                // day counts. A cutoff of the 10th at 18:00 therefore still includes a row at
                // 23:59 that day. The time part of date is dropped by the yyyy-MM-dd format.
                return (int)SqlHelper.ExecuteScalar(string.Format("select count(*) from {0} where dateadd(DD,datediff(DD,0,{1}),0) <= '{2}'", BookName, fielNames.FechaDeEvento, date.ToString("yyyy-MM-dd")), ConnectionString, 3600);
            }
            catch (Exception Ex)
            {
                throw new Exception(string.Format("CountOldRegisters: {0}", Ex.Message));
            }
        }

        /// <summary>
        /// Elimina registros antiguos a partir de una fecha
        /// </summary>
        /// <param name="date">Fecha límite para elimianr registros.</param>
        public void CleanOldFromDate(DateTime date)
        {
            try
            {
                var BookName = new CLS_MAESTRA() { ConnectionString = this.ConnectionString }.GetHeaderTableName(this.BookName);
                // This uses the same predicate as CountOldRegisters, so that count gives the
                // number of rows this deletes when nothing writes in between.
                SqlHelper.ExecuteNonQuery(string.Format("delete from {0} where dateadd(DD,datediff(DD,0,{1}),0) <= '{2}'", BookName, fielNames.FechaDeEvento, date.ToString("yyyy-MM-dd")), ConnectionString, 3600);
            }
            catch (Exception Ex)
            {
                throw new Exception(string.Format("CleanOldFromDate: {0}", Ex.Message));
            }
        }
    }
}

/*
 * Imports CFDI XML files from a folder into the gMaestraSAT table of a project database, one file
 * at a time. ImportCFDI optionally takes a lock shared by every instance, and Import walks the
 * files under the count and size limits. Save pulls the voucher, issuer, receiver and stamp data
 * out of each document and writes one row keyed by the upper-cased UUID. A file that fails is
 * reported as "name: message" and, when an error folder is set, moved there.
 */
using ReaderCFDI.Loader;
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace ImportCFDI.BusinessLayer
{
    /// <summary>
    /// Importador de XML de CFDI a gMaestraSAT de la base del proyecto: un renglón por UUID (OverWrite lo reemplaza).
    /// Los que no se pueden leer o pasan los límites se mueven a la carpeta de errores y se informan.
    /// </summary>
    public class CLS_ImportCFDI
    {
        public enum Product
        {
            AuditaNET = 0
        }

        /// <summary>
        /// Static, so with Lock true only one import runs in the whole process, whichever instance
        /// starts it.
        /// </summary>
        private static readonly object ImportLock = new object();
        private readonly string ConnectionString;
        private readonly int ProjectId;

        public Product ProductName { get; set; }
        /// <summary>
        /// Most files read per call; 0 or less means no limit.
        /// </summary>
        public int LimitXml { get; set; }
        /// <summary>
        /// Largest file accepted, in bytes; 0 or less means no size check.
        /// </summary>
        public int LimitXmlInBytes { get; set; }
        /// <summary>
        /// When true, a stored UUID is deleted and inserted again; when false, that file is skipped
        /// without an error.
        /// </summary>
        public bool OverWrite { get; set; }

        public CLS_ImportCFDI(string ConnectionString, string Product, int ProjectId, bool AzureBlob)
        {
            this.ConnectionString = ConnectionString;
            this.ProjectId = ProjectId;
        }

        /// <summary>
        /// Same as the three-argument overload with Lock true.
        /// </summary>
        public string ImportCFDI(string Folder, LoaderSettingsDto Settings)
        {
            return ImportCFDI(Folder, Settings, true);
        }

        /// <summary>
        /// Importa los XML de la carpeta (de LimitXml en LimitXml); con Lock una importación a la vez. Regresa "" o
        /// los errores.
        /// </summary>
        public string ImportCFDI(string Folder, LoaderSettingsDto Settings, bool Lock)
        {
            if (!Lock)
                return Import(Folder, Settings);
            lock (ImportLock)
                return Import(Folder, Settings);
        }

        private string Import(string Folder, LoaderSettingsDto Settings)
        {
            StringBuilder errors = new StringBuilder();
            // The limit takes the first files in the order GetFiles returns them: with LimitXml 50
            // and 120 files, 50 are read and the other 70 wait for a later call.
            foreach (FileInfo file in new DirectoryInfo(Folder).GetFiles("*.xml").Take(LimitXml > 0 ? LimitXml : int.MaxValue))
            {
                try
                {
                    // With LimitXmlInBytes 1048576, a 2000000-byte file is rejected before it is
                    // read.
                    if (LimitXmlInBytes > 0 && file.Length > LimitXmlInBytes)
                        throw new Exception("pasa el tamaño permitido");
                    // The file is parsed for its values and read again as text, so the stored XML
                    // is the file's exact content.
                    Save(XDocument.Load(file.FullName), File.ReadAllText(file.FullName), Settings.User);
                }
                catch (Exception ex)
                {
                    errors.AppendLine(string.Format("{0}: {1}", file.Name, ex.Message));
                    // Without an error folder, a failed file stays where it is and is tried again
                    // on the next import.
                    if (!string.IsNullOrWhiteSpace(Settings.FolderErrorsDefault))
                    {
                        Directory.CreateDirectory(Settings.FolderErrorsDefault);
                        file.MoveTo(Path.Combine(Settings.FolderErrorsDefault, file.Name));
                    }
                }
            }
            // An empty string means no file failed; skipped duplicates are not reported.
            return errors.ToString();
        }

        private void Save(XDocument Xml, string Text, string User)
        {
            XElement comprobante = Xml.Root;
            // Elements are matched by local name only, so the lookup ignores which CFDI namespace
            // the file uses. Emisor and Receptor must be direct children, while the stamp may sit
            // anywhere below. A missing one throws, so the file is reported.
            XElement emisor = comprobante.Elements().First(x => x.Name.LocalName == "Emisor");
            XElement receptor = comprobante.Elements().First(x => x.Name.LocalName == "Receptor");
            XElement timbre = comprobante.Descendants().First(x => x.Name.LocalName == "TimbreFiscalDigital");
            DateTime fecha = DateTime.Parse((string)comprobante.Attribute("Fecha"), CultureInfo.InvariantCulture);
            // Upper-casing makes the duplicate check match a UUID whatever its case in the file.
            string uuid = ((string)timbre.Attribute("UUID")).ToUpper();
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                // Only rows with NUM_DOC above 0 count as already imported.
                using (SqlCommand exists = new SqlCommand("SELECT COUNT(*) FROM gMaestraSAT WHERE UUIDSAT = @UUID AND NUM_DOC > 0", connection))
                {
                    exists.Parameters.AddWithValue("@UUID", uuid);
                    if (Convert.ToInt32(exists.ExecuteScalar()) > 0)
                    {
                        if (!OverWrite)
                            return;
                        exists.CommandText = "DELETE FROM gMaestraSAT WHERE UUIDSAT = @UUID";
                        exists.ExecuteNonQuery();
                    }
                }
                using (SqlCommand insert = new SqlCommand(@"INSERT INTO gMaestraSAT (UUIDSAT, FechaFacturacionSAT, OrigenSAT, FechaTimbradoSAT, SerieSAT, FolioSAT,
    RFCEmisorSAT, RazonSocialEmisorSAT, RFCReceptorSAT, RazonSocialReceptorSAT, SubtotalSAT, TotalSAT, MonedaSAT, TipoComprobanteSAT, VersionSAT, AnioSAT,
    MesSAT, XmlSAT, ULTIMOUSR, FHA_CAMBIO) VALUES (@UUID, @Fecha, 'WebScraping', @Timbrado, @Serie, @Folio, @RfcEmisor, @NombreEmisor, @RfcReceptor,
    @NombreReceptor, @Subtotal, @Total, @Moneda, @Tipo, @Version, @Anio, @Mes, @Xml, @Usuario, @Ahora)", connection))
                {
                    insert.Parameters.AddWithValue("@UUID", uuid);
                    insert.Parameters.AddWithValue("@Fecha", fecha);
                    insert.Parameters.AddWithValue("@Timbrado", DateTime.Parse((string)timbre.Attribute("FechaTimbrado"), CultureInfo.InvariantCulture));
                    insert.Parameters.AddWithValue("@Serie", (object)(string)comprobante.Attribute("Serie") ?? DBNull.Value);
                    insert.Parameters.AddWithValue("@Folio", (object)(string)comprobante.Attribute("Folio") ?? DBNull.Value);
                    insert.Parameters.AddWithValue("@RfcEmisor", (string)emisor.Attribute("Rfc"));
                    insert.Parameters.AddWithValue("@NombreEmisor", (object)(string)emisor.Attribute("Nombre") ?? DBNull.Value);
                    insert.Parameters.AddWithValue("@RfcReceptor", (string)receptor.Attribute("Rfc"));
                    insert.Parameters.AddWithValue("@NombreReceptor", (object)(string)receptor.Attribute("Nombre") ?? DBNull.Value);
                    // A missing SubTotal or Total is stored as 0; the other optional attributes
                    // become NULL.
                    insert.Parameters.AddWithValue("@Subtotal", decimal.Parse((string)comprobante.Attribute("SubTotal") ?? "0", CultureInfo.InvariantCulture));
                    insert.Parameters.AddWithValue("@Total", decimal.Parse((string)comprobante.Attribute("Total") ?? "0", CultureInfo.InvariantCulture));
                    insert.Parameters.AddWithValue("@Moneda", (object)(string)comprobante.Attribute("Moneda") ?? DBNull.Value);
                    insert.Parameters.AddWithValue("@Tipo", (object)(string)comprobante.Attribute("TipoDeComprobante") ?? DBNull.Value);
                    insert.Parameters.AddWithValue("@Version", (object)(string)comprobante.Attribute("Version") ?? DBNull.Value);
                    // Year and month come from the issue date Fecha, not from the stamp date.
                    insert.Parameters.AddWithValue("@Anio", fecha.Year);
                    insert.Parameters.AddWithValue("@Mes", fecha.Month);
                    insert.Parameters.AddWithValue("@Xml", Text);
                    insert.Parameters.AddWithValue("@Usuario", (object)User ?? DBNull.Value);
                    insert.Parameters.AddWithValue("@Ahora", DateTime.Now);
                    insert.ExecuteNonQuery();
                }
            }
        }
    }
}

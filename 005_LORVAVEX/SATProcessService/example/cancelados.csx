// Datos de ejemplo de la verificación de cancelados, después de preparar.csx y en la misma carpeta del programa:
// las tablas del centro de descargas y de las bitácoras en la base del sistema (SATProcess), los libros del proyecto 1
// (eBookNorte: gMaestraSAT con los CFDI emitidos del portal de ejemplo, gMetadatosSAT, gCompania, BitacoraCanceladosSAT
// con su procedimiento, la e.firma de ejemplo), un documento programado CD_CANCELADOS de enero de 2024 que vence ya,
// Temp/WebNotifications.txt hacia el sustituto del API web, y una copia del portal en ./portal donde el CFDI ...D02
// está cancelado (cancelados.txt). Se corre con el intérprete csharp de Mono:
//   csharp -r:AZCopyStorage.dll -r:LORVAVEX.dll -r:System.Data.dll ../../../example/cancelados.csx
// Variables: SERVIDOR (127.0.0.1,14330), METODO (0 recomendado, 1 servicio web, 2 web scraping), APIURL
// (http://127.0.0.1:8098/api/notificaciones), REPO (la raíz del repositorio, por omisión cinco carpetas arriba).
using System.Data.SqlClient;
using System.IO;
using LORVAVEX.PROCNASA;
using SATProcessCore.DataLayer.SATProcess;

static class Cancelados
{
    static string Servidor = Environment.GetEnvironmentVariable("SERVIDOR") ?? "127.0.0.1,14330";

    static string Cadena(string baseDatos)
    {
        return "Data Source=" + Servidor + ";Initial Catalog=" + baseDatos + ";User ID=sa;Password=sa";
    }

    static object Ejecutar(string baseDatos, string sql, params object[] valores)
    {
        using (var conexion = new SqlConnection(Cadena(baseDatos)))
        using (var comando = new SqlCommand(sql, conexion))
        {
            for (int i = 0; i < valores.Length; i++) comando.Parameters.AddWithValue("@p" + i, valores[i]);
            conexion.Open();
            return comando.ExecuteScalar();
        }
    }

    // Corre el archivo de sql/ si su primera tabla aún no está en la base.
    static void Crear(string baseDatos, string archivo, string tabla)
    {
        if (Convert.ToInt32(Ejecutar(baseDatos, "SELECT COUNT(*) FROM sys.tables WHERE name = @p0", tabla)) == 0)
            Ejecutar(baseDatos, File.ReadAllText(Path.Combine("sql", archivo + ".sql")));
    }

    public static void Run()
    {
        string repo = Environment.GetEnvironmentVariable("REPO") ?? Path.GetFullPath(Path.Combine("..", "..", "..", "..", ".."));
        string rfc = "EKU9003173C9";
        Crear("SATProcess", "dbSchedulingDocument", "dbSchedulingDocument");
        Crear("SATProcess", "dbLogVerificationCancelled", "dbLogVerificationCancelled");
        // El catálogo de libros de la base del sistema también registra la bitácora de cancelados (el DAL sin cadena
        // busca ahí su tabla).
        Crear("SATProcess", "dbMAESTRA", "dbMAESTRA");
        if (Convert.ToInt32(Ejecutar("SATProcess", "SELECT COUNT(*) FROM dbMAESTRA WHERE TAB_ENC = 'BitacoraCanceladosSAT'")) == 0)
            Ejecutar("SATProcess", @"INSERT INTO dbCONF_BLOQ (CVE_BLOQ, DES_BLOQ, ESTATUS) VALUES (150, 'BitacoraCanceladosSAT', 'A');
                INSERT INTO dbMAESTRA (CVE_ENC, CVE_BLOQ, TAB_ENC) VALUES (150, 150, 'BitacoraCanceladosSAT');");
        Crear("eBookNorte", "dbMAESTRA", "dbMAESTRA");
        Crear("eBookNorte", "gMaestraSAT", "gMaestraSAT");
        Crear("eBookNorte", "gMetadatosSAT", "gMetadatosSAT");
        Crear("eBookNorte", "gCompania", "gCompania");
        Crear("eBookNorte", "SATFiel", "SATFiel");
        Crear("eBookNorte", "dbSatCfdiDiario", "dbSatCfdiDiario");
        Crear("eBookNorte", "BitacoraCanceladosSAT", "BitacoraCanceladosSAT");
        // El procedimiento de la bitácora lo instala el DAL con los nombres de los libros de la base del proyecto.
        GLOBAL.CONFIG = new LORVAVEX.PROCNASA.BusinessLayer.CLS_Config99("Lorvavex", Directory.GetCurrentDirectory()) { SystemConnectionString = Cadena("eBookNorte") };
        new CLS_BitacoraCanceladosSAT_DAL(Cadena("eBookNorte")).CreateStoredProcedure_SP_INSERTINTO_BITACORACANCELADOS(Cadena("eBookNorte"));

        string fiel = Path.Combine(repo, "stubs", "php-downloader", "ejemplo", "fiel");
        Ejecutar("eBookNorte", "DELETE FROM SATFiel; INSERT INTO SATFiel (NUM_DOC, ArchivoCer, ArchivoKey, ContrasenaFiel) VALUES (1, @p0, @p1, @p2)",
            File.ReadAllBytes(Path.Combine(fiel, "certificado.cer")), File.ReadAllBytes(Path.Combine(fiel, "llave.key")), File.ReadAllText(Path.Combine(fiel, "contrasena.txt")).Trim());
        Ejecutar("eBookNorte", "DELETE FROM gCompania; INSERT INTO gCompania (Rfc, RazonSocial) VALUES (@p0, 'EMISOR')", rfc);

        // El portal de ejemplo copiado a ./portal, con ...D02 cancelado; gMaestraSAT con los emitidos, sin cancelar.
        foreach (string xml in Directory.GetFiles(Path.Combine(repo, "stubs", "php-downloader", "portal"), "*.xml", SearchOption.AllDirectories))
        {
            string destino = Path.Combine("portal", xml.Substring(xml.IndexOf(rfc)));
            Directory.CreateDirectory(Path.GetDirectoryName(destino));
            File.Copy(xml, destino, true);
            if (destino.Contains("emitidos") && Convert.ToInt32(Ejecutar("eBookNorte", "SELECT COUNT(*) FROM gMaestraSAT WHERE UUIDSAT = @p0", Path.GetFileNameWithoutExtension(xml))) == 0)
                Ejecutar("eBookNorte", "INSERT INTO gMaestraSAT (UUIDSAT, RFCEmisorSAT, RFCReceptorSAT, FechaFacturacionSAT) VALUES (@p0, @p1, 'XAXX010101000', '2024-01-10')",
                    Path.GetFileNameWithoutExtension(xml), rfc);
        }
        File.WriteAllText(Path.Combine("portal", rfc, "cancelados.txt"), "1B2E1A52-4D2C-4F4E-9C0B-0A1E2B3C4D02 2024-02-01T10:00:00\n");

        // Documento programado de verificación de cancelados (emitidos de enero de 2024) para la empresa del proyecto 1.
        int id = Convert.ToInt32(Ejecutar("SATProcess", @"INSERT INTO dbSchedulingDocument (DocumentKey, SchedulingKey, ExecutionDate) VALUES ('CD_CANCELADOS', @p0, @p1);
            SELECT SCOPE_IDENTITY();", "CANCELADOS-" + DateTime.Now.ToString("yyyyMMddHHmmss"), DateTime.Now));
        Ejecutar("SATProcess", "INSERT INTO dbSchedulingCompanies (SchedulingDocumentId, CompanyId, Rfc) VALUES (@p0, 1, @p1)", id, rfc);
        Ejecutar("SATProcess", "INSERT INTO dbDownloadCenterTemplateFields (IdDocumentoProgramado, FechaInicial, FechaFinal, TipoComprobante, MetodoDescarga) VALUES (@p0, '2024-01-01', '2024-01-31 23:59:59', '0', @p1)",
            id, int.Parse(Environment.GetEnvironmentVariable("METODO") ?? "0"));

        Directory.CreateDirectory("Temp");
        File.WriteAllText(Path.Combine("Temp", "WebNotifications.txt"), string.Format("[APIURL={0}][Active=true][NotificationProjectID=1][NotificationID=CANCELADOS]",
            Environment.GetEnvironmentVariable("APIURL") ?? "http://127.0.0.1:8098/api/notificaciones"));
        Console.WriteLine("Documento programado " + id + " de verificación de cancelados; portal en " + Path.GetFullPath("portal"));
    }
}
Cancelados.Run();

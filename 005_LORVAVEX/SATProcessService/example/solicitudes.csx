// Después de preparar.csx: deja listas las bases para las solicitudes del monitor. En la base del sistema (SATProcess)
// las tablas de solicitudes de usuario y del centro de descargas; en la del proyecto 1 (eBookNorte) las de solicitudes
// del SAT, gMaestraSAT, conteos, cuadres y control, y la e.firma de ejemplo en SATFiel. Con SOLICITUD (por omisión
// SOL-JPR-1) agrega esa solicitud de usuario en espera: emitidos de enero de 2024 del proyecto 1 (o úsese Sincronizar
// de xSPA100010). Se corre con el intérprete csharp de Mono, desde la carpeta del programa compilado:
//   csharp -r:AZCopyStorage.dll -r:System.Data.dll ../../../example/solicitudes.csx
// Variables: SERVIDOR (127.0.0.1,14330), INICIALES (JPR), FIEL (carpeta con el .cer; la de stubs/php-downloader/ejemplo),
// SOLICITUD (vacío: no agrega ninguna).
using System.Data.SqlClient;
using System.IO;

static class Solicitudes
{
    static string Servidor = Environment.GetEnvironmentVariable("SERVIDOR") ?? "127.0.0.1,14330";

    public static object Ejecutar(string baseDatos, string sql, params object[] valores)
    {
        using (var conexion = new SqlConnection("Data Source=" + Servidor + ";Initial Catalog=" + baseDatos + ";User ID=sa;Password=sa"))
        using (var comando = new SqlCommand(sql, conexion))
        {
            for (int i = 0; i < valores.Length; i++) comando.Parameters.AddWithValue("@p" + i, valores[i]);
            conexion.Open();
            return comando.ExecuteScalar();
        }
    }

    // Corre el archivo de sql/ si su primera tabla aún no está.
    public static void Crear(string baseDatos, string archivo, string tabla)
    {
        if (Convert.ToInt32(Ejecutar(baseDatos, "SELECT COUNT(*) FROM sys.tables WHERE name = @p0", tabla)) == 0)
            Ejecutar(baseDatos, File.ReadAllText(Path.Combine("sql", archivo + ".sql")));
    }

    public static void Run()
    {
        string iniciales = Environment.GetEnvironmentVariable("INICIALES") ?? "JPR";
        string fiel = Environment.GetEnvironmentVariable("FIEL") ?? Path.Combine("..", "..", "..", "..", "..", "stubs", "php-downloader", "ejemplo", "fiel");
        string solicitud = Environment.GetEnvironmentVariable("SOLICITUD") ?? "SOL-" + iniciales + "-1";

        Crear("SATProcess", "dbSolicitudUsuario", "dbSolicitudUsuario");
        Crear("SATProcess", "dbScheduledDocumentLog", "dbScheduledDocumentLog");
        Crear("SATProcess", "dbSchedulingDocument", "dbSchedulingDocument");
        foreach (var tabla in new[] { "dbMAESTRA:dbCONF_BLOQ", "gMaestraSAT:gMaestraSAT", "SATFiel:SATFiel", "dbSolicitudSAT:dbSolicitudSAT",
                                      "dbSatCfdiDiario:dbSatCfdiDiario", "dbCuadresDiarios:dbCuadresDiarios", "dbControlSolicitud:dbControlSolicitud" })
            Crear("eBookNorte", tabla.Split(':')[0], tabla.Split(':')[1]);
        if (Convert.ToInt32(Ejecutar("eBookNorte", "SELECT COUNT(*) FROM SATFiel")) == 0)
        {
            byte[] cer = File.ReadAllBytes(Directory.GetFiles(fiel, "*.cer")[0]);
            byte[] key = Directory.GetFiles(fiel, "*.key").Select(File.ReadAllBytes).FirstOrDefault() ?? new byte[0];
            Ejecutar("eBookNorte", "INSERT INTO SATFiel (NUM_DOC, ArchivoCer, ArchivoKey) VALUES (1, @p0, @p1)", cer, key);
        }
        if (solicitud != "" && Convert.ToInt32(Ejecutar("SATProcess", "SELECT COUNT(*) FROM dbSolicitudUsuario WHERE IdInterno = @p0", solicitud)) == 0)
            Ejecutar("SATProcess", @"INSERT INTO dbSolicitudUsuario (IdInterno, Usuario, IdProject, FechaInicial, FechaFinal, TipoComprobante, EstatusSolicitud)
                VALUES (@p0, @p1, 1, @p2, @p3, 0, 0)", solicitud, iniciales, new DateTime(2024, 1, 1), new DateTime(2024, 1, 31));
        Console.WriteLine("Bases listas" + (solicitud != "" ? "; solicitud " + solicitud + " en espera" : ""));
    }
}
Solicitudes.Run();

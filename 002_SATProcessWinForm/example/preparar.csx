// Prepara una carpeta de configuración y las bases de ejemplo para abrir SATProcessWinForm contra el sustituto de
// SQL Server. Se corre con el intérprete csharp de Mono, desde la carpeta del programa compilado:
//   csharp -r:AZCopyStorage.dll -r:System.Data.dll -r:System.Xml.Linq.dll ../../../example/preparar.csx
// Variables: CARPETA (configuración, ./config), SERVIDOR (127.0.0.1,14330), INICIALES (JPR).
// También escribe Projects.sys y Permisos.cfg en la carpeta actual (la del programa) con dos empresas de ejemplo.
using System.Data.SqlClient;
using System.IO;
using System.Xml.Linq;
using AZCopyStorage.ConfigBlob.Common;

static class Preparar
{
    static string Servidor = Environment.GetEnvironmentVariable("SERVIDOR") ?? "127.0.0.1,14330";

    // Archivo .sys: elementos add con cada valor cifrado.
    public static void EscribirSys(string carpeta, string nombre, params string[] llavesValores)
    {
        var adds = Enumerable.Range(0, llavesValores.Length / 2).Select(i => new XElement("add",
            new XAttribute("key", llavesValores[2 * i]), new XAttribute("value", AESHelper.Encrypt(llavesValores[2 * i + 1]))));
        File.WriteAllText(Path.Combine(carpeta, nombre + ".sys"), new XElement("configuration", adds).ToString());
    }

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

    // Crea la tabla con su archivo de sql/ si aún no está; true si la creó.
    public static bool Crear(string baseDatos, string tabla)
    {
        if (Convert.ToInt32(Ejecutar(baseDatos, "SELECT COUNT(*) FROM sys.tables WHERE name = @p0", tabla)) > 0)
            return false;
        Ejecutar(baseDatos, File.ReadAllText(Path.Combine("sql", tabla + ".sql")));
        return true;
    }

    public static void Run()
    {
        string carpeta = Environment.GetEnvironmentVariable("CARPETA") ?? "config";
        string iniciales = Environment.GetEnvironmentVariable("INICIALES") ?? "JPR";
        Directory.CreateDirectory(carpeta);
        // Lorvavex.sys: base del sistema y base de contraseñas; MinetraCorp.sys: base corporativa.
        EscribirSys(carpeta, "Lorvavex", "Server", Servidor, "Username", "sa", "Password", "sa", "DbSystem", "SATProcess",
            "ServerPassword", Servidor, "UsernamePassword", "sa", "PasswordPassword", "sa", "DbPassword", "DbPass");
        EscribirSys(carpeta, "MinetraCorp", "Server", Servidor, "Username", "sa", "Password", "sa", "DbSystem", "MinetraCorp");

        if (Crear("DbPass", "dbTABPASS"))
            Ejecutar("DbPass", "INSERT INTO dbTABPASS (INICPW, NOMBREPW, PASET) VALUES (@p0, @p1, @p2)", iniciales, "Usuario de ejemplo", "");
        Crear("SATProcess", "dbSolicitudUsuario");
        Crear("SATProcess", "dbSolicitudSAT");
        if (Crear("MinetraCorp", "dbSolicitudUsuario"))
        {
            for (int i = 1; i <= 3; i++)
                Ejecutar("MinetraCorp", "INSERT INTO dbSolicitudUsuario (IdInterno, Usuario, IdProject, FechaInicial, FechaFinal, Mensaje) VALUES (@p0, @p1, 1, @p2, @p3, @p4)",
                    "SOL-" + iniciales + "-" + i, iniciales, new DateTime(2024, i, 1), new DateTime(2024, i, 28), "Solicitud de ejemplo " + i);
            Ejecutar("MinetraCorp", "INSERT INTO dbSolicitudUsuario (IdInterno, Usuario, IdProject, Mensaje) VALUES (@p0, @p1, 1, @p2)", "SOL-OTRO-1", "OTRO", "De otro usuario");
        }
        Empresas(iniciales);
        Console.WriteLine("Configuración en " + Path.GetFullPath(carpeta));
    }

    // Reporte "Metadatos VS CFDI" (xANR200010): Projects.sys y Permisos.cfg en la carpeta del programa (la actual)
    // con dos empresas del usuario, cada una con su base (libros gMaestraSAT y gMetadatosSAT) y metadatos de cada
    // mes del año en curso; a algunos les falta su CFDI.
    public static void Empresas(string iniciales)
    {
        string[,] empresas = { { "1", "NORTE", "Comercializadora del Norte", "EmpresaNorte" }, { "2", "SUR", "Servicios del Sur", "EmpresaSur" } };
        var proyectos = new XElement("projects");
        var usuario = new XElement("Usuario", new XAttribute("Iniciales", iniciales));
        for (int e = 0; e < 2; e++)
        {
            var fila = new XElement("project");
            string[] campos = { "ProjectId", empresas[e, 0], "ProjectKey", empresas[e, 1], "ProjectName", empresas[e, 2], "EbookServer", Servidor,
                "EbookUser", "sa", "EbookPassword", "sa", "EbookDatabase", empresas[e, 3], "PasswordServer", Servidor, "PasswordUser", "sa",
                "PasswordPassword", "sa", "PasswordDatabase", "DbPass" };
            for (int i = 0; i < campos.Length; i += 2)
                fila.Add(new XElement(campos[i], AESHelper.Encrypt(campos[i + 1])));
            proyectos.Add(fila);
            usuario.Add(new XElement("Proyecto", new XAttribute("Id", empresas[e, 0])));

            string db = empresas[e, 3];
            Crear(db, "dbMAESTRA");
            Crear(db, "gMaestraSAT");
            if (!Crear(db, "gMetadatosSAT"))
                continue;
            int anio = DateTime.Today.Year;
            for (int mes = 1; mes <= 12; mes++)
            {
                int metadatos = e == 0 ? 4 : 3;
                // Norte: le falta un CFDI en marzo y julio; Sur: uno en cada mes par y dos en diciembre.
                int faltan = e == 0 ? (mes == 3 || mes == 7 ? 1 : 0) : (mes == 12 ? 2 : mes % 2 == 0 ? 1 : 0);
                for (int i = 1; i <= metadatos; i++)
                {
                    string uuid = string.Format("{0}-{1:0000}{2:00}-{3:0000}", empresas[e, 1], anio, mes, i);
                    Ejecutar(db, "INSERT INTO gMetadatosSAT (UUID, RfcEmisor, NombreEmisor, RfcReceptor, NombreReceptor, FechaEmision, Monto, EfectoComprobante, Estatus) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 'I', 1)",
                        uuid, "PRO0101011A" + i, "Proveedor " + i, "EMP010101" + empresas[e, 1].Substring(0, 3), empresas[e, 2], new DateTime(anio, mes, 2 * i + 1), 1000m * i + mes);
                    if (i > faltan)
                        Ejecutar(db, "INSERT INTO gMaestraSAT (UUIDSAT, FechaFacturacionSAT, OrigenSAT) VALUES (@p0, @p1, 'Proveedores')", uuid, new DateTime(anio, mes, 2 * i + 1));
                }
            }
        }
        File.WriteAllText("Projects.sys", proyectos.ToString());
        File.WriteAllText("Permisos.cfg", new XElement("Permisos", usuario).ToString());
    }
}
Preparar.Run();

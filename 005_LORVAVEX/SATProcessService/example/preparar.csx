// Deja la carpeta del servicio como la deja el asistente xSPC500010 (sin él): Lorvavex.sys, MinetraCorp.sys,
// ServiceConfiguration.xml, Projects.sys y Permisos.cfg, y el usuario en la base de contraseñas (o la corporativa)
// del sustituto de SQL Server. Se corre con el intérprete csharp de Mono, desde la carpeta del programa compilado:
//   csharp -r:AZCopyStorage.dll -r:LORVAVEX.dll -r:System.Data.dll -r:System.Xml.Linq.dll ../../../example/preparar.csx
// Variables: SERVIDOR (127.0.0.1,14330), INICIALES (JPR), PUERTO (servidor de sockets del servicio, 8091),
// ORIGEN (0 Permisos.cfg y base de contraseñas, 1 Minetra Corp).
using System.Data.SqlClient;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using AZCopyStorage.ConfigBlob.Common;
using SATProcessCore.EntityObjects.Configuration.Service;

static class Preparar
{
    static string Servidor = Environment.GetEnvironmentVariable("SERVIDOR") ?? "127.0.0.1,14330";

    // Archivo .sys: elementos add con cada valor cifrado.
    public static void EscribirSys(string nombre, params string[] llavesValores)
    {
        var adds = Enumerable.Range(0, llavesValores.Length / 2).Select(i => new XElement("add",
            new XAttribute("key", llavesValores[2 * i]), new XAttribute("value", AESHelper.Encrypt(llavesValores[2 * i + 1]))));
        File.WriteAllText(nombre + ".sys", new XElement("configuration", adds).ToString());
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

    // Crea la tabla con su archivo de sql/ si aún no está.
    public static void Crear(string baseDatos, string tabla)
    {
        if (Convert.ToInt32(Ejecutar(baseDatos, "SELECT COUNT(*) FROM sys.tables WHERE name = @p0", tabla)) == 0)
            Ejecutar(baseDatos, File.ReadAllText(Path.Combine("sql", tabla + ".sql")));
    }

    // Tabla de usuarios con el usuario de ejemplo y, en la base corporativa, su permiso al proyecto 1.
    public static void Usuario(string baseDatos, string iniciales, bool corporativa)
    {
        Crear(baseDatos, "dbTABPASS");
        if (Convert.ToInt32(Ejecutar(baseDatos, "SELECT COUNT(*) FROM dbTABPASS WHERE INICPW = @p0", iniciales)) == 0)
            Ejecutar(baseDatos, "INSERT INTO dbTABPASS (INICPW, NOMBREPW, PASET) VALUES (@p0, @p1, @p2)", iniciales, "Usuario del servicio", "clave");
        if (!corporativa)
            return;
        Crear(baseDatos, "dbProyectosUsuario");
        if (Convert.ToInt32(Ejecutar(baseDatos, "SELECT COUNT(*) FROM dbProyectosUsuario WHERE Iniciales = @p0", iniciales)) == 0)
            Ejecutar(baseDatos, "INSERT INTO dbProyectosUsuario (Iniciales, IdProject) VALUES (@p0, 1)", iniciales);
    }

    public static void Run()
    {
        string iniciales = Environment.GetEnvironmentVariable("INICIALES") ?? "JPR";
        int origen = int.Parse(Environment.GetEnvironmentVariable("ORIGEN") ?? "0");
        EscribirSys("Lorvavex", "Server", Servidor, "Username", "sa", "Password", "sa", "DbSystem", "SATProcess",
            "ServerPassword", Servidor, "UsernamePassword", "sa", "PasswordPassword", "sa", "DbPassword", "DbPass");
        EscribirSys("MinetraCorp", "Server", Servidor, "Username", "sa", "Password", "sa", "DbSystem", "MinetraCorp");
        Usuario(origen == 1 ? "MinetraCorp" : "DbPass", iniciales, origen == 1);

        // Un proyecto (empresa) en Projects.sys, permitido al usuario en Permisos.cfg.
        var proyecto = new XElement("project");
        string[] campos = { "ProjectId", "1", "ProjectKey", "NORTE", "ProjectName", "Norte", "EbookServer", Servidor,
            "EbookUser", "sa", "EbookPassword", "sa", "EbookDatabase", "eBookNorte" };
        for (int i = 0; i < campos.Length; i += 2)
            proyecto.Add(new XElement(campos[i], AESHelper.Encrypt(campos[i + 1])));
        File.WriteAllText("Projects.sys", new XElement("projects", proyecto).ToString());
        File.WriteAllText("Permisos.cfg", new XElement("Permisos", new XElement("Usuario", new XAttribute("Iniciales", iniciales),
            new XElement("Proyecto", new XAttribute("Id", 1)))).ToString());

        var configuracion = new CLS_Configuration_Info
        {
            InstallationPath = Directory.GetCurrentDirectory(),
            Port = int.Parse(Environment.GetEnvironmentVariable("PUERTO") ?? "8091"),
            SourceData = origen,
            MinetraUserInitials = iniciales,
            MinetraUserName = "Usuario del servicio"
        };
        using (var escritor = new StreamWriter("ServiceConfiguration.xml"))
            new XmlSerializer(typeof(CLS_Configuration_Info)).Serialize(escritor, configuracion);
        Console.WriteLine("Servicio configurado en " + Directory.GetCurrentDirectory() + " para " + iniciales);
    }
}
Preparar.Run();

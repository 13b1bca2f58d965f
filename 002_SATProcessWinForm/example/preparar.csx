// Prepara una carpeta de configuración y las bases de ejemplo para abrir SATProcessWinForm contra el sustituto de
// SQL Server. Se corre con el intérprete csharp de Mono, desde la carpeta del programa compilado:
//   csharp -r:AZCopyStorage.dll -r:System.Data.dll -r:System.Xml.Linq.dll ../../../example/preparar.csx
// Variables: CARPETA (configuración, ./config), SERVIDOR (127.0.0.1,14330), INICIALES (JPR).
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
        Console.WriteLine("Configuración en " + Path.GetFullPath(carpeta));
    }
}
Preparar.Run();

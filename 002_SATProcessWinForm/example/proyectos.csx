// Prepara la carpeta del programa para el asistente del servicio (xSPC500010), que instala los archivos de la
// carpeta del programa: escribe Projects.sys con dos proyectos (bases eBook EbookNorte y EbookSur en el sustituto de
// SQL Server) y copia ahí Lorvavex.sys y MinetraCorp.sys de la carpeta de configuración. Después de preparar.csx:
//   csharp -r:AZCopyStorage.dll -r:System.Xml.Linq.dll ../../../example/proyectos.csx
// Variables: CARPETA (configuración, ./config), SERVIDOR (127.0.0.1,14330).
using System.IO;
using System.Xml.Linq;
using AZCopyStorage.ConfigBlob.Common;

string carpeta = Environment.GetEnvironmentVariable("CARPETA") ?? "config";
string servidor = Environment.GetEnvironmentVariable("SERVIDOR") ?? "127.0.0.1,14330";
var proyectos = new XElement("projects");
foreach (string nombre in new[] { "Norte", "Sur" })
{
    int id = nombre == "Norte" ? 1 : 2;
    var campos = new Dictionary<string, string> {
        { "ProjectId", id.ToString() }, { "ProjectKey", "P" + id }, { "ProjectName", nombre },
        { "EbookServer", servidor }, { "EbookUser", "sa" }, { "EbookPassword", "sa" }, { "EbookDatabase", "Ebook" + nombre },
        { "PasswordServer", servidor }, { "PasswordUser", "sa" }, { "PasswordPassword", "sa" }, { "PasswordDatabase", "DbPass" } };
    proyectos.Add(new XElement("project", campos.Select(c => new XElement(c.Key, AESHelper.Encrypt(c.Value)))));
}
File.WriteAllText("Projects.sys", proyectos.ToString());
foreach (string sys in new[] { "Lorvavex.sys", "MinetraCorp.sys" })
    File.Copy(Path.Combine(carpeta, sys), sys, true);
Console.WriteLine("Projects.sys, Lorvavex.sys y MinetraCorp.sys en " + Directory.GetCurrentDirectory());

using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace SATDownloaderCore.Example
{
    /// <summary>
    /// Hace lo que el anfitrión: carga SATDownloaderCore.dll, crea CLS_Execute, llama ExecuteOption y muestra
    /// OK, Description y Data de la respuesta. La carpeta de trabajo (con Lorvavex.sys) es la del ejemplo.
    ///   mono SATDownloaderCore.Example.exe [argumentos de la opción]
    /// Sin argumentos: "A 2024-01-01 2024-01-31 1 2 0 &lt;carpeta&gt;/Importacion_xml &lt;e.firma de ejemplo&gt;".
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var carpeta = AppDomain.CurrentDomain.BaseDirectory;
            var salida = Path.Combine(carpeta, "Importacion_xml");
            var argumentos = args.Length > 0 ? string.Join(" ", args)
                : $"A 2024-01-01 2024-01-31 1 2 0 {salida} {Path.GetFullPath(Path.Combine(carpeta, ConfigurationManager.AppSettings["fielEjemplo"]))}";

            var complemento = Assembly.LoadFrom(Path.Combine(carpeta, "SATDownloaderCore.dll"));
            var execute = complemento.CreateInstance("CLS_Execute");
            Console.WriteLine($"ExecuteOption(\"1\", \"{argumentos}\", \"{carpeta}\")");
            var respuesta = execute.GetType().GetMethod("ExecuteOption").Invoke(execute, new object[] { "1", argumentos, carpeta });

            foreach (var nombre in new[] { "OK", "Description", "Data" })
                Console.WriteLine($"{nombre}: {respuesta.GetType().GetProperty(nombre).GetValue(respuesta)}");
            if (Directory.Exists(salida))
                foreach (var archivo in Directory.GetFiles(salida, "*.xml"))
                    Console.WriteLine("Descargado: " + archivo);
            return (bool)respuesta.GetType().GetProperty("OK").GetValue(respuesta) ? 0 : 1;
        }
    }
}

// Sustituto del intérprete php.exe del paquete PHP CFDI: "php.exe -v" dice su versión; "php.exe SCRIPT ARGS" corre
// el script con python3 (los scripts de descarga de este paquete son los sustitutos en Python de los de PHP).
// Es un .exe de .NET para que Mono lo arranque aunque al descomprimirlo pierda el permiso de ejecución.
using System;
using System.Diagnostics;
using System.Linq;

namespace PhpStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("uso: php.exe -v | php.exe SCRIPT [ARGS]");
                return 1;
            }
            if (args[0] == "-v")
            {
                Console.WriteLine("PHP 8.1.0 (cli) (sustituto: corre los scripts con python3)");
                return 0;
            }
            var startInfo = new ProcessStartInfo("python3", string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\""))) { UseShellExecute = false };
            using (Process process = Process.Start(startInfo))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}

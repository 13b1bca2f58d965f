/*
 * Runs one service through install, start, stop and uninstall with the static
 * CLS_GeneralFunctions_BAL, after pointing SC_STATE at a new temporary folder and putting the
 * repository's stubs/sc folder first on PATH. Every step is checked with IsServiceInstalled or
 * IsServiceRunning, and each refused call is checked by the message of the Exception it throws.
 * The steps depend on one another, so their order matters.
 */
using SATProcessCore.BusinessLayer.Service;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace LORVAVEX.Tests
{
    /// <summary>
    /// Instalar, arrancar, detener y desinstalar el servicio por sc (stubs/sc, con su estado en una carpeta nueva).
    /// </summary>
    public class GeneralFunctionsTests
    {
        [Fact]
        public void Servicio_CicloCompletoYErroresDeSc()
        {
            string raiz = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "Enterprise.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd('/'));
            string carpeta = Path.Combine(Path.GetTempPath(), "sc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(carpeta);
            Environment.SetEnvironmentVariable("SC_STATE", Path.Combine(carpeta, "services.json"));
            // The check keeps PATH from growing when the test runs again in the same process.
            if (!Environment.GetEnvironmentVariable("PATH").Contains(Path.Combine(raiz, "stubs", "sc")))
                Environment.SetEnvironmentVariable("PATH", Path.Combine(raiz, "stubs", "sc") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            // These static fields are shared by the whole process and must be set before any
            // service call.
            CLS_GeneralFunctions_BAL.servicePath = carpeta;
            CLS_GeneralFunctions_BAL.TipoServicio = "PRUEBAS";

            // Sin registrar: no está instalado y arrancarlo falla con el error de sc.
            Assert.False(CLS_GeneralFunctions_BAL.IsServiceInstalled());
            Assert.Contains("FAILED 1060", Assert.Throws<Exception>(() => CLS_GeneralFunctions_BAL.StartService()).Message);

            // Registrado sin su programa en la carpeta: arrancar falla.
            CLS_GeneralFunctions_BAL.InstallService();
            Assert.True(CLS_GeneralFunctions_BAL.IsServiceInstalled());
            // A second install of the registered service is refused.
            Assert.StartsWith("InstallService: [SC] CreateService FAILED 1073", Assert.Throws<Exception>(() => CLS_GeneralFunctions_BAL.InstallService()).Message);
            Assert.StartsWith("StartService: [SC] StartService FAILED 2", Assert.Throws<Exception>(() => CLS_GeneralFunctions_BAL.StartService()).Message);

            // Con el programa: corre hasta que se detiene; detenerlo otra vez falla.
            string programa = Path.Combine(carpeta, CLS_GeneralFunctions_BAL.ServiceExecutable);
            // A script that only sleeps keeps the started service running; chmod makes it
            // executable.
            File.WriteAllText(programa, "#!/bin/sh\nexec sleep 600\n");
            Process.Start("chmod", "+x \"" + programa + "\"").WaitForExit();
            CLS_GeneralFunctions_BAL.StartService();
            Assert.True(CLS_GeneralFunctions_BAL.IsServiceRunning());
            CLS_GeneralFunctions_BAL.StopService();
            Assert.False(CLS_GeneralFunctions_BAL.IsServiceRunning());
            Assert.Contains("FAILED 1062", Assert.Throws<Exception>(() => CLS_GeneralFunctions_BAL.StopService()).Message);

            CLS_GeneralFunctions_BAL.UninstallService();
            Assert.False(CLS_GeneralFunctions_BAL.IsServiceInstalled());
        }
    }
}

/*
 * Tests MonitorSAT's defaults and its round trip through an XML file. A new instance has 72 hours
 * of life, the port from the SATProcessCore settings and Sunday as its only weekday. After each
 * queue list is filled and saved, LoadFromFile must return the same values. The overload with out
 * parameters reports a missing file through its false result, a null monitor and the caught
 * exception instead of throwing.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.MonitorSAT;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace LORVAVEX.Tests
{
    public class MonitorSATTests
    {
        [Fact]
        public void MonitorSAT_ValoresPorOmisionYViajeRedondoPorArchivo()
        {
            var monitor = new MonitorSAT();
            Assert.Equal(72, monitor.Configuracion.HorasDeVida);
            Assert.Equal(SATProcessCore.Properties.Settings.Default.AuditaNetServicePort, monitor.Configuracion.Puerto);
            Assert.Equal(new[] { DayOfWeek.Sunday }, monitor.Configuracion.DaysOfWeek);

            monitor.Configuracion.RutaInstalacion = "/opt/satprocess";
            monitor.Proyectos = new List<MonitorSATProyecto> { new MonitorSATProyecto { IdProyecto = 4, RFCEmpresa = "EKU9003173C9" } };
            monitor.EnEsperaDescarga = new List<MonitorSATEnEsperaDeDescarga> { new MonitorSATEnEsperaDeDescarga { NumDocSolicitud = 10, IdSolicitudSAT = "a1", IdProyecto = 4, Prioridad = 1 } };
            monitor.Descargando = new List<MonitorSATDescargando> { new MonitorSATDescargando { NumDocSolicitud = 11, IdSolicitudSAT = "b2", IdProyecto = 4 } };
            monitor.EnEsperaImportacion = new List<MonitorSATEnEsperaDeImportacion> { new MonitorSATEnEsperaDeImportacion { NumDocSolicitud = 12, IdSolicitudSAT = "c3", IdProyecto = 4, Prioridad = 2 } };
            monitor.Importando = new List<MonitorSATImportando> { new MonitorSATImportando { NumDocSolicitud = 13, IdSolicitudSAT = "d4", IdProyecto = 4 } };
            string archivo = Path.Combine(Path.GetTempPath(), "MonitorSAT-" + Guid.NewGuid().ToString("N") + ".xml");
            // Saves to a unique temp path, so parallel runs do not collide.
            monitor.SaveToFile(archivo);

            var leido = MonitorSAT.LoadFromFile(archivo);
            Assert.Equal("/opt/satprocess", leido.Configuracion.RutaInstalacion);
            Assert.Equal("EKU9003173C9", leido.Proyectos[0].RFCEmpresa);
            Assert.Equal(1, leido.EnEsperaDescarga[0].Prioridad);
            Assert.Equal("b2", leido.Descargando[0].IdSolicitudSAT);
            Assert.Equal(2, leido.EnEsperaImportacion[0].Prioridad);
            Assert.Equal(13, leido.Importando[0].NumDocSolicitud);
            // DaysOfMonth is never set here, yet 5 is read back, so the default holds the single
            // day 5 and survives saving.
            Assert.Equal(new[] { 5 }, leido.Configuracion.DaysOfMonth);

            Assert.False(MonitorSAT.LoadFromFile(archivo + ".no", out MonitorSAT nada, out Exception error));
            Assert.Null(nada);
            Assert.IsType<FileNotFoundException>(error);
        }
    }
}

/*
 * Tests the xANR200010 "Metadatos VS CFDI" screen. The constructor creates two project databases
 * with a per-run suffix and seeds gMetadatosSAT with metadata. Only some of that metadata gets a
 * matching gMaestraSAT row. Each pivot cell is the share of a month's metadata that has a CFDI:
 * Norte January 2/2 = 1.0, February 1/2 = 0.5, and Sur January 0/1 = 0. Buscar searches 2024 and
 * waits for the pivot's DataSource. The tests then check the cells, colours and export, and the
 * missing-items action for a focused cell.
 */
using AZCopyStorage.ConfigBlob.Common;
using DevExpress.XtraBars;
using DevExpress.XtraPivotGrid;
using LORVAVEX.PROCNASA.Classes;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using SATProcessWinForm.Forms.CuadresGlobales;
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace SATProcessWinForm.Tests
{
    /// <summary>
    /// "Metadatos VS CFDI" de 2024 para JPR: Norte con enero completo (2 de 2) y febrero a medias (1 de 2), Sur con un
    /// metadato de enero sin CFDI; Projects.sys y Permisos.cfg en la carpeta del programa.
    /// </summary>
    public class xANR200010Tests : IDisposable
    {
        private static readonly string Programa = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Eight hex digits of a GUID keep each run's database names apart.
        /// </summary>
        private readonly string sufijo = Guid.NewGuid().ToString("N").Substring(0, 8);

        public xANR200010Tests()
        {
            var proyectos = new XElement("projects");
            foreach (var empresa in new[] { new { Id = 1, Nombre = "Norte" }, new { Id = 2, Nombre = "Sur" } })
            {
                var fila = new XElement("project");
                // A flat list of name and value pairs. Indexing each item and grouping by i / 2
                // pairs them up, so items 0 and 1 become the group (ProjectId, 1), with First as
                // the element name and Last as its encrypted value.
                foreach (var campo in new[] { "ProjectId", empresa.Id.ToString(), "ProjectName", empresa.Nombre, "EbookServer", Entorno.Servidor, "EbookUser", "sa",
                    "EbookPassword", "sa", "EbookDatabase", empresa.Nombre + sufijo }.Select((v, i) => new { v, i }).GroupBy(x => x.i / 2))
                    fila.Add(new XElement(campo.First().v, AESHelper.Encrypt(campo.Last().v)));
                proyectos.Add(fila);
                // Each project database gets the three tables from the shipped SQL scripts.
                foreach (string libro in new[] { "dbMAESTRA", "gMaestraSAT", "gMetadatosSAT" })
                    Entorno.Ejecutar(empresa.Nombre + sufijo, File.ReadAllText(Path.Combine(Programa, "sql", libro + ".sql")));
            }
            File.WriteAllText(Path.Combine(Programa, "Projects.sys"), proyectos.ToString());
            // The user JPR is granted both projects.
            File.WriteAllText(Path.Combine(Programa, "Permisos.cfg"), "<Permisos><Usuario Iniciales=\"JPR\"><Proyecto Id=\"1\"/><Proyecto Id=\"2\"/></Usuario></Permisos>");
            Metadato("Norte", "N1", 1, true);
            Metadato("Norte", "N2", 1, true);
            Metadato("Norte", "N3", 2, true);
            Metadato("Norte", "N4", 2, false);
            Metadato("Sur", "S1", 1, false);
            gUsuario = new CLS_USUARIO { Iniciales = "JPR" };
        }

        private void Metadato(string empresa, string uuid, int mes, bool conCfdi)
        {
            // Every metadata row is issued on day 10 of the given month in 2024.
            Entorno.Ejecutar(empresa + sufijo, "INSERT INTO gMetadatosSAT (UUID, FechaEmision) VALUES (@p0, @p1)", uuid, new DateTime(2024, mes, 10));
            // Only rows marked with a CFDI get a gMaestraSAT match, so N4 and S1 count as missing.
            if (conCfdi)
                Entorno.Ejecutar(empresa + sufijo, "INSERT INTO gMaestraSAT (UUIDSAT) VALUES (@p0)", uuid);
        }

        public void Dispose()
        {
            File.Delete(Path.Combine(Programa, "Projects.sys"));
            File.Delete(Path.Combine(Programa, "Permisos.cfg"));
        }

        private static T Campo<T>(Form form, string nombre) => (T)form.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>Abre la pantalla, pide 2024 con Buscar y espera la tabla dinámica llena.</summary>
        private static PivotGridControl Buscar(Pantalla pantalla)
        {
            PivotGridControl pivot = null;
            Pantalla.EnHilo(() =>
            {
                pivot = Campo<PivotGridControl>(pantalla.Form, "PorcentajeDescargasPivotGridControl");
                Campo<DevExpress.XtraEditors.SpinEdit>(pantalla.Form, "AnioSpinEdit").Value = 2024;
            });
            pantalla.Pulsar("SearchSimpleButton");
            object datos = null;
            // Polls the DataSource on the UI thread up to 600 × 50 ms, about 30 s.
            for (int i = 0; i < 600 && datos == null; i++, Thread.Sleep(50))
                Pantalla.EnHilo(() => datos = pivot.DataSource);
            Assert.NotNull(datos);
            return pivot;
        }

        [Fact]
        public void Buscar_CruzaMesesYEmpresas_PintaCadaCelda_YLaExportacionLoConserva()
        {
            using (var pantalla = new Pantalla(() => new xANR200010()))
            {
                PivotGridControl pivot = Buscar(pantalla);
                string xlsx = Path.Combine(Path.GetTempPath(), "xANR200010-" + Guid.NewGuid().ToString("N") + ".xlsx"), xls = Path.ChangeExtension(xlsx, ".xls");
                Pantalla.EnHilo(() =>
                {
                    // Fields[0] holds the months and Fields[1] the companies. All twelve months
                    // appear even without data, so index 11 is December.
                    Assert.Equal(new object[] { "01. Enero", "02. Febrero", "12. Diciembre", "Norte", "Sur" },
                        new[] { pivot.GetFieldValue(pivot.Fields[0], 0), pivot.GetFieldValue(pivot.Fields[0], 1), pivot.GetFieldValue(pivot.Fields[0], 11), pivot.GetFieldValue(pivot.Fields[1], 0), pivot.GetFieldValue(pivot.Fields[1], 1) });
                    // A Point is used here only as a pair of counts: 12 columns by 2 rows.
                    Assert.Equal(new Point(12, 2), new Point(pivot.Cells.ColumnCount, pivot.Cells.RowCount));
                    pivot.ExportToXlsx(xlsx);
                    pivot.ExportToXls(xls);
                });

                IWorkbook libro;
                using (var archivo = File.OpenRead(xlsx)) libro = new XSSFWorkbook(archivo);
                ISheet hoja = libro.GetSheetAt(0);
                Assert.Equal(new[] { "01. Enero", "02. Febrero" }, new[] { hoja.GetRow(0).GetCell(1).StringCellValue, hoja.GetRow(0).GetCell(2).StringCellValue });
                // Row 1 is Norte with 1.0, 0.5, and 0.0 for March, which has no data. Row 2 is Sur
                // with 0.0.
                Assert.Equal(new object[] { "Norte", 1.0, 0.5, 0.0, "Sur", 0.0 }, new object[] { hoja.GetRow(1).GetCell(0).StringCellValue, hoja.GetRow(1).GetCell(1).NumericCellValue,
                    hoja.GetRow(1).GetCell(2).NumericCellValue, hoja.GetRow(1).GetCell(3).NumericCellValue, hoja.GetRow(2).GetCell(0).StringCellValue, hoja.GetRow(2).GetCell(1).NumericCellValue });
                // El color de cada celda es el que le dio la pantalla (YellowGreen completo, Salmon incompleto).
                Func<ICell, string> color = c => BitConverter.ToString(((XSSFColor)c.CellStyle.FillForegroundColorColor).RGB);
                // BitConverter.ToString gives the RGB bytes as hyphenated hex. Norte January is
                // complete; Norte February and Sur January are incomplete.
                Assert.Equal(new[] { "9A-CD-32", "FA-80-72", "FA-80-72" }, new[] { color(hoja.GetRow(1).GetCell(1)), color(hoja.GetRow(1).GetCell(2)), color(hoja.GetRow(2).GetCell(1)) });
                // The percentage number format must survive the export.
                Assert.Equal("0.00%", hoja.GetRow(1).GetCell(2).CellStyle.GetDataFormatString());

                // The .xls export, read back with HSSF, must keep the same values.
                using (var archivo = File.OpenRead(xls)) libro = new HSSFWorkbook(archivo);
                Assert.Equal(0.5, libro.GetSheetAt(0).GetRow(1).GetCell(2).NumericCellValue);
                Assert.Equal("Sur", libro.GetSheetAt(0).GetRow(2).GetCell(0).StringCellValue);

                // Sin empresas para el usuario la búsqueda no da renglones y la tabla dinámica queda vacía.
                File.WriteAllText(Path.Combine(Programa, "Permisos.cfg"), "<Permisos/>");
                pantalla.Pulsar("SearchSimpleButton");
                Contestador.Esperar("No se encontraron resultados");
                Pantalla.EnHilo(() => Assert.Equal(0, pivot.Cells.RowCount));
            }
        }

        [Fact]
        public void VerFaltantes_AbreLosComprobantesQueFaltan_OAvisaComoEstaElMes()
        {
            using (var pantalla = new Pantalla(() => new xANR200010()))
            {
                PivotGridControl pivot = Buscar(pantalla);
                Action<int, int> verFaltantes = (mes, empresa) => Pantalla.EnHilo(() =>
                {
                    // The Point is (column, row): the month index first, then the company index.
                    pivot.Cells.FocusedCell = new Point(mes, empresa);
                    Campo<BarButtonItem>(pantalla.Form, "VerFaltantesBarButtonItem").PerformClick();
                });

                // Febrero de Norte: la ventana de faltantes con el metadato sin CFDI.
                verFaltantes(1, 0);
                xANP200010 faltantes = null;
                // Polls the open forms for a visible faltantes window, for up to 30 s. ToArray
                // takes a snapshot first, since forms may open during the enumeration.
                for (int i = 0; i < 600 && faltantes == null; i++, Thread.Sleep(50))
                    faltantes = Application.OpenForms.Cast<Form>().ToArray().OfType<xANP200010>().FirstOrDefault(f => f.Visible);
                Assert.NotNull(faltantes);
                // In February only N4 lacks a CFDI.
                Assert.Equal(new[] { "N4" }, faltantes.dtComprobantes.Rows.Cast<DataRow>().Select(r => (string)r["UUID"]));
                Assert.Equal("Metadatos completos del mes de Febrero.\n Comprobantes incompletos del mes de Febrero", faltantes.Mensaje);
                // The window is closed on its own thread through Invoke.
                faltantes.Invoke(new Action(faltantes.Close));

                // Enero de Norte está completo; marzo de Sur no tiene metadatos.
                verFaltantes(0, 0);
                Assert.Contains("Metadatos completos del mes de Enero.\n Comprobantes completos del mes de Enero", Contestador.Esperar("Metadatos completos del mes de Enero.\n Comprobantes completos del mes de Enero"));
                // Column 2 is March and row 1 is Sur. That month has no metadata, so the metadata
                // is reported as incomplete.
                verFaltantes(2, 1);
                Contestador.Esperar("Metadatos incompletos del mes de Marzo.\n Comprobantes completos del mes de Marzo");
            }
        }
    }
}

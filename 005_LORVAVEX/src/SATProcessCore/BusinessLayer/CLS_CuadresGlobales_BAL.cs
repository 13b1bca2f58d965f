using LORVAVEX.PROCNASA.BackgroundTask;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.DataLayer;
using SATProcessCore.EntityObjects.Permissions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace SATProcessCore.BusinessLayer
{
    /// <summary>
    /// Cuadres globales "Metadatos VS CFDI": por empresa del usuario y mes del año, la fracción de los metadatos del
    /// SAT cuyo CFDI ya está en la base de la empresa, y los comprobantes que faltan.
    /// </summary>
    public class CLS_CuadresGlobales_BAL
    {
        private static readonly string[] Meses = { "Enero", "Febrero", "Marzo", "Abril", "Mayo", "Junio", "Julio", "Agosto", "Septiembre", "Octubre", "Noviembre", "Diciembre" };

        /// <summary>Archivo de permisos (Permisos.cfg); vacío toma el de la carpeta del programa.</summary>
        private readonly string PermissionsPath;

        public CLS_CuadresGlobales_BAL(string PermissionsPath)
        {
            this.PermissionsPath = PermissionsPath;
        }

        /// <summary>
        /// Un renglón por empresa y mes (ANIO, NUMEROMES, MES "01. Enero", PROYECTO, PORCENTAJE de 0 a 1,
        /// METADATOSCOMPLETOS). Un mes sin metadatos queda en 0 con los metadatos incompletos. projectId 0 toma
        /// todas las empresas del usuario.
        /// </summary>
        public DataTable GetPorcentajesMultiempresa(int anio, CLS_BackgroundCallBack callBack, int projectId)
        {
            try
            {
                DataTable table = new DataTable("Porcentajes");
                table.Columns.Add("ANIO", typeof(int));
                table.Columns.Add("NUMEROMES", typeof(int));
                table.Columns.Add("MES", typeof(string));
                table.Columns.Add("PROYECTO", typeof(string));
                table.Columns.Add("PORCENTAJE", typeof(double));
                table.Columns.Add("METADATOSCOMPLETOS", typeof(bool));
                foreach (Project project in GetProjects().Where(x => projectId == 0 || x.Id == projectId))
                {
                    callBack?.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "SHOWSPLASH", MssgDet = "Empresa " + project.Name });
                    Dictionary<int, Tuple<int, int>> totales = new CLS_CuadresGlobales_DAL(project.EbookConnectionString).GetTotalesPorMes(anio);
                    for (int mes = 1; mes <= 12; mes++)
                    {
                        Tuple<int, int> total;
                        bool conMetadatos = totales.TryGetValue(mes, out total) && total.Item1 > 0;
                        table.Rows.Add(anio, mes, string.Format("{0:00}. {1}", mes, Meses[mes - 1]), project.Name,
                            conMetadatos ? (double)total.Item2 / total.Item1 : 0.0, conMetadatos);
                    }
                }
                return table;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("GetPorcentajesMultiempresa: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Metadatos del mes de la empresa (por su nombre) que no tienen su CFDI.
        /// </summary>
        public DataTable GetDataTableComprobantesFaltantesMultiempresa(int anio, int mes, string proyecto)
        {
            try
            {
                Project project = GetProjects().FirstOrDefault(x => x.Name == proyecto);
                if (project == null)
                {
                    throw new Exception(string.Format("La empresa {0} no está entre las del usuario.", proyecto));
                }
                return new CLS_CuadresGlobales_DAL(project.EbookConnectionString).GetComprobantesFaltantes(anio, mes);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("GetDataTableComprobantesFaltantesMultiempresa: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Empresas que puede ver el usuario en sesión.
        /// </summary>
        private List<Project> GetProjects()
        {
            return CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance().GetByUserInitials(gUsuario.Iniciales, this.PermissionsPath).Projects;
        }
    }
}

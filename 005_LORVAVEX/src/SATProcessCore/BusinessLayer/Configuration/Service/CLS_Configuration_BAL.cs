using LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.MonitorSAT;
using SATProcessCore.EntityObjects.Configuration.Service;
using SATProcessCore.EntityObjects.Enums;
using SATProcessCore.Properties;
using System;
using System.IO;
using System.Xml.Serialization;

namespace SATProcessCore.BusinessLayer.Configuration.Service
{
    /// <summary>
    /// Lee y guarda la configuración del servicio (CLS_Configuration_Info) en el archivo XML que nombra
    /// Settings.ServiceConfigurationFileName, en la carpeta del programa: la del asistente al configurar y la del
    /// servicio una vez copiado a su carpeta de instalación. Sin ese archivo lee el MonitorSAT que guarda el asistente
    /// anterior (xANC740010) en la misma carpeta.
    /// </summary>
    public class CLS_Configuration_BAL
    {
        #region Atributos
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(CLS_Configuration_Info));
        #endregion

        #region Properties
        public string FilePath { get; private set; }
        #endregion

        #region Constructor
        public CLS_Configuration_BAL()
        {
            FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Settings.Default.ServiceConfigurationFileName);
        }
        #endregion

        #region Metodos
        /// <summary>
        /// La configuración guardada, o null si aún no hay archivo (primera instalación).
        /// </summary>
        public CLS_Configuration_Info LoadFromFile()
        {
            if (!File.Exists(FilePath))
            {
                return LoadFromMonitorFile();
            }

            using (var reader = new StreamReader(FilePath))
            {
                return (CLS_Configuration_Info)Serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// La configuración del archivo MonitorSAT (Settings.MonitorConfigurationFileName) de la misma carpeta, con los
        /// datos que leen el servicio, el monitor y el módulo; null si tampoco existe.
        /// </summary>
        private CLS_Configuration_Info LoadFromMonitorFile()
        {
            string monitorPath = Path.Combine(Path.GetDirectoryName(FilePath), Settings.Default.MonitorConfigurationFileName);
            if (!File.Exists(monitorPath))
            {
                return null;
            }

            MonitorSATConfiguracion monitor = MonitorSAT.LoadFromFile(monitorPath).Configuracion;
            eServiceType serviceType;
            Enum.TryParse(monitor.TipoServicio, out serviceType);
            return new CLS_Configuration_Info
            {
                MinetraUserInitials = monitor.Usuario,
                ServiceType = (int)serviceType,
                Port = monitor.Puerto,
                SourceData = monitor.SourcePermissions,
                ExpirationHours = monitor.HorasDeVida,
                ParallelDownloads = monitor.DescargasSimultaneas,
                ParallelExtractions = monitor.ExtraccionesSimultaneas,
                ParallelImportations = monitor.ImportacionesSimultaneas,
                InstallationPath = monitor.RutaInstalacion,
                WindowsUser = monitor.UsuarioWindows
            };
        }

        /// <summary>
        /// Guarda la configuración del servicio y la del cliente (telemetría).
        /// </summary>
        public void SaveToFile(CLS_Configuration_Info configuration, CLS_EstuderConfigurationInfo clientConfiguration)
        {
            using (var writer = new StreamWriter(FilePath, false))
            {
                Serializer.Serialize(writer, configuration);
            }

            if (clientConfiguration != null)
            {
                new CLS_ClientConfiguration().Save(clientConfiguration);
            }
        }
        #endregion
    }
}

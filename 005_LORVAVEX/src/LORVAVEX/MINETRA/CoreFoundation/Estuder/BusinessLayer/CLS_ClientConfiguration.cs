using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using System;
using System.IO;
using System.Xml.Serialization;

namespace LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer
{
    /// <summary>
    /// Lee y guarda la configuración del cliente (CLS_EstuderConfigurationInfo) en un archivo XML de la carpeta
    /// del programa.
    /// </summary>
    public class CLS_ClientConfiguration
    {
        #region Atributos
        public const string FileName = "ClientConfiguration.xml";

        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(CLS_EstuderConfigurationInfo));
        #endregion

        #region Properties
        public string FilePath { get; private set; }
        #endregion

        #region Constructor
        public CLS_ClientConfiguration()
        {
            FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
        }
        #endregion

        #region Metodos
        /// <summary>
        /// La configuración guardada; sin archivo, una nueva con los valores por omisión.
        /// </summary>
        public CLS_EstuderConfigurationInfo GetConfig()
        {
            if (!File.Exists(FilePath))
            {
                return new CLS_EstuderConfigurationInfo();
            }

            using (var reader = new StreamReader(FilePath))
            {
                return (CLS_EstuderConfigurationInfo)Serializer.Deserialize(reader);
            }
        }

        public void Save(CLS_EstuderConfigurationInfo configuration)
        {
            using (var writer = new StreamWriter(FilePath, false))
            {
                Serializer.Serialize(writer, configuration);
            }
        }
        #endregion
    }
}

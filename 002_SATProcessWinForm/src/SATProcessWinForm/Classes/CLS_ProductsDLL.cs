using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SATProcessWinForm.Classes
{
    /// <summary>
    /// Lista de los archivos de cada satélite (programa) que se instala, del XML ProductsDLL.xml de la carpeta del
    /// programa: &lt;Productos&gt;&lt;Satelite Nombre="…"&gt;&lt;Dll&gt;archivo&lt;/Dll&gt;…&lt;/Satelite&gt;&lt;/Productos&gt;.
    /// </summary>
    public class CLS_ProductsDLL
    {
        public const string FileName = "ProductsDLL.xml";

        public class SateliteInfo
        {
            public string NameSatelite { get; set; }
            public string NameDll { get; set; }
        }

        /// <summary>
        /// Un renglón por archivo de cada satélite.
        /// </summary>
        public static List<SateliteInfo> LoadXML()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
            return XDocument.Load(path).Descendants("Satelite")
                .SelectMany(satelite => satelite.Elements("Dll").Select(dll => new SateliteInfo
                {
                    NameSatelite = (string)satelite.Attribute("Nombre"),
                    NameDll = dll.Value.Trim()
                }))
                .ToList();
        }
    }
}

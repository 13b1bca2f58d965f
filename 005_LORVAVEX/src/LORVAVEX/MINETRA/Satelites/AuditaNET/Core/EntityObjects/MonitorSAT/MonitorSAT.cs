using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.MonitorSAT
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[XmlRootAttribute(Namespace = "", IsNullable = false)]
	public class MonitorSAT {
		
		private MonitorSATConfiguracion configuracionField;

		private List<MonitorSATProyecto> proyectosField;

		private List<MonitorSATEnEsperaDeDescarga> esperandoDescargaField;

		private List<MonitorSATDescargando> descargandoField;

		private List<MonitorSATEnEsperaDeImportacion> esperandoImportacionField;

		private List<MonitorSATImportando> importandoField;

		public MonitorSATConfiguracion Configuracion {
			get {
				return this.configuracionField;
			}
			set {
				this.configuracionField = value;
			}
		}

		[System.Xml.Serialization.XmlArrayItemAttribute("Proyecto", IsNullable = false)]
		public List<MonitorSATProyecto> Proyectos {
			get {
				return this.proyectosField;
			}
			set {
				this.proyectosField = value;
			}
		}

		[XmlArrayItem("EnEsperaDescarga", IsNullable = false)]
		public List<MonitorSATEnEsperaDeDescarga> EnEsperaDescarga
		{
			get
			{
				return this.esperandoDescargaField;
			}
			set
			{
				this.esperandoDescargaField = value;
			}
		}

		[XmlArrayItem("Descargando", IsNullable = false)]
		public List<MonitorSATDescargando> Descargando
		{
			get
			{
				return this.descargandoField;
			}
			set
			{
				this.descargandoField = value;
			}
		}

		[XmlArrayItem("EnEsperaImportacion", IsNullable = false)]
		public List<MonitorSATEnEsperaDeImportacion> EnEsperaImportacion
		{
			get
			{
				return this.esperandoImportacionField;
			}
			set
			{
				this.esperandoImportacionField = value;
			}
		}

		[XmlArrayItem("Importando", IsNullable = false)]
		public List<MonitorSATImportando> Importando
		{
			get
			{
				return this.importandoField;
			}
			set
			{
				this.importandoField = value;
			}
		}

		public MonitorSAT()
		{
			if (this.Configuracion == null)
			{
				this.Configuracion = new MonitorSATConfiguracion()
				{
					HorasDeVida = 72,
					DescargasSimultaneas = 3,
					ExtraccionesSimultaneas = 3,
					ImportacionesSimultaneas = 3,
					Puerto = SATProcessCore.Properties.Settings.Default.AuditaNetServicePort,
					DescargaDiaria = true,
					DiasAtras = 4,
					Reintentos = 3,
					RetryTime = 15,
					DayTime = new DateTime(2000, 1, 1, 0, 30, 0),
					RepasoSemanal = true,
					DaysOfWeek = new DayOfWeek[] { DayOfWeek.Sunday },
					WeekTime = new DateTime(2000, 1, 1, 1, 0, 0),
					RepasoMensual = true,
					DaysOfMonth = new int[] { 5 },
					MonthTime = new DateTime(2000, 1, 1, 1, 30, 0)
				};
			}
		}

		private static XmlSerializer Serializer
		{
			get
			{
				if (sSerializer == null) sSerializer = new XmlSerializer(typeof(MonitorSAT));
				return sSerializer;
			}
		}

		public virtual string Serialize(Encoding encoding)
		{
			StreamReader streamReader = null;
			MemoryStream memoryStream = null;

			try
			{
				memoryStream = new MemoryStream();
				var xmlWriterSettings = new XmlWriterSettings() { Encoding = encoding };
				var xmlWriter = XmlWriter.Create(memoryStream, xmlWriterSettings);

				Serializer.Serialize(xmlWriter, this);
				memoryStream.Seek(0, SeekOrigin.Begin);
				streamReader = new StreamReader(memoryStream);
				return streamReader.ReadToEnd();
			}
			finally
			{
				if (streamReader != null) streamReader.Dispose();
				if (memoryStream != null) memoryStream.Dispose();
			}
		}

		public virtual string Serialize()
		{
			return Serialize(Encoding.UTF8);
		}

		/// <summary>
		/// Deserializes workflow markup into an MonitorSAT object
		/// </summary>
		/// <param name="xml">string workflow markup to deserialize</param>
		/// <param name="obj">Output MonitorSAT object</param>
		/// <param name="exception">output Exception value if deserialize failed</param>
		/// <returns>true if this XmlSerializer can deserialize the object; otherwise, false</returns>
		public static bool Deserialize(string xml, out MonitorSAT obj, out Exception exception)
		{
			exception = null;
			obj = null;

			try
			{
				obj = Deserialize(xml);
				return true;
			}
			catch (Exception ex)
			{
				exception = ex;
				return false;
			}
		}

		public static bool Deserialize(string xml, out MonitorSAT obj)
		{
			Exception exception = null;
			return Deserialize(xml, out obj, out exception);
		}

		public static MonitorSAT Deserialize(string xml)
		{
			StringReader stringReader = null;
			try
			{
				stringReader = new StringReader(xml);
				return ((MonitorSAT)(Serializer.Deserialize(XmlReader.Create(stringReader))));
			}
			finally
			{
				if (stringReader != null) stringReader.Dispose();
			}
		}

		/// <summary>
		/// Serializes current MonitorSAT object into file
		/// </summary>
		/// <param name="fileName">full path of outupt xml file</param>
		/// <param name="encoding">Enncoding method</param>
		/// <param name="exception">output Exception value if failed</param>
		/// <returns>true if can serialize and save into file; otherwise, false</returns>
		public virtual bool SaveToFile(string fileName, Encoding encoding, out Exception exception)
		{
			exception = null;
			try
			{
				SaveToFile(fileName, encoding);
				return true;
			}
			catch (Exception ex)
			{
				exception = ex;
				return false;
			}
		}

		public virtual bool SaveToFile(string fileName, out Exception exception)
		{
			return SaveToFile(fileName, Encoding.UTF8, out exception);
		}

		public virtual void SaveToFile(string fileName)
		{
			SaveToFile(fileName, Encoding.UTF8);
		}

		public virtual void SaveToFile(string fileName, Encoding encoding)
		{
			StreamWriter streamWriter = null;
			try
			{
				string xmlString = Serialize(encoding);
				streamWriter = new StreamWriter(fileName, false, encoding);
				streamWriter.WriteLine(xmlString);
				streamWriter.Close();
			}
			finally
			{
				if (streamWriter != null) streamWriter.Dispose();
			}
		}

		/// <summary>
		/// Deserializes xml markup from file into an MonitorSAT object
		/// </summary>
		/// <param name="fileName">string xml file to load and deserialize</param>
		/// <param name="obj">Output MonitorSAT object</param>
		/// <param name="exception">output Exception value if deserialize failed</param>
		/// <returns>true if this XmlSerializer can deserialize the object; otherwise, false</returns>
		public static bool LoadFromFile(string fileName, Encoding encoding, out MonitorSAT obj, out Exception exception)
		{
			exception = null;
			obj = null;
			try
			{
				obj = LoadFromFile(fileName, encoding);
				return true;
			}
			catch (Exception ex)
			{
				exception = ex;
				return false;
			}
		}

		public static bool LoadFromFile(string fileName, out MonitorSAT obj, out Exception exception)
		{
			return LoadFromFile(fileName, Encoding.UTF8, out obj, out exception);
		}

		public static bool LoadFromFile(string fileName, out MonitorSAT obj)
		{
			Exception exception = null;
			return LoadFromFile(fileName, out obj, out exception);
		}

		public static MonitorSAT LoadFromFile(string fileName)
		{
			return LoadFromFile(fileName, Encoding.UTF8);
		}

		public static MonitorSAT LoadFromFile(string fileName, Encoding encoding)
		{
			FileStream file = null;
			StreamReader sr = null;
			try
			{
				file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				sr = new StreamReader(file, encoding);
				string xmlString = sr.ReadToEnd();
				sr.Close();
				file.Close();
				return Deserialize(xmlString);
			}
			finally
			{
				if (file != null) file.Dispose();
				if (sr != null) sr.Dispose();
			}
		}
        private static XmlSerializer sSerializer;
    }

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class MonitorSATConfiguracion
	{
		private int frecuenciaField;

		private int descargasSimultaneasField;

		private int importacionesSimultaneasField;

		private int importacionesPorEmpresaField;

		private int horasDeVidaField;

		private string _Usuario;
		private string _Password;
		private int _Puerto;
		private string _RutaInstalacion;
		private int _ExtraccionesSimultaneas;
		private string _UsuarioWindows;
		private string _TipoServicio;
		private string _MonthRule;
		private bool _DescargaDiaria;
		private int _DiasAtras;
		private int _Reintentos;
        private int _RetryTime;
		private DateTime _DayTime;
		private bool _RepasoSemanal;
		private DayOfWeek[] _DaysOfWeek;
		private DateTime _WeekTime;
		private bool _RepasoMensual;
		private int[] _DaysOfMonth;
		private DateTime _MonthTime;

		public int Frecuencia {
			get {
				return this.frecuenciaField;
			}
			set {
				this.frecuenciaField = value;
			}
		}

		public int DescargasSimultaneas {
			get {
				return this.descargasSimultaneasField;
			}
			set {
				this.descargasSimultaneasField = value;
			}
		}

		public int ImportacionesSimultaneas {
			get {
				return this.importacionesSimultaneasField;
			}
			set {
				this.importacionesSimultaneasField = value;
			}
		}

		public int ImportacionesPorEmpresa {
			get {
				return this.importacionesPorEmpresaField;
			}
			set {
				this.importacionesPorEmpresaField = value;
			}
		}

		public int HorasDeVida {
			get {
				return this.horasDeVidaField;
			}
			set {
				this.horasDeVidaField = value;
			}
		}

		public string Usuario
		{
			get
			{
				return this._Usuario;
			}
			set
			{
				this._Usuario = value;
			}
		}

		public string Password
		{
			get
			{
				return this._Password;
			}
			set
			{
				this._Password = value;
			}
		}

		public int Puerto
		{
			get
			{
				return this._Puerto;
			}
			set
			{
				this._Puerto = value;
			}
		}

		public string RutaInstalacion
		{
			get
			{
				return this._RutaInstalacion;
			}
			set
			{
				this._RutaInstalacion = value;
			}
		}

		public int ExtraccionesSimultaneas
		{
			get
			{
				return this._ExtraccionesSimultaneas;
			}
			set
			{
				this._ExtraccionesSimultaneas = value;
			}
		}

		public string UsuarioWindows
		{
			get
			{
				return this._UsuarioWindows;
			}
			set
			{
				this._UsuarioWindows = value;
			}
		}

		public string TipoServicio
		{
			get
			{
				return this._TipoServicio;
			}
			set
			{
				this._TipoServicio = value;
			}
		}

		/// <summary>
		/// Reglas para el Repaso Mensual
		/// </summary>
		public string MonthRule
		{
			get
			{
				return this._MonthRule;
			}
			set
			{
				this._MonthRule = value;
			}
		}

		public int SourcePermissions
		{
			get;
			set;
		}

		/// <summary>
		/// Indica si se quiere hacer la descarga programada diaria.
		/// </summary>
		public bool DescargaDiaria
		{
			get
			{
				return this._DescargaDiaria;
			}
			set
			{
				this._DescargaDiaria = value;
			}
		}

		/// <summary>
		/// Cantidad de días atrás a descargar.
		/// </summary>
		public int DiasAtras
		{
			get
			{
				return this._DiasAtras;
			}
			set
			{
				this._DiasAtras = value;
			}
		}

		/// <summary>
		/// Número de intentos de descarga por proyecto.
		/// </summary>
		public int Reintentos
		{
			get
			{
				return this._Reintentos;
			}
			set
			{
				this._Reintentos = value;
			}
		}

        /// <summary>
        /// Cantidad de minutos de espera para el reintento de descarga
        /// </summary>
        public int RetryTime
        {
            get
            {
                return this._RetryTime;
            }
            set
            {
                this._RetryTime = value;
            }
        }

		/// <summary>
		/// Hora de ejecución de la Descarga Diaria.
		/// </summary>
		public DateTime DayTime
		{
			get
			{
				return this._DayTime;
			}
			set
			{
				this._DayTime = value;
			}
		}

		/// <summary>
		/// Indica si se quiere hacer el Repaso Semanal.
		/// </summary>
		public bool RepasoSemanal
		{
			get
			{
				return this._RepasoSemanal;
			}
			set
			{
				this._RepasoSemanal = value;
			}
		}

		/// <summary>
		/// Días de la semana en que se quiere ejecutar el Repaso Semanal.
		/// </summary>
		public DayOfWeek[] DaysOfWeek
		{
			get
			{
				if (this._DaysOfWeek != null)
				{
					return this._DaysOfWeek;
				}
				else
				{
					return new DayOfWeek[] { };
				}
			}
			set
			{
				this._DaysOfWeek = value == null ? new DayOfWeek[] { } : value;
			}
		}

		/// <summary>
		/// Hora en que se quiere que se ejecute el Repaso Semanal.
		/// </summary>
		public DateTime WeekTime
		{
			get
			{
				return this._WeekTime;
			}
			set
			{
				this._WeekTime = value;
			}
		}

		/// <summary>
		/// Indica si se quiere hacer el Repaso Mensual.
		/// </summary>
		public bool RepasoMensual
		{
			get
			{
				return this._RepasoMensual;
			}
			set
			{
				this._RepasoMensual = value;
			}
		}

		/// <summary>
		/// Días del mes en que se quiere ejecutar el Repaso Mensual.
		/// </summary>
		public int[] DaysOfMonth
		{
			get
			{
				if (this._DaysOfMonth != null)
				{
					return this._DaysOfMonth;
				}
				else
				{
					return new int[] { };
				}
			}
			set
			{
				this._DaysOfMonth = value == null ? new int[] { } : value;
			}
		}

		/// <summary>
		/// Hora en que se quiere que se ejecute el Repaso Mensual.
		/// </summary>
		public DateTime MonthTime
		{
			get
			{
				return this._MonthTime;
			}
			set
			{
				this._MonthTime = value;
			}
		}
	}
}

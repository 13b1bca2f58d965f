namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.MonitorSAT
{
	/// <summary>
	/// Proyecto (empresa) vigilado por el monitor.
	/// </summary>
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	public class MonitorSATProyecto
	{
		public int IdProyecto { get; set; }
		public string RFCEmpresa { get; set; }
	}

	/// <summary>
	/// Solicitud terminada que espera turno de descarga; Prioridad es su lugar en la cola.
	/// </summary>
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	public class MonitorSATEnEsperaDeDescarga
	{
		public int NumDocSolicitud { get; set; }
		public string IdSolicitudSAT { get; set; }
		public int IdProyecto { get; set; }
		public int Prioridad { get; set; }
	}

	/// <summary>
	/// Solicitud cuya descarga está en curso.
	/// </summary>
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	public class MonitorSATDescargando
	{
		public int NumDocSolicitud { get; set; }
		public string IdSolicitudSAT { get; set; }
		public int IdProyecto { get; set; }
	}

	/// <summary>
	/// Solicitud descargada que espera turno de importación; Prioridad es su lugar en la cola.
	/// </summary>
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	public class MonitorSATEnEsperaDeImportacion
	{
		public int NumDocSolicitud { get; set; }
		public string IdSolicitudSAT { get; set; }
		public int IdProyecto { get; set; }
		public int Prioridad { get; set; }
	}

	/// <summary>
	/// Solicitud cuya importación está en curso.
	/// </summary>
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	public class MonitorSATImportando
	{
		public int NumDocSolicitud { get; set; }
		public string IdSolicitudSAT { get; set; }
		public int IdProyecto { get; set; }
	}
}

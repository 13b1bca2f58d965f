namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    /// <summary>
    /// Contiene los nombres de los campos asociados a la bitacora de registros del SAT.
    /// </summary>
    public class CLS_BitacoraSATFieldNames
    {
        /// <summary>
        /// These constants are the column names that the data layer splices into SQL text, so
        /// renaming a column means changing its string here. Const values are copied into
        /// referencing assemblies at compile time, so those assemblies must be rebuilt after a
        /// change.
        /// </summary>
        public class DataBaseFieldName
        {
            /// <summary>
            /// Num_Doc, primary key
            /// </summary>
            public const string Id = "Num_Doc";

            /// <summary>
            /// FechaImportacionSAT
            /// </summary>
            public const string FechaImportacion = "FechaImportacionSAT";

            /// <summary>
            /// FileNameSAT
            /// </summary>
            public const string FileName = "FileNameSAT";

            /// <summary>
            /// FullFileNameSAT
            /// </summary>
            public const string FullFileName = "FullFileNameSAT";

            /// <summary>
            /// Contenido del XML.
            /// </summary>
            public const string XML = "XMLSAT";

            /// <summary>
            /// Mensaje de resultado.
            /// </summary>
            public const string Message = "MessageSAT";

            /// <summary>
            /// Identificador de Orden de compra.
            /// </summary>
            public const string IdgMaestra = "IdgMaestraSAT";

            /// <summary>
            /// Origen del archivo (Emitidos / Recibidos)
            /// </summary>
            public const string Origen = "OrigenSAT";

            /// <summary>
            /// Usuario que efectuó el proceso.
            /// </summary>
            public const string Usuario = "gUsuarioSAT";

            /// <summary>
            /// El tipo de evento efectuado: (Error, Advertencia, Información)
            /// </summary>
            public const string Evento = "EventoSAT";

            /// <summary>
            /// Fecha/Hora en la que sucedió el evento.
            /// </summary>
            public const string FechaDeEvento = "FechaDeEventoSAT";

            /// <summary>
            /// El identificador de la solicitud, es un campo que relaciona
            /// la bitacora con la solicitud de xml.
            /// </summary>
            public const string SolicitudId = "SolicitudIdSAT";
        }

        /// <summary>
        /// Corresponde al campo Num_Doc
        /// </summary>
        public string Id
        {
            // Each getter returns the matching constant, so an instance holds no state and every
            // instance reports the same names.
            get { return DataBaseFieldName.Id; }
        }

        /// <summary>
        /// Corresponde al campo FechaImportacionSAT
        /// </summary>
        public string FechaImportacion
        {
            get { return DataBaseFieldName.FechaImportacion; }
        }

        /// <summary>
        /// Corresponde al campo FileNameSAT
        /// </summary>
        public string FileName
        {
            get { return DataBaseFieldName.FileName; }
        }

        /// <summary>
        /// Corresponde al campo FullFileNameSAT
        /// </summary>
        public string FullFileName
        {
            get { return DataBaseFieldName.FullFileName; }
        }

        /// <summary>
        /// Corresponde al campo XMLSAT
        /// </summary>
        public string XML
        {
            get { return DataBaseFieldName.XML; }
        }

        /// <summary>
        /// Corresponde al campo MessageSAT
        /// </summary>
        public string Message
        {
            // GetBitResults reads this column through MAX() as a per-day total. GetMas500 reads
            // its first 10 characters as a dd/mm/yyyy date.
            get { return DataBaseFieldName.Message; }
        }

        /// <summary>
        /// Corresponde al campo IdgMaestraSAT
        /// </summary>
        public string IdgMaestra
        {
            get { return DataBaseFieldName.IdgMaestra; }
        }

        /// <summary>
        /// Corresponde al campo OrigenSAT
        /// </summary>
        public string Origen
        {
            // The data layer filters this column on the values 'EncontradosE', 'EncontradosR' and
            // 'Mas500'.
            get { return DataBaseFieldName.Origen; }
        }

        /// <summary>
        /// Cortresponde al campo gUsuarioSAT
        /// </summary>
        public string Usuario
        {
            get { return DataBaseFieldName.Usuario; }
        }

        /// <summary>
        /// Corresponde al campo EventoSAT
        /// </summary>
        public string Evento
        {
            get { return DataBaseFieldName.Evento; }
        }

        /// <summary>
        /// Corresponde al campo FechaDeEventoSAT
        /// </summary>
        public string FechaDeEvento
        {
            // CountOldRegisters and CleanOldFromDate compare this column by day, so it must hold
            // values SQL Server can convert to a date.
            get { return DataBaseFieldName.FechaDeEvento; }
        }

        /// <summary>
        /// Corresponde al campo SolicitudIdSAT
        /// </summary>
        public string SolicitudId
        {
            get { return DataBaseFieldName.SolicitudId; }
        }
    }
}

using ReaderCFDI.Import.TypesEnums;
using System;

namespace ReaderCFDI.Loader
{
    /// <summary>
    /// Opciones de una importación de XML de CFDI.
    /// </summary>
    public class LoaderSettingsDto
    {
        public bool Clients { get; set; }
        public bool Employees { get; set; }
        public bool Suppliers { get; set; }
        public bool Products { get; set; }
        public bool ProductEmployees { get; set; }
        public bool ProductSuppliers { get; set; }
        public string IdSolicitud { get; set; }
        public TypeImport ImportType { get; set; }
        public bool KeepFiles { get; set; }
        public bool Overwrite { get; set; }
        public string RFCCompany { get; set; }
        public string User { get; set; }
        public int TipoFecha { get; set; }
        public string FolderErrorsDefault { get; set; }
        public int SolicitudId { get; set; }
        public DateTime FechaInicial { get; set; }
        public DateTime FechaFinal { get; set; }
        public bool Emitidos { get; set; }
    }
}

namespace ReaderCFDI.Import.TypesEnums
{
    /// <summary>
    /// Alcance de una importación de CFDI.
    /// </summary>
    public enum TypeImport
    {
        Anual = 0,
        Mensual = 1
    }
}

namespace SATProcessCore.EntityObjects.Enums
{
    /// <summary>
    /// Tipo de tarea automática del servicio. El asistente guarda con los nombres largos y al cargar compara con
    /// los cortos: cada par tiene el mismo valor, así una tarea guardada se vuelve a leer como su tipo.
    /// </summary>
    public enum eProcessType
    {
        DailyDownload = 0,
        WeeklyRevision = 1,
        MonthlyRevision = 2,
        VerifyCanceledCFDI = 3,
        CuadresGlobales = 4,
        MonthlyClosingsValidation = 5,

        Daily = DailyDownload,
        Weekly = WeeklyRevision,
        Monthly = MonthlyRevision,
        Canceled = VerifyCanceledCFDI,
        Cuadres = CuadresGlobales,
        MonthlyClosings = MonthlyClosingsValidation
    }
}

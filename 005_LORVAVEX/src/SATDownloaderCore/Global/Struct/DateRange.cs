using System;

namespace SATDownloaderCore.Global.Struct
{
    /// <summary>
    /// Periodo de fechas (inicio y fin incluidos).
    /// </summary>
    public struct DateRange
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public DateRange(DateTime StartDate, DateTime EndDate)
        {
            this.StartDate = StartDate;
            this.EndDate = EndDate;
        }
    }
}

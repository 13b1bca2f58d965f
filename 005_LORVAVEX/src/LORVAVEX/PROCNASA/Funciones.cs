using System;
using System.Data;

namespace LORVAVEX.PROCNASA
{
    /// <summary>
    /// Funciones generales del marco.
    /// </summary>
    public static class Funciones
    {
        /// <summary>
        /// Cómo se parte un periodo.
        /// </summary>
        public enum eSplitDateMode
        {
            Days = 0,
            Months = 1
        }

        /// <summary>
        /// Parte el periodo en tramos (StartDate, EndDate) de días o meses de calendario, a lo más MaxParts; el primero
        /// empieza en StartDate y el último termina en EndDate.
        /// </summary>
        public static DataTable SplitDate(DateTime StartDate, DateTime EndDate, int MaxParts, eSplitDateMode Mode)
        {
            DataTable table = new DataTable();
            table.Columns.Add("StartDate", typeof(DateTime));
            table.Columns.Add("EndDate", typeof(DateTime));
            DateTime start = StartDate;
            while (start <= EndDate && table.Rows.Count < MaxParts)
            {
                DateTime next = Mode == eSplitDateMode.Months ? new DateTime(start.Year, start.Month, 1).AddMonths(1) : start.Date.AddDays(1);
                DateTime end = next.AddSeconds(-1) < EndDate ? next.AddSeconds(-1) : EndDate;
                table.Rows.Add(start, end);
                start = next;
            }
            return table;
        }
    }
}

/*
 * Tests for the scheduling helpers in Funciones: next and last execution dates by weekday and by
 * month, and the Spanish description of a schedule. Every case starts from Friday 5 January 2024
 * at 10:00 and runs at 9:00, so in each case that day's run time has already passed.
 */
using ServerZeroCore.EntityObjects;
using ServerZeroCore.Global;
using System;
using Xunit;
using static ServerZeroCore.Global.Enumeradores;

namespace LORVAVEX.Tests
{
    public class ProgramacionTests
    {
        /// <summary>
        /// 5 January 2024 is a Friday, and 10:00 is after the 9:00 run time.
        /// </summary>
        private static readonly DateTime Viernes = new DateTime(2024, 1, 5, 10, 0, 0);
        /// <summary>
        /// Only the time of day is used; the year 2000 date part appears in no expected result.
        /// </summary>
        private static readonly DateTime Nueve = new DateTime(2000, 1, 1, 9, 0, 0);

        [Fact]
        public void FechasSemanales_SiguientesYUltima()
        {
            var tarea = new CLS_ScheduledTask_Info { DaysOfWeek = new[] { DayOfWeek.Monday, DayOfWeek.Wednesday }, Time = Nueve, Frequency = 2 };
            // With a previous run and Frequency 2, the next week (8 and 10 January) is skipped,
            // which gives Monday 15 and Wednesday 17.
            Assert.Equal(new[] { new DateTime(2024, 1, 15, 9, 0, 0), new DateTime(2024, 1, 17, 9, 0, 0) }, Funciones.GetNextExecutionDatesByWeekDays(Viernes, Viernes, tarea, true));
            // Sin ejecución previa la frecuencia no cuenta: la semana más cercana.
            Assert.Equal(new DateTime(2024, 1, 8, 9, 0, 0), Funciones.GetNextExecutionDatesByWeekDays(Viernes, Viernes, tarea, false)[0]);
            // El mismo día cuenta si la última ejecución es hoy y aún no llega la hora.
            tarea.DaysOfWeek = new[] { DayOfWeek.Friday };
            // 08:00, one hour before the run time on the same Friday.
            DateTime temprano = Viernes.AddHours(-2);
            Assert.Equal(new DateTime(2024, 1, 5, 9, 0, 0), Funciones.GetNextExecutionDatesByWeekDays(temprano, temprano, tarea, true)[0]);

            tarea.DaysOfWeek = new[] { DayOfWeek.Monday, DayOfWeek.Friday };
            // The last run on or before Friday 10:00 is that same Friday at 9:00.
            Assert.Equal(new DateTime(2024, 1, 5, 9, 0, 0), Funciones.GetLastExecutionDateByWeek(Viernes, tarea));
            Assert.Equal(new[] { DayOfWeek.Monday, DayOfWeek.Wednesday }, Funciones.GetSelectedDaysOfWeek("3x18 1").ToArray());
        }

        [Fact]
        public void FechasMensuales_PorDiasYPorOrdinal()
        {
            DateTime fin = new DateTime(2024, 1, 31, 10, 0, 0);
            var dias = new CLS_ScheduledTask_Info { MonthRule = eReglasMensuales.DIAS_ESPECIFICOS, DaysOfMonth = new[] { 31, 15 }, Time = Nueve, Frequency = 1 };
            // El 31 salta febrero (29 días) hasta el siguiente mes que lo tiene.
            Assert.Equal(new[] { new DateTime(2024, 2, 15, 9, 0, 0), new DateTime(2024, 3, 31, 9, 0, 0) }, Funciones.GetNextExecutionDatesByMonth(fin, fin, dias, true));
            // Before 20 January, with days 31 and 15, the last run is 15 January.
            Assert.Equal(new DateTime(2024, 1, 15, 9, 0, 0), Funciones.GetLastExecutionDateByMonth(new DateTime(2024, 1, 20), dias));

            var segundoMartes = new CLS_ScheduledTask_Info { MonthRule = eReglasMensuales.SEGUNDO, DaysOfWeek = new[] { DayOfWeek.Tuesday }, Time = Nueve, Frequency = 1 };
            // January 2024 has Tuesdays on the 2nd and the 9th, so the second one is the 9th.
            Assert.Equal(new DateTime(2024, 1, 9, 9, 0, 0), Funciones.GetNextExecutionDatesByMonth(Viernes, Viernes, segundoMartes, true)[0]);
            var ultimoViernes = new CLS_ScheduledTask_Info { MonthRule = eReglasMensuales.ULTIMO, DaysOfWeek = new[] { DayOfWeek.Friday }, Time = Nueve };
            // January's last Friday (the 26th) has not come by the 5th, so the last run falls back
            // to 29 December 2023.
            Assert.Equal(new DateTime(2023, 12, 29, 9, 0, 0), Funciones.GetLastExecutionDateByMonth(Viernes, ultimoViernes));
            // Sin día de la semana el ordinal es el número de día.
            Assert.Equal(new DateTime(2024, 1, 3), Funciones.GetMonthDateByOrdinal(Viernes, Funciones.GetSelectedDayOfWeek(""), eReglasMensuales.TERCER));
        }

        [Fact]
        public void GetScheduleAsString_DescribeLaProgramacionEnEspanol()
        {
            DateTime una = new DateTime(2000, 1, 1, 13, 5, 0);
            // The expected times are formatted with the current culture's "hh:mm:ss tt", so the
            // AM/PM text follows the machine.
            string h1 = una.ToString("hh:mm:ss tt"), h9 = Nueve.ToString("hh:mm:ss tt");
            // With 13:05 (01 on the 12-hour clock) the text says "a la", while the 9:00 cases say
            // "a las".
            Assert.Equal("Los días lunes y miércoles de cada 2 semanas a la " + h1 + ", ocurrirá 1 vez",
                Funciones.GetScheduleAsString(new CLS_ScheduledTask_Info { Periodicity = ePeriodicidad.SEMANAL, DaysOfWeek = new[] { DayOfWeek.Monday, DayOfWeek.Wednesday }, Frequency = 2, Time = una, Ocurrences = 1 }));
            Assert.Equal("El Último Viernes de cada mes a las " + h9,
                Funciones.GetScheduleAsString(new CLS_ScheduledTask_Info { Periodicity = ePeriodicidad.MENSUAL, MonthRule = eReglasMensuales.ULTIMO, DaysOfWeek = new[] { DayOfWeek.Friday }, Time = Nueve }));
            Assert.Equal("Los días 5, 12 y 20 de cada 3 meses a las " + h9,
                Funciones.GetScheduleAsString(new CLS_ScheduledTask_Info { Periodicity = ePeriodicidad.MENSUAL, MonthRule = eReglasMensuales.DIAS_ESPECIFICOS, DaysOfMonth = new[] { 5, 12, 20 }, Frequency = 3, Time = Nueve }));
            Assert.Equal("Cada 3 días a las " + h9 + ", ocurrirá 4 veces",
                Funciones.GetScheduleAsString(new CLS_ScheduledTask_Info { Periodicity = ePeriodicidad.Diario, Frequency = 3, Time = Nueve, Ocurrences = 4 }));
            Assert.Equal("El Martes 2 de Enero del 2024 a las " + h9,
                Funciones.GetScheduleAsString(new CLS_ScheduledTask_Info { Periodicity = ePeriodicidad.FECHA_ESPECIFICA, Date = new DateTime(2024, 1, 2), Time = Nueve }));
            // MonitorTime 1 gives the singular "minuto".
            Assert.Equal("Cada 1 minuto", Funciones.GetScheduleAsString(new CLS_ScheduledTask_Info { Periodicity = ePeriodicidad.MONITOREO, MonitorTime = 1 }));
            // A schedule with nothing set gives "Sin definir".
            Assert.Equal("Sin definir", Funciones.GetScheduleAsString(new CLS_ScheduledTask_Info()));
        }
    }
}

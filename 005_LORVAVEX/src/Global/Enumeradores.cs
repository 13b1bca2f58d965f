/*
 * Declares the shared enumerations as nested types of one class, so callers write names such as
 * Enumeradores.eTaskStatus. Some enums add alias members that reuse an existing value, so the two
 * names compare equal and converting that value to text may give either name.
 */
namespace ServerZeroCore.Global
{
    /// <summary>
    /// Corresponde a la definición de los nuevos Enumeradores globales
    /// </summary>
    public class Enumeradores
    {
        public enum eTipoTarea
        {
            /// <summary>
            /// La descripcion predefinida de una nueva tarea se le asigna este valor.
            /// </summary>
            NINGUNO = 0,

            /// <summary>
            /// Para ejecutar una aplicación, se lanza un nuevo proceso.
            /// </summary>
            EJECUTAR_APLICACION = 1,

            LISTA_DE_TAREAS = 2,

            ENVIAR_CORREO = 3,

            ENVIAR_NOTIFICACION_PUSH = 4,

            MONITOREAR_APLICACION = 5,

            MONITOREAR_BASE_DE_DATOS = 6,

            MONITOREAR_EQUIPO_EN_RED = 7,

            EJECUTAR_PROCESO = 8,

            /// <summary>
            /// Solicitud SAT
            /// </summary>
            SOLICITUD_DE_NOTIFICACION = 9,

            /// <summary>
            /// Solicitud SAT a través de WebService
            /// </summary>
            SOLICITUD_DE_NOTIFICACION_POR_WEB_SERVICE = 10
        }

        public enum ePeriodicidad
        {
            NINGUNO = 0,
            FECHA_ESPECIFICA = 1,
            DIARIO = 2,
            SEMANAL = 3,
            MENSUAL = 4,
            MONITOREO = 5,
            /// <summary>
            /// Alias of DIARIO: both are 2, so a stored 2 parses from either name.
            /// </summary>
            Diario = DIARIO
        }

        /// <summary>
        /// DOMINGO starts at 1 while System.DayOfWeek.Sunday is 0, so converting from DayOfWeek
        /// needs +1, e.g. Saturday (6) becomes SABADO (7).
        /// </summary>
        public enum eDiasSemana
        {
            NINGUNO = 0,
            DOMINGO = 1,
            LUNES = 2,
            MARTES = 3,
            MIERCOLES = 4,
            JUEVES = 5,
            VIERNES = 6,
            SABADO = 7
        }

        /// <summary>
        /// Values match calendar month numbers, so DateTime.Month converts directly, e.g. 3 is
        /// MARZO.
        /// </summary>
        public enum eMeses
        {
            NINGUNO = 0,
            ENERO = 1,
            FEBRERO = 2,
            MARZO = 3,
            ABRIL = 4,
            MAYO = 5,
            JUNIO = 6,
            JULIO = 7,
            AGOSTO = 8,
            SEPTIEMBRE = 9,
            OCTUBRE = 10,
            NOVIEMBRE = 11,
            DICIEMBRE = 12
        }

        public enum eReglasMensuales
        {
            NINGUNO = 0,
            PRIMERA_SEMANA = 1,
            SEGUNDA_SEMANA = 2,
            TERCERA_SEMANA = 3,
            CUARTA_SEMANA = 4,
            ULTIMA_SEMANA = 5,
            DIAS = 6,
            ULTIMO_DIA = 7,
            /// <summary>
            /// Aliases reuse existing values, e.g. PRIMER equals PRIMERA_SEMANA (1) and
            /// DIAS_ESPECIFICOS equals DIAS (6).
            /// </summary>
            PRIMER = PRIMERA_SEMANA,
            SEGUNDO = SEGUNDA_SEMANA,
            TERCER = TERCERA_SEMANA,
            CUARTO = CUARTA_SEMANA,
            ULTIMO = ULTIMA_SEMANA,
            DIAS_ESPECIFICOS = DIAS
        }

        /// <summary>
        /// No explicit values: NONE is 0, then OK 1, ERROR 2, RETRY_OK 3, TIME_OUT 4.
        /// </summary>
        public enum eTaskStatus
        {
            NONE,
            OK,
            ERROR,
            RETRY_OK,
            TIME_OUT,
            Success = OK,
            Error = ERROR,
            TimedOut = TIME_OUT
        }

        /// <summary>
        /// Implicitly numbered 0 to 6; inserting a member shifts every later stored number.
        /// </summary>
        public enum eModoEjecucion
        {
            SIN_DEFINIR,
            PROGRAMADO,
            LISTA_DE_TAREAS,
            CONDICIONAL,
            POR_USUARIO,
            REINTENTO,
            REMOTO
        }
    }
}

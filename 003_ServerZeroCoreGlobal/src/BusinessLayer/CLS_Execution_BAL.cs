using ServerZeroCore.EntityObjects;
using System;
using System.Globalization;
using System.IO;
using static ServerZeroCore.Global.Enumeradores;

namespace ServerZeroCore.BusinessLayer
{
    /// <summary>
    /// Decide si a una tarea programada le toca correr y guarda su estado en un archivo por tarea
    /// (TEMP\TASKEXEC\&lt;clave&gt;.exec en la carpeta del programa): la última ejecución y si está corriendo.
    /// </summary>
    public class CLS_Execution_BAL
    {
        public string FolderPath { get; private set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMP", "TASKEXEC");

        /// <summary>
        /// Estado guardado de la tarea; le toca correr si es diaria, ya pasó su hora de hoy y hoy no ha corrido.
        /// </summary>
        public CLS_Execution_Info IsTimeToExecuteTask(CLS_ScheduledTask_Info ScheduledTask)
        {
            CLS_Execution_Info info = ReadFile(ScheduledTask.Key);
            DateTime now = DateTime.Now;
            info.IsTimeToExecute = ScheduledTask.Periodicity == ePeriodicidad.Diario && now.TimeOfDay >= ScheduledTask.Time.TimeOfDay
                && info.LastExecution.Date < now.Date;
            return info;
        }

        public void SaveFile(CLS_Execution_Info Info)
        {
            Directory.CreateDirectory(FolderPath);
            File.WriteAllText(FilePath(Info.Key), string.Format(CultureInfo.InvariantCulture, "{0:o}|{1}", Info.LastExecution, Info.Executing));
        }

        private CLS_Execution_Info ReadFile(string Key)
        {
            CLS_Execution_Info info = new CLS_Execution_Info { Key = Key };
            if (File.Exists(FilePath(Key)))
            {
                string[] parts = File.ReadAllText(FilePath(Key)).Split('|');
                info.LastExecution = DateTime.Parse(parts[0], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                info.Executing = bool.Parse(parts[1]);
            }
            return info;
        }

        private string FilePath(string Key)
        {
            return Path.Combine(FolderPath, Key + ".exec");
        }
    }
}

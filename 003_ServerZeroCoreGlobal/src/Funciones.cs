/*
 * Static helpers for a task-scheduling service: logging to a daily text file and the Windows event
 * log, mail validation and sending, host pinging, launching programs with a minute-based timeout,
 * WMI lookups of accounts, processes, services and mapped drives, and the date arithmetic and
 * Spanish wording behind daily, weekly, monthly and monitoring schedules. Log and
 * EventLogWriteEntry call each other, and the only shared state, a per-thread flag, keeps that
 * pair from recursing. CreateTempTaskToExecute and ExecuteTaskApplication form a file queue under
 * TEMP\APPEXEC: the first writes one JSON request per key, and the second takes the oldest file,
 * deletes it and runs it. The file writers and the reader retry on any exception until a
 * millisecond budget is spent. The weekly and monthly next- and last-execution methods mirror each
 * other, and GetMonthDateByOrdinal and GetMonthDaysNumber supply the calendar steps they share.
 */
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.DataAccess;
using ServerZeroCore.BusinessLayer;
using ServerZeroCore.EntityObjects;
using ServerZeroCore.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using static ServerZeroCore.Global.Enumeradores;

namespace ServerZeroCore.Global {
    /// <summary>
    /// Every member is static, so the class is used without an instance; the thread-static field
    /// below is its only stored state.
    /// </summary>
    public class Funciones {
        /// <summary>
        /// Re-entry guard for the Log / EventLogWriteEntry pair: Log always calls
        /// EventLogWriteEntry in its finally block, and a failed event-log write calls Log to
        /// report itself. With the flag set, a second failure inside that report is not logged
        /// again, so the chain ends after one extra file line. ThreadStatic gives each thread its
        /// own copy, starting false, so one thread's failure does not silence another's.
        /// </summary>
        [ThreadStatic]
        private static bool inEventLogError;

        /// <summary>
        /// Genera una letra al azar referente al índice especificado.
        /// </summary>
        /// <param name="Seed"></param>
        /// <returns></returns>
        public static char GetRandomLetter(int Seed = 0) {
            // A new Random is seeded on every call, so equal seeds always give the same letter;
            // calling without a seed repeatedly returns the same character each time. Pass a
            // shared Random to the other overload to get a varying sequence.
            return GetRandomLetter(new Random(Seed));
        }

        /// <summary>
        /// Genera una letra al azar referente al índice especificado.
        /// </summary>
        /// <param name="rnd"></param>
        /// <returns></returns>
        public static char GetRandomLetter(Random rnd) {
            // 65 is the code of 'A' and Next(26) yields 0 to 25, so the letter is always 'A'
            // through 'Z'; a draw of 2 gives 'C'.
            char letter = (char)(65 + rnd.Next(26));
            // A second draw from 0 to 99 picks the case: 50 or more keeps the capital, lower
            // values turn it lowercase, so each case comes up about half the time.
            return Convert.ToChar(rnd.Next(100) >= 50 ? letter.ToString() : letter.ToString().ToLower());
        }

        /// <summary>
        /// Genera el guid único del servidor.
        /// </summary>
        /// <returns>string</returns>
        public static string GenerateId() {
            // A fresh GUID is made on every call and nothing is stored, so two calls never return
            // the same value; the default string form is 36 characters with hyphens.
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Guarda un mensaje en registro de texto y en el visor de eventos.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="EntryType"></param>
        /// <param name="EventId"></param>
        public static void Log(string msg, EventLogEntryType EntryType, int EventId = 0) {
            // The line is written to a text file first, then echoed and sent to the event log in
            // the finally block, so those two steps run even when the file write fails.
            try {
                // The line holds a timestamp, the entry type name, the event id in parentheses and
                // the trimmed message, ending in a newline; an Error with id 0 and message " Disco
                // lleno " becomes "<timestamp> - Error(0): Disco lleno".
                string fil_msg = string.Format("{0} - {1}({2}): {3}{4}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Enum.GetName(EntryType.GetType(), EntryType), EventId, msg.Trim(), Environment.NewLine);
                // Logs live in a LOG folder beside the executable, one file per day named from the
                // current date in yyyyMMdd form, so entries for one day always land in the same
                // file.
                string DirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LOG");
                string FileName = string.Format("{0}.txt", DateTime.Now.ToString("yyyyMMdd"));
                string FilePath = Path.Combine(DirPath, FileName);

                if (!Directory.Exists(DirPath)) {
                    Directory.CreateDirectory(DirPath);
                }

                // The retrying append keeps trying for up to 10 seconds, which lets several
                // threads or processes share the day's file when one briefly holds it open.
                FileAppendAllText(FilePath, fil_msg);
            }
            catch (Exception ex) {
                // Failures building or writing the file line are only printed to the console; Log
                // itself never throws from this block.
                Console.WriteLine(string.Format("Log: {0}", ex.Message));
            }
            finally {
                Console.WriteLine(string.Format("Log: {0}. {1}", EntryType.ToString(), msg));
                // This runs whatever happened above; when it fails it calls back into Log, and the
                // thread-static flag stops that from looping.
                EventLogWriteEntry(msg, EntryType, EventId);
            }
        }

        /// <summary>
        /// Escribe en el visor de eventos de windows
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="EntryType"></param>
        /// <param name="EventId"></param>
        /// <returns></returns>
        public static bool EventLogWriteEntry(string msg, EventLogEntryType EntryType, int EventId = 0) {
            // Returns true after one entry is written and false on any failure; the failure is
            // reported through Log once per thread at a time.
            try {
                // The event source is registered under the configured log on first use; if
                // checking or creating it is not permitted, the exception goes to the catch below
                // instead of stopping the caller.
                if (!EventLog.SourceExists(Resources.EventSource)) {
                    EventLog.CreateEventSource(Resources.EventSource, Resources.EventRegisterName);
                }
                // A new EventLog handle is opened for each entry and disposed right after the
                // single write, so no handle stays open between calls.
                using (EventLog eventLog = new EventLog(Resources.EventRegisterName) { Source = Resources.EventSource, Log = Resources.EventRegisterName }) {
                    eventLog.WriteEntry(msg, EntryType, EventId);
                }
                return true;
            }
            catch (Exception ex) {
                // Only the outermost failure on this thread is reported. Trace: Log writes the
                // file, EventLogWriteEntry fails, sets the flag and calls Log; that inner Log's
                // own event-log write fails too, sees the flag and returns false without logging,
                // and control unwinds.
                if (!inEventLogError) {
                    inEventLogError = true;
                    try {
                        Log(string.Format("Error al escribir en registro de eventos de windows. {0}", ex.Message), EntryType);
                    }
                    finally {
                        // Cleared in finally so that later failures on this thread are reported
                        // again, even if the nested Log were to throw.
                        inEventLogError = false;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Envía un correo de prueba
        /// </summary>
        /// <param name="EmailConfigInfo"></param>
        /// <param name="Receivers"></param>
        /// <returns></returns>
        public static bool SendMailTest(CLS_EmailConfig_Info EmailConfigInfo, string Receivers) {
            // The test message has a fixed subject and body and no CC; the receivers string is
            // passed as given and filtered by SendMail.
            CLS_EmailTemplate_Info MailTemplateInfo = new CLS_EmailTemplate_Info() {
                Subject = "ServerZero - correo de prueba",
                Receivers = Receivers,
                Body = "Correo de prueba."
            };

            // SendMail either returns true or throws, so this method also returns true only after
            // a send and otherwise lets the validation or send exception reach the caller.
            SendMail(EmailConfigInfo, MailTemplateInfo);

            return true;
        }

        /// <summary>
        /// Send an email
        /// </summary>
        /// <param name="EmailConfigInfo"></param>
        /// <param name="MailTemplateInfo"></param>
        /// <returns></returns>
        public static bool SendMail(CLS_EmailConfig_Info EmailConfigInfo, CLS_EmailTemplate_Info MailTemplateInfo) {
            // Passes null for the attachment list, so a plain message is sent through the same
            // validation path as the three-argument overload.
            return SendMail(EmailConfigInfo, MailTemplateInfo, null);
        }

        /// <summary>
        /// Send an email
        /// </summary>
        /// <param name="EmailConfigInfo"></param>
        /// <param name="MailTemplateInfo"></param>
        /// <param name="Files"></param>
        /// <returns></returns>
        public static bool SendMail(CLS_EmailConfig_Info EmailConfigInfo, CLS_EmailTemplate_Info MailTemplateInfo, List<string> Files) {
            // Checks run in this order and the first failure throws an exception with a Spanish
            // message; the null checks come first because every later check reads fields of these
            // two objects.
            try {

                if (EmailConfigInfo is null) {
                    throw new Exception("No se recibió la configuración de correo.");
                }

                if (MailTemplateInfo is null) {
                    throw new Exception("No se recibió la plantilla de correo.");
                }

                if (string.IsNullOrWhiteSpace(EmailConfigInfo.Server)) {
                    throw new Exception("No se recibió el servidor de correo.");
                }
                // Both bounds are inclusive, so 0 passes this check along with 65535.
                if (EmailConfigInfo.Port < 0 || EmailConfigInfo.Port > 65535) {
                    throw new Exception("El puerto está fuera del rango [0-65535].");
                }
                if (string.IsNullOrWhiteSpace(EmailConfigInfo.Login)) {
                    throw new Exception("No se recibió una cuenta de correo.");
                }
                // Login is used below both as the account name and as the From address, so it must
                // pass the same address check as the receivers.
                if (!CLS_Email.IsValidEmailAddress(EmailConfigInfo.Login)) {
                    throw new Exception("El correo de salida no es válido.");
                }
                if (string.IsNullOrWhiteSpace(EmailConfigInfo.Password)) {
                    throw new Exception("No se recibió la contraseña de la cuenta de correo.");
                }
                // Only the raw string must be non-blank here; individual addresses are filtered
                // next, and a list that filters down to nothing is rejected after that.
                if (string.IsNullOrWhiteSpace(MailTemplateInfo.Receivers)) {
                    throw new Exception("Sin destinatarios.");
                }

                List<string> Receivers = new List<string>();
                foreach (string receptor in MailTemplateInfo.Receivers.Split(';')) {
                    if (!string.IsNullOrWhiteSpace(receptor) && CLS_Email.IsValidEmailAddress(receptor.Trim())) {
                        Receivers.Add(receptor.Trim());
                    }
                }

                List<string> CCReceivers = new List<string>();
                // CC is optional and filtered the same way; it may end up empty without causing an
                // error.
                if (!string.IsNullOrWhiteSpace(MailTemplateInfo.CC)) {
                    foreach (string receptor in MailTemplateInfo.CC.Split(';')) {
                        if (!string.IsNullOrWhiteSpace(receptor) && CLS_Email.IsValidEmailAddress(receptor.Trim())) {
                            CCReceivers.Add(receptor.Trim());
                        }
                    }
                }

                // At least one valid main receiver is required after filtering; valid CC addresses
                // alone do not satisfy this check.
                if (Receivers.Count <= 0) {
                    throw new Exception("Los destinatarios no son válidos.");
                }

                // Login is passed twice, as the account to authenticate and as the sender address,
                // with a fixed display name; the attachment list, the SSL flag and the CC list
                // come from the caller.
                CLS_Email.SendEmailMessage(EmailConfigInfo.Server, EmailConfigInfo.Port, EmailConfigInfo.Login, EmailConfigInfo.Password,
                                            EmailConfigInfo.Login, "ServerZero", Receivers, MailTemplateInfo.Subject, MailTemplateInfo.Body,
                                            false, true, Files, EmailConfigInfo.EnableSSL, CCReceivers);

                return true;
            }
            catch (Exception ex) {
                // Any exception from validation or sending leaves this method, so it never returns
                // false.
                throw ex;
            }
        }

        /// <summary>
        /// Construye la cadena de conexión del servidor SQL de Microsoft.
        /// </summary>
        /// <param name="Server"></param>
        /// <param name="User"></param>
        /// <param name="Password"></param>
        /// <param name="DataBase"></param>
        /// <returns>null, de haber algún error.</returns>
        public static string BuildSQLConnectionString(string Server, string User, string Password, string DataBase) {
            // All four parts must be non-blank; the first missing one throws, with its message
            // prefixed by the method name. On bad input this throws rather than returning null.
            try {
                if (string.IsNullOrWhiteSpace(Server)) {
                    throw new Exception("No se recibió el servidor.");
                }

                if (string.IsNullOrWhiteSpace(User)) {
                    throw new Exception("No se recibió el usuario.");
                }

                if (string.IsNullOrWhiteSpace(Password)) {
                    throw new Exception("No se recibió la contraseña");
                }

                if (string.IsNullOrWhiteSpace(DataBase)) {
                    throw new Exception("No se recibió el nombre de la base de datos.");
                }
            }
            catch (Exception ex) {
                throw new Exception(string.Format("BuildSQLConnectionString: {0}", ex.Message));
            }
            // The string is built only after every check passes; this call sits outside the try,
            // so its own exceptions are not prefixed.
            return SqlHelper.BuildSQLConnectionString(Server, User, Password, DataBase);
        }

        /// <summary>
        /// Verifica si un host está disponible
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="ErrorMessage"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static bool IsHostAvailable(string ip, out string ErrorMessage, int timeout = 5000) {
            // ErrorMessage starts empty so the out parameter is set on the success path; the
            // method never throws and reports every failure through the message and a false
            // result.
            try {
                ErrorMessage = string.Empty;

                using (Ping pingSender = new Ping()) {
                    // The timeout is in milliseconds, 5000 by default; exceptions raised by Send,
                    // such as for a host name that cannot be resolved, are caught below and their
                    // message returned.
                    PingReply reply = pingSender.Send(ip, timeout);
                    if (reply == null) {
                        throw new Exception("No se pudo evaluar la conexión.");
                    }

                    if (reply.Status != IPStatus.Success) {
                        // Any status other than Success becomes the message, using the IPStatus
                        // member name, for example "TimedOut".
                        throw new Exception(Enum.GetName(typeof(IPStatus), reply.Status));
                    }
                }

                return true;
            }
            catch (Exception ex) {
                ErrorMessage = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Convierte una enumeración a un diccionario cuya clave es el valor del enumerador 
        /// y la descripcción del mismo.
        /// </summary>
        /// <param name="enumType"></param>
        /// <returns></returns>
        public static Dictionary<int, string> EnumToDictionary(Type enumType) {

            // Maps each underlying value to its member name, using the order of Enum.GetNames;
            // when two names share a value, the first name returned is kept and the later ones are
            // skipped by the ContainsKey check.
            Dictionary<int, string> retVal = new Dictionary<int, string>();

            foreach (string strValue in Enum.GetNames(enumType)) {

                // The unboxing cast to int below requires an enum whose underlying type is int;
                // other underlying types throw InvalidCastException.
                Object oEnumValue = Enum.Parse(enumType, strValue);

                if (!retVal.ContainsKey((int)oEnumValue)) {
                    retVal.Add((int)oEnumValue, strValue);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Ejecuta una aplicación en el servidor.
        /// </summary>
        /// <param name="AppPath"></param>
        /// <param name="Params"></param>
        /// <param name="TimeOut"></param>
        /// <returns></returns>
        public static eTaskStatus ExecuteApplication(string AppPath, string Params, int TimeOut = 0) {
            // Returns OK when the program starts and ends within the limit, without reading its
            // exit code; a missing file, a failed start or a timeout is logged and returns ERROR.
            try {
                FileInfo fi_app = new FileInfo(AppPath);
                if (!fi_app.Exists) {
                    throw new Exception(string.Format("No se encontró la aplicación: {0}", AppPath));
                }

                ProcessStartInfo PSI = new ProcessStartInfo();
                using (Process PC = new Process()) {
                    PSI.FileName = fi_app.FullName;
                    // The working directory is the program's own folder, so relative paths used by
                    // the program resolve there and not in the service's folder.
                    PSI.WorkingDirectory = fi_app.DirectoryName;
                    PSI.Arguments = Params;
                    PC.StartInfo = PSI;
                    PC.Start();

                    if (TimeOut > 0) {
                        // TimeOut is in minutes: 2 waits 120000 ms. It must stay at or below 35791
                        // so the millisecond product fits in an int.
                        if (!PC.WaitForExit(TimeOut * 60000)) {
                            // The process is killed before throwing, so an overdue program never
                            // keeps running after the method returns; the throw leads to ERROR,
                            // not TIME_OUT.
                            PC.Kill();
                            throw new Exception("La aplicación ´tardó en responder, por lo que se cerró forzadamente");
                        }
                    }
                    else {
                        // A zero or negative TimeOut waits with no limit.
                        PC.WaitForExit();
                    }
                }

                return eTaskStatus.OK;
            }
            catch (Exception ex) {
                // Every failure above ends here, written to the daily file and the event log as an
                // Error.
                Log("Ejecutar aplicación. " + ex.Message, EventLogEntryType.Error);
                return eTaskStatus.ERROR;
            }
        }

        /// <summary>
        /// Crea un archivo temporal para ser ejecutado por el programador de windows sin levantar la aplicación ServerZero.
        /// </summary>
        /// <param name="ScheduledKey"></param>
        /// <param name="ExecAppInfo"></param>
        public static void CreateTempTaskToExecute(string ScheduledKey, CLS_ExcuteApp_Info ExecAppInfo) {
            // Writes the request as JSON to TEMP\APPEXEC\<key>.szt under the application folder;
            // ExecuteTaskApplication later picks files from that folder. A blank key or null
            // request does nothing, and reusing a key overwrites the earlier request.
            try {
                if (!string.IsNullOrWhiteSpace(ScheduledKey) && ExecAppInfo != null) {
                    string DirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMP", "APPEXEC");
                    if (!Directory.Exists(DirPath)) {
                        Directory.CreateDirectory(DirPath);
                    }

                    string FilePath = Path.Combine(DirPath, string.Format("{0}.szt", ScheduledKey));
                    string Json = CLS_Json.SerializeObject(ExecAppInfo);
                    FileWriteAllText(FilePath, Json);
                }
            }
            catch (Exception ex) {
                // Errors from creating the folder, serializing or writing are rethrown with the
                // method name as prefix.
                throw new Exception(string.Format("CreateTempTaskToExecute: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Ejecuta aplicaciones (Monitoreo y lista de tareas)
        /// </summary>
        public static void ExecuteTaskApplication() {
            // Handles at most one queued request per call, the oldest by creation time, so a
            // caller has to call repeatedly to drain the folder; a missing folder means nothing is
            // queued.
            try {
                DirectoryInfo DirTask = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMP", "APPEXEC"));
                if (!DirTask.Exists) {
                    return;
                }

                // Oldest first keeps requests roughly in the order CreateTempTaskToExecute wrote
                // them.
                FileInfo[] tasks = DirTask.GetFiles("*.szt").OrderBy(p => p.CreationTime).ToArray();
                if (tasks.Length > 0) {
                    CLS_ExcuteApp_Info ExecAppInfo = null;
                    try {
                        // The file is deleted right after reading and before parsing, so a request
                        // whose JSON cannot be parsed is removed and never retried. If reading or
                        // deleting fails, the empty catch leaves ExecAppInfo null, and a file that
                        // was not deleted is tried again on the next call.
                        string Json = FileReadAllText(tasks[0].FullName);
                        File.Delete(tasks[0].FullName);
                        ExecAppInfo = CLS_Json.DeserializeObject(Json, typeof(CLS_ExcuteApp_Info)) as CLS_ExcuteApp_Info;
                    }
                    catch { }


                    // A request without an application path, or whose file no longer exists, is
                    // dropped silently; it has already been deleted and nothing is logged.
                    if (ExecAppInfo != null && !string.IsNullOrWhiteSpace(ExecAppInfo.ApplicationPath)) {
                        FileInfo fi_app = new FileInfo(ExecAppInfo.ApplicationPath);
                        if (!fi_app.Exists) {
                            return;
                        }

                        ProcessStartInfo PSI = new ProcessStartInfo();
                        PSI.FileName = fi_app.FullName;
                        PSI.WorkingDirectory = fi_app.DirectoryName;
                        PSI.Arguments = ExecAppInfo.Params;
                        // Redirecting the standard streams requires UseShellExecute to be false.
                        PSI.UseShellExecute = false;

                        // Standard input is redirected as well, so the program is given a pipe
                        // from this process instead of a console for input; nothing is written to
                        // it.
                        PSI.RedirectStandardInput = true;
                        PSI.RedirectStandardOutput = true;
                        PSI.RedirectStandardError = true;

                        using (Process PC = new Process()) {
                            PC.StartInfo = PSI;
                            PC.Start();
                            // El texto de error y de salida se lee mientras el programa corre y se
                            // descarta, para que no se bloquee al llenar sus tuberías.
                            PC.BeginErrorReadLine();
                            PC.BeginOutputReadLine();

                            // TimeOut is in minutes as in ExecuteApplication; an overdue program
                            // is killed with no exception and no log entry, and the exit code is
                            // never read.
                            if (ExecAppInfo.TimeOut > 0) {
                                if (!PC.WaitForExit(ExecAppInfo.TimeOut * 60000)) {
                                    PC.Kill();
                                }
                            }
                            else {
                                PC.WaitForExit();
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                // Errors from listing the folder, starting the program or waiting for it are
                // logged as Error and swallowed, so a timer calling this method keeps running.
                Log(string.Format("ExecuteTaskApplication: {0}", ex.Message), EventLogEntryType.Error);
                return;
            }
        }

        /// <summary>
        /// Lista e obtiene los nombres de usuario de windows.
        /// </summary>
        /// <returns>null en caso de error</returns>
        public static List<string> GetWindowsUsersNames() {
            // Returns every Win32_UserAccount that WMI reports, each as "Domain\Name"; any
            // failure, including a missing property, is rethrown with the method name as prefix
            // instead of returning null.
            try {
                List<string> users = new List<string>();
                ObjectQuery winQuery = new SelectQuery("Win32_UserAccount");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(winQuery);

                foreach (ManagementObject mo in searcher.Get()) {
                    users.Add(string.Format("{0}\\{1}", mo["Domain"].ToString(), mo["Name"].ToString()));
                }
                return users;
            }
            catch (Exception ex) {
                throw new Exception(string.Format("GetWindowsUsersNames: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Verifica si el usuario existe en el directorio activo
        /// </summary>
        /// <param name="Domain"></param>
        /// <param name="Name"></param>
        /// <returns></returns>
        public static bool WinUserExists(string Domain, string Name) {
            try {
                // Both values are quoted and escaped before being placed in the WQL text; true
                // means at least one matching account exists.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * From Win32_UserAccount Where Domain = '" + EscapeWql(Domain) + "' and Name = '" + EscapeWql(Name) + "'");


                return searcher.Get().Count > 0;
            }
            catch (Exception ex) {
                throw new Exception(string.Format("WinUserExists: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Escapa un valor para usarlo dentro de una cadena de una consulta WQL.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeWql(string value) {
            // Backslashes are doubled before quotes are escaped; in the other order the backslash
            // added for a quote would be doubled too and the quote would end the literal.
            // "DOM\o'x" becomes "DOM\\o\'x". Null passes through and the concatenation in
            // WinUserExists then treats it as an empty value.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Obtiene el nombre de usuario del dueño del proceso
        /// </summary>
        /// <param name="ProcessId"></param>
        /// <returns></returns>
        public static string GetProcessUserName(int ProcessId) {
            try {
                // The id is an int, so formatting it straight into the query needs no escaping.
                ManagementObjectSearcher processList = new ManagementObjectSearcher(string.Format("Select * From Win32_process Where ProcessID = {0}", ProcessId));
                ManagementObjectCollection processCollection = processList.Get();

                if (processCollection.Count > 0) {
                    foreach (ManagementObject mo in processCollection) {
                        try {
                            // Win32_Process.GetOwner fills the array as out parameters, the user
                            // at index 0 and the domain at index 1, and returns 0 on success; the
                            // result reads "Domain\User".
                            String[] temp = new String[] { string.Empty, string.Empty };
                            if (Convert.ToInt32(mo.InvokeMethod("GetOwner", temp)) == 0) {
                                return string.Format("{0}\\{1}", temp[1].ToString(), temp[0].ToString());
                            }
                        }
                        catch (Exception ex) {
                            // A failure on one process object only prints to the console and the
                            // loop moves on, so this does not turn into an exception.
                            Console.WriteLine("GetProcessUserName: " + ex.Message);
                        }
                    }
                }
                // Null means no process with that id was found or its owner could not be read;
                // only the WMI query itself throws.
                return null;
            }
            catch (Exception ex) {
                throw new Exception("GetProcessUserName: " + ex.Message);
            }
        }

        /// <summary>
        /// Obtiene el nombre de usuario del windows del sistema
        /// </summary>
        /// <returns></returns>
        public static string GetWindowsCurrentUserName() {
            try {
                return System.Security.Principal.WindowsIdentity.GetCurrent().Name;
            }
            catch (Exception ex) {
                throw new Exception(string.Format("GetWindowsCurrentUserName: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Guarda el nombre de usuario de windows del usuario que ejecuta ServerZero.
        /// </summary>
        /// <param name="dir"></param>
        public static void SaveCurrentWinUser(string dir) {
            // Overwrites TEMP\UserToExecApps.txt under the given folder with the current account
            // name, creating TEMP when needed; the folder is the caller's and not necessarily the
            // application folder.
            try {
                string DirPath = Path.Combine(dir, "TEMP");
                if (!Directory.Exists(DirPath)) {
                    Directory.CreateDirectory(DirPath);
                }

                FileWriteAllText(Path.Combine(DirPath, "UserToExecApps.txt"), GetWindowsCurrentUserName());
            }
            catch (Exception ex) {
                throw new Exception(string.Format("SaveCurrentWinUser: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Indica si el programa es tarea de monitoreo
        /// </summary>
        /// <param name="ConfigurationBal"></param>
        /// <param name="TaskInfo"></param>
        /// <returns></returns>
        public static bool IsMonitoringTask(CLS_Configuration_BAL ConfigurationBal, CLS_Task_Info TaskInfo) {
            // A task list counts as monitoring only if it has at least one member row and every
            // member passes the single-argument check; an empty list, or a null result from the
            // cast, gives false. Other task types go straight to that check.
            if (TaskInfo.TaskType == eTipoTarea.LISTA_DE_TAREAS) {
                DS_Configuration.TaskGroupRow[] rows = ConfigurationBal.Configuration.TaskGroup.Select(string.Format("{0} = '{1}'", "TaskListKey", TaskInfo.Key)) as DS_Configuration.TaskGroupRow[];
                if (rows != null && rows.Length > 0) {
                    foreach (DS_Configuration.TaskGroupRow row in rows) {
                        // Members are checked with the single-argument overload, so a nested task
                        // list counts as monitoring without its own members being inspected.
                        if (!IsMonitoringTask(ConfigurationBal.GetEntityTask(row.TaskKey))) {
                            return false;
                        }
                    }
                }
                else {
                    return false;
                }

            }
            // Reached for non-list tasks and for lists whose members all passed; in the second
            // case the list type itself makes this return true.
            return IsMonitoringTask(TaskInfo);
        }


        /// <summary>
        /// Indica si el programa es tarea de monitoreo
        /// </summary>
        /// <param name="ConfigurationBal"></param>
        /// <param name="ScheduledTaskInfo"></param>
        /// <returns></returns>
        public static bool IsMonitoringTask(CLS_Configuration_BAL ConfigurationBal, CLS_ScheduledTask_Info ScheduledTaskInfo) {
            // Resolves the scheduled task's key to its task definition and applies the list-aware
            // check to it.
            CLS_Task_Info TaskInfo = ConfigurationBal.GetEntityTask(ScheduledTaskInfo.TaskKey);
            return IsMonitoringTask(ConfigurationBal, TaskInfo);
        }


        /// <summary>
        /// Indica si el programa es tarea de monitoreo
        /// </summary>
        /// <param name="TaskInfo"></param>
        /// <returns></returns>
        public static bool IsMonitoringTask(CLS_Task_Info TaskInfo) {
            // Exactly four task types count as monitoring, the three monitor types and task lists;
            // every other type, including ones added to the enum later, returns false.
            switch (TaskInfo.TaskType) {
                case eTipoTarea.MONITOREAR_APLICACION:
                case eTipoTarea.MONITOREAR_BASE_DE_DATOS:
                case eTipoTarea.MONITOREAR_EQUIPO_EN_RED:
                case eTipoTarea.LISTA_DE_TAREAS:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Escribe en un archivo
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="Content"></param>
        /// <param name="TimeOut"></param>
        public static void FileAppendAllText(string FilePath, string Content, double TimeOut = 10000) {

            // Retries the append every time it throws until the elapsed time passes TimeOut
            // milliseconds (10 s by default), then rethrows the last exception. A negative TimeOut
            // is clamped to 0, which still allows one attempt because 0 <= 0 enters the loop.
            double TDMSPAN = 0;
            if (TimeOut < 0) {
                TimeOut = 0;
            }

            DateTime StartTime = DateTime.Now;
            // Only thrown if the loop never runs, which happens when TimeOut is NaN, since neither
            // comparison above is then true.
            Exception Ex = new Exception(string.Format("No fue posible escribir en el archivo: {0}", FilePath));

            while (TDMSPAN <= TimeOut) {
                try {
                    File.AppendAllText(FilePath, Content);
                    return;
                }
                catch (Exception ex) {
                    Ex = ex;
                    // Sleeps at least 1 ms between attempts so a file held by another writer is
                    // not hammered in a tight loop.
                    Thread.Sleep(1);
                }
                finally {
                    // Elapsed time is measured with the wall clock after each attempt, so the time
                    // taken by a slow failing attempt counts toward the budget.
                    TDMSPAN = (DateTime.Now - StartTime).TotalMilliseconds;
                }
            }

            throw Ex;
        }


        /// <summary>
        /// Escribe en un archivo
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="Content"></param>
        /// <param name="TimeOut"></param>
        public static void FileWriteAllText(string FilePath, string Content, double TimeOut = 10000) {

            // Same retry scheme as FileAppendAllText, but the file is created or overwritten with
            // the full content.
            double TDMSPAN = 0;
            if (TimeOut < 0) {
                TimeOut = 0;
            }

            DateTime StartTime = DateTime.Now;
            Exception Ex = new Exception(string.Format("No fue posible leer el archivo: {0}", FilePath));

            while (TDMSPAN <= TimeOut) {
                try {
                    File.WriteAllText(FilePath, Content);
                    return;
                }
                catch (Exception ex) {
                    Ex = ex;
                    Thread.Sleep(1);
                }
                finally {
                    TDMSPAN = (DateTime.Now - StartTime).TotalMilliseconds;
                }
            }

            throw Ex;
        }


        /// <summary>
        /// Lee un archivo
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="TimeOut"></param>
        /// <returns></returns>
        public static string FileReadAllText(string FilePath, double TimeOut = 10000) {

            // Same retry scheme as the writers; the first successful read is returned as is.
            double TDMSPAN = 0;
            if (TimeOut < 0) {
                TimeOut = 0;
            }

            DateTime StartTime = DateTime.Now;
            Exception Ex = new Exception(string.Format("No fue posible leer el archivo: {0}", FilePath));

            while (TDMSPAN <= TimeOut) {
                try {
                    return File.ReadAllText(FilePath);
                }
                catch (Exception ex) {
                    Ex = ex;
                    Thread.Sleep(1);
                }
                finally {
                    TDMSPAN = (DateTime.Now - StartTime).TotalMilliseconds;
                }
            }

            throw Ex;
        }


        /// <summary>
        /// Verifica que la dll cumpla con los requisitos para ser ejecutada.
        /// </summary>
        /// <param name="dllPath"></param>
        public static void CheckDllToExecute(string dllPath) {
            // Loads the DLL under the name "VerifyRequirements" and runs the manager's requirement
            // check; any failure propagates to the caller, and the finally block unloads the
            // assembly in every case so a rejected DLL stays unloaded.
            CLS_AssemblyManager AssemblyManager = new CLS_AssemblyManager();
            try {
                AssemblyManager.LoadAssembly("VerifyRequirements", dllPath);
                AssemblyManager.VerifyRequirements();
            }
            finally {
                AssemblyManager.UnloadAssembly();
            }
        }

        /// <summary>
        /// Obtiene una lista con los condicionales disponibles para ejecutar tareas.
        /// </summary>
        /// <returns></returns>
        public static List<CLS_Condition_Info> GetConditions() {
            // Builds a new five-item list on every call, so a caller may change it without
            // affecting others; GetConditionDescription(eTaskStatus) searches this list.
            return new List<CLS_Condition_Info>() {
                new CLS_Condition_Info(){ Condition = eTaskStatus.NONE, Description = "Ejecutar siempre"},
                new CLS_Condition_Info(){ Condition = eTaskStatus.OK, Description = "Tarea ejecutada correctamente"},
                new CLS_Condition_Info(){ Condition = eTaskStatus.ERROR, Description = "Tarea no ejecutada correctamente"},
                new CLS_Condition_Info(){ Condition = eTaskStatus.RETRY_OK, Description = "Tarea ejecutada correctamente en reintento"},
                new CLS_Condition_Info(){ Condition = eTaskStatus.TIME_OUT, Description = "Tarea tarda en finalizar"}
            };
        }

        /// <summary>
        /// Obtiene una lista con los condicionales disponibles para ejecutar tareas.
        /// </summary>
        /// <param name="TaskType"></param>
        /// <returns></returns>
        public static List<CLS_Condition_Info> GetConditions(eTipoTarea TaskType) {
            // NONE ("Ejecutar siempre") always comes first; each known type adds OK, ERROR and
            // RETRY_OK with wording for that type, only EJECUTAR_PROCESO adds TIME_OUT, and an
            // unlisted type gets NONE alone.
            List<CLS_Condition_Info> Conditions = new List<CLS_Condition_Info>();
            Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.NONE, Description = "Ejecutar siempre" });
            switch (TaskType) {
                case eTipoTarea.EJECUTAR_APLICACION:
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.OK, Description = "Aplicación ejecutada correctamente" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.ERROR, Description = "Aplicación no ejecutada correctamente" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.RETRY_OK, Description = "Aplicación ejecutada correctamente en reintento" });
                    break;

                case eTipoTarea.LISTA_DE_TAREAS:
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.OK, Description = "Todas las tareas se ejecutaron correctamente" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.ERROR, Description = "No todas las tareas se ejecutaron correctamente" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.RETRY_OK, Description = "Todas las tareas se ejecutaron correctamente en reintento" });
                    break;

                case eTipoTarea.ENVIAR_CORREO:
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.OK, Description = "Correo enviado" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.ERROR, Description = "Correo no enviado" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.RETRY_OK, Description = "Correo enviado en reintento" });
                    break;

                case eTipoTarea.ENVIAR_NOTIFICACION_PUSH:
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.OK, Description = "Notificación enviada" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.ERROR, Description = "Notificación no enviada" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.RETRY_OK, Description = "Notificación enviada en reintento" });
                    break;

                case eTipoTarea.MONITOREAR_APLICACION:
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.OK, Description = "Aplicación responde correctamente" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.ERROR, Description = "Aplicación no responde correctamente" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.RETRY_OK, Description = "Aplicación responde correctamente en reintento" });
                    break;

                case eTipoTarea.MONITOREAR_BASE_DE_DATOS:
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.OK, Description = "Base de datos responde correctamente" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.ERROR, Description = "Base de datos no responde correctamente" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.RETRY_OK, Description = "Base de datos responde correctamente en reintento" });
                    break;

                case eTipoTarea.MONITOREAR_EQUIPO_EN_RED:
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.OK, Description = "Equipo en red responde correctamente" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.ERROR, Description = "Equipo en red no responde correctamente" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.RETRY_OK, Description = "Equipo en red responde correctamente en reintento" });
                    break;

                case eTipoTarea.EJECUTAR_PROCESO:
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.OK, Description = "Proceso ejecutado correctamente" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.ERROR, Description = "Proceso no ejecutado correctamente" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.RETRY_OK, Description = "Proceso ejecutado correctamente en reintento" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.TIME_OUT, Description = "Proceso tarda en finalizar" });
                    break;

                case eTipoTarea.SOLICITUD_DE_NOTIFICACION:
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.OK, Description = "Solicitud enviada" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.ERROR, Description = "Solicitud no enviada" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.RETRY_OK, Description = "Solicitud enviada en reintento" });
                    break;

                case eTipoTarea.SOLICITUD_DE_NOTIFICACION_POR_WEB_SERVICE:
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.OK, Description = "Solicitud enviada" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.ERROR, Description = "Solicitud no enviada" });
                    Conditions.Add(new CLS_Condition_Info() { Condition = eTaskStatus.RETRY_OK, Description = "Solicitud enviada en reintento" });
                    break;

                default:
                    break;
            }
            return Conditions;
        }

        /// <summary>
        /// Obtiene la descripción del condicional.
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public static string GetConditionDescription(eTaskStatus Condition) {
            // Returns the first matching description from the generic list, or null for a status
            // that list does not contain.
            CLS_Condition_Info ConditionInfo = GetConditions().Find(x => x.Condition == Condition);
            if (ConditionInfo != null) {
                return ConditionInfo.Description;
            }
            return null;
        }

        /// <summary>
        /// Obtiene la descripción del condicional.
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public static string GetConditionDescription(eTaskStatus Condition, eTipoTarea TaskType) {
            // Searches the list for the given task type, so a status missing for that type gives
            // null: TIME_OUT with ENVIAR_CORREO returns null.
            CLS_Condition_Info ConditionInfo = GetConditions(TaskType).Find(x => x.Condition == Condition);
            if (ConditionInfo != null) {
                return ConditionInfo.Description;
            }
            return null;
        }


        /// <summary>
        /// Obtiene la descripción del condicional.
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public static string GetStatusDescription(eTaskStatus Status, eTipoTarea TaskType) {
            // Looks a status up in the same per-type list, but reports NONE as "Sin definir"
            // instead of the condition text "Ejecutar siempre"; statuses missing for the type
            // return null.
            CLS_Condition_Info ConditionInfo = GetConditions(TaskType).Find(x => x.Condition == Status);
            if (ConditionInfo != null) {
                if (Status == eTaskStatus.NONE) {
                    return "Sin definir";
                }
                else {
                    return ConditionInfo.Description;
                }
            }
            return null;
        }

        /// <summary>
        /// Obtiene la ruta del servicio instalado en windows.
        /// </summary>
        /// <returns></returns>
        public static string GetServiceDirectory() {
            // Scans every Win32_Service and compares its Name exactly and case-sensitively with
            // the fixed name; the result is PathName with its quotes removed, which is the
            // executable's full command line rather than a folder. Empty string means no such
            // service.
            try {
                ManagementObjectSearcher mo = new ManagementObjectSearcher("SELECT * FROM Win32_Service");
                foreach (var o in mo.Get()) {
                    if (o["Name"] as string == "ServerZero") {
                        return (o["PathName"] as string).Replace("\"", string.Empty);
                    }
                }
                return string.Empty;
            }
            catch (Exception ex) {
                throw new Exception(string.Format("GetServiceDirectory: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Obtiene las versiones disponibles de una dll
        /// </summary>
        /// <param name="Path"></param>
        /// <returns></returns>
        public static List<FileVersionInfo> GetVersions(string Path) {
            try {

                FileInfo dllfile = new FileInfo(Path);
                DirectoryInfo dir = new DirectoryInfo(dllfile.DirectoryName);

                // Strips a version tag such as ".v1.2" from the lowercased base name, so
                // "MyLib.v1.2.dll" and "MyLib.dll" both reduce to "mylib"; the tag needs at least
                // two number groups, so ".v1" alone is not removed.
                Regex regex = new Regex(@"\.v\d+(\.\d+)+");
                string dllname = regex.Replace(System.IO.Path.GetFileNameWithoutExtension(dllfile.Name.ToLower()), "");

                // Candidates are DLLs in the same folder whose names start with the reduced name,
                // ignoring case; this prefix test also admits files such as "MyLibExtra.v2.0.dll".
                FileInfo[] files = dir.GetFiles("*.dll").Where(x => x.Name.StartsWith(dllname, StringComparison.OrdinalIgnoreCase)).OrderByDescending(x => x.Name).ToArray();
                Regex regexver = new Regex(@"\w*\.v\d+(\.\d+)+\.dll");
                List<FileVersionInfo> Versions = new List<FileVersionInfo>();

                foreach (var item in files) {
                    // FileVersionInfo.ToString() is multi-line text that includes the file path,
                    // so a file is kept only when that text contains a name part like
                    // "x.v1.2.dll"; an unversioned "mylib.dll" is left out.
                    if (regexver.IsMatch(FileVersionInfo.GetVersionInfo(item.FullName).ToString())) {
                        Versions.Add(FileVersionInfo.GetVersionInfo(item.FullName));
                    }
                }
                // Ordered by the numeric parts of the file version, so 1.10 comes before 1.9.
                Versions = Versions.OrderByDescending(x => new Version(x.FileMajorPart, x.FileMinorPart, x.FileBuildPart, x.FilePrivatePart)).ToList();
                return Versions;
            }
            catch (Exception ex) {
                throw new Exception(string.Format("GetVersions: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Verifica si la ruta pertenece a una unidad de red y obtiene su ruta de red
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string VerifyPath(string path, out bool isNetworkDrive) {
            // Null, blank and UNC paths are returned unchanged with isNetworkDrive false; a path
            // on a mapped network drive is rewritten to the share path, and any other local path
            // is returned as given.
            try {
                isNetworkDrive = false;

                if (string.IsNullOrWhiteSpace(path)) {
                    return path;
                }
                if (path.StartsWith(@"\\")) {
                    return path;
                }
                DriveInfo driveInfo = new DriveInfo(path);
                string upath = path;
                if (driveInfo.DriveType == DriveType.Network) {
                    isNetworkDrive = true;

                    string root = Directory.GetDirectoryRoot(path).ToUpper();
                    ManagementObject mo = new ManagementObject();
                    // The root such as "Z:\" is uppercased and loses its separator to form the WMI
                    // key Win32_LogicalDisk='Z:', whose ProviderName holds the share the drive
                    // maps to.
                    mo.Path = new ManagementPath(string.Format("Win32_LogicalDisk='{0}'", root.Replace(Path.DirectorySeparatorChar.ToString(), "")));
                    // The rest of the path after the root is appended to the share: with root
                    // "Z:\" of length 3, "Z:\docs\a.txt" keeps "docs\a.txt" and becomes that path
                    // under the share.
                    upath = Path.Combine(mo["ProviderName"] as string, upath.Substring(root.Length));
                }

                return upath;
            }
            catch (Exception ex) {
                // Any failure, such as an invalid drive or a missing WMI entry, is rethrown with
                // the method name as prefix.
                throw new Exception("VerifyPath: " + ex.Message);
            }
        }


        /// <summary>
        /// Obtiene un listado con las fechas de ejecución posterior a la ejecución actual 
        /// para las tareas programadas diarias o semandales.
        /// </summary>
        /// <param name="CurrentDate"></param>
        /// <param name="LastExecution"></param>
        /// <param name="ScheduledTask"></param>
        /// <returns></returns>
        public static List<DateTime> GetNextExecutionDatesByWeekDays(DateTime CurrentDate, DateTime LastExecution, CLS_ScheduledTask_Info ScheduledTask, bool HasLastExecution) {
            // For each selected weekday, returns the next run after LastExecution, at the
            // scheduled time, sorted ascending; no selected days gives an empty list. The week
            // frequency is used only when a previous run exists, and values below 1 count as 1.
            List<DateTime> NextExecutions = new List<DateTime>();

            int freq = HasLastExecution ? Math.Max(1, ScheduledTask.Frequency) : 1;

            if (ScheduledTask.DaysOfWeek != null && ScheduledTask.DaysOfWeek.Length > 0) {
                foreach (DayOfWeek weekday in ScheduledTask.DaysOfWeek) {
                    // Offset within the week from the last run: with the last run on Wednesday
                    // (3), Friday (5) gives +2 and Monday (1) gives -2.
                    int daysadd = weekday - LastExecution.DayOfWeek;
                    // A weekday earlier in the week wraps forward by freq weeks: Monday at -2 with
                    // freq 2 becomes +12. The same weekday stays at 0 only when the last run was
                    // today and the scheduled time has not yet been reached; otherwise it also
                    // moves forward, so at exactly the scheduled time the next run is a cycle
                    // later.
                    if (daysadd < 0 || (daysadd == 0 && (LastExecution.Date != CurrentDate.Date || CurrentDate.TimeOfDay >= ScheduledTask.Time.TimeOfDay))) {
                        daysadd += (7 * freq);
                    }
                    DateTime NewTimeScheduled = LastExecution.AddDays(daysadd);
                    // The date comes from LastExecution plus the offset and the clock time from
                    // the schedule, dropping any milliseconds of Time.
                    NextExecutions.Add(new DateTime(NewTimeScheduled.Year, NewTimeScheduled.Month, NewTimeScheduled.Day, ScheduledTask.Time.TimeOfDay.Hours, ScheduledTask.Time.TimeOfDay.Minutes, ScheduledTask.Time.TimeOfDay.Seconds));
                }
                NextExecutions = NextExecutions.OrderBy(x => x).ToList();
            }

            return NextExecutions;
        }


        /// <summary>
        /// Obtiene la última fecha de ejecución de una tarea semanal programada.
        /// </summary>
        /// <param name="current_date"></param>
        /// <param name="ScheduledTask"></param>
        /// <returns></returns>
        public static DateTime GetLastExecutionDateByWeek(DateTime current_date, CLS_ScheduledTask_Info ScheduledTask) {

            // Finds the most recent scheduled run at or before current_date by moving each
            // selected weekday back into the past and keeping the latest; with no selected days
            // current_date is returned unchanged, time included.
            DayOfWeek[] weekdays = ScheduledTask.DaysOfWeek;
            List<DateTime> date_batch = new List<DateTime>();

            if (weekdays != null && weekdays.Length > 0) {
                foreach (DayOfWeek weekday in weekdays) {
                    int days = weekday - current_date.DayOfWeek;
                    // Later weekdays this week, and today when the scheduled time has not yet
                    // passed, step back one week. With current Wednesday 10:00 and time 09:00,
                    // Monday gives -2, Wednesday 0 (already passed) and Friday 2 - 7 = -5, so the
                    // latest is today at 09:00.
                    if (days > 0 || (days == 0 && current_date.TimeOfDay <= ScheduledTask.Time.TimeOfDay)) {
                        days -= 7;
                    }

                    DateTime execution = current_date.AddDays(days);
                    execution = new DateTime(execution.Year, execution.Month, execution.Day, ScheduledTask.Time.TimeOfDay.Hours, ScheduledTask.Time.TimeOfDay.Minutes, ScheduledTask.Time.TimeOfDay.Seconds);
                    date_batch.Add(execution);
                }

                date_batch = date_batch.OrderBy(x => x).ToList();
            }
            else {
                date_batch.Add(current_date);
            }

            // After the ascending sort the last element is the latest past run.
            return date_batch.Last();
        }


        /// <summary>
        /// Obtiene los días seleccionados de la semana
        /// </summary>
        /// <param name="Weekdays"></param>
        /// <returns></returns>
        public static List<DayOfWeek> GetSelectedDaysOfWeek(string Weekdays) {
            // Reads each character as one digit from 0 (Sunday) to 6 (Saturday); other characters
            // make Convert throw and are skipped, and digits 7 to 9 fail the range test. "5 1 1
            // 9x" gives Monday and Friday: spaces and 'x' throw, the second '1' is a duplicate and
            // '9' is out of range.
            List<DayOfWeek> days = new List<DayOfWeek>();
            try {
                if (!string.IsNullOrWhiteSpace(Weekdays)) {
                    foreach (char d in Weekdays.Trim().ToArray()) {
                        try {
                            int day = Convert.ToInt32(d.ToString());
                            if (day >= (int)DayOfWeek.Sunday && day <= (int)DayOfWeek.Saturday && !days.Contains((DayOfWeek)day)) {
                                days.Add((DayOfWeek)day);
                            }
                        }
                        catch (Exception ex) {
                            // ignorar dia incorrecto
                        }
                    }
                }
            }
            catch (Exception ex) {
                //ignore
            }
            // Returned sorted Sunday first, whatever the input order.
            return days.OrderBy(x => x).ToList();
        }


        /// <summary>
        /// Obtiene los días de la semana que se deben ejecutar la tarea.
        /// </summary>
        /// <param name="DaysOfWeek"></param>
        /// <returns></returns>
        public static int[] ConvertSelectedDaysOfWeek(DayOfWeek[] DaysOfWeek) {
            // Turns days back into their numbers (Sunday 0 to Saturday 6), sorted ascending;
            // duplicates are kept, and null or empty input gives an empty array.
            List<int> days = new List<int>();
            if (DaysOfWeek != null && DaysOfWeek.Length > 0) {
                foreach (DayOfWeek d in DaysOfWeek) {
                    days.Add((int)d);
                }
            }

            return days.OrderBy(x => x).ToArray();
        }

        /// <summary>
        /// Obtiene el día de la semana seleccionado
        /// </summary>
        /// <param name="daysofweek"></param>
        /// <returns></returns>
        public static DayOfWeek GetSelectedDayOfWeek(string daysofweek) {
            // The whole string is parsed as one number, so "1" gives Monday; blank or unparsable
            // input gives (DayOfWeek)(-1), the value the monthly methods treat as "no weekday". A
            // number outside 0 to 6 is cast as is.
            try {
                if (string.IsNullOrWhiteSpace(daysofweek)) {
                    return (DayOfWeek)(-1);
                }
                return (DayOfWeek)Convert.ToInt32(daysofweek);
            }
            catch {
                return (DayOfWeek)(-1);
            }
        }

        /// <summary>
        /// Obtiene un listado con los días del mes en los que se debe ejecutar la tarea.
        /// </summary>
        /// <param name="DaysOfMonth"></param>
        /// <returns></returns>
        public static List<int> GetSelectedDaysOfMonth(string DaysOfMonth) {
            // Splits on commas, trims each part and keeps whole numbers from 1 to 31 once each,
            // sorted: " 31, 5,5,x,0" gives 5 and 31.
            List<int> days = new List<int>();

            try {
                if (!string.IsNullOrWhiteSpace(DaysOfMonth)) {
                    foreach (string day in DaysOfMonth.Trim().Split(',')) {
                        try {
                            int curday = Convert.ToInt32(day.Trim());
                            if (curday >= 1 && curday <= 31 && !days.Contains(curday)) {
                                days.Add(curday);
                            }
                        }
                        catch {

                        }
                    }
                }
            }
            catch (Exception ex) {
                //ignore
            }
            return days.OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Obtiene la cantidad de días que tiene el mes de la fecha especificada.
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static int GetMonthDaysNumber(DateTime date) {
            // First of the month plus one month minus one day lands on the month's last day, so
            // its Day is the month length: 29 for February in a leap year.
            DateTime next_month = new DateTime(date.Year, date.Month, 1);
            next_month = next_month.AddMonths(1);
            next_month = next_month.AddDays(-1);
            return next_month.Day;
        }

        /// <summary>
        /// Obtiene un listado con las fechas de ejecución posterior a la ejecución actual 
        /// para las tareas programadas mensuales.
        /// </summary>
        /// <param name="current_date"></param>
        /// <param name="last_execution"></param>
        /// <param name="ScheduledTask"></param>
        /// <param name="has_last_exec"></param>
        /// <returns></returns>
        public static List<DateTime> GetNextExecutionDatesByMonth(DateTime current_date, DateTime last_execution, CLS_ScheduledTask_Info ScheduledTask, bool has_last_exec) {
            // Returns the next monthly runs after last_execution, sorted. Specific days give one
            // date per day; ordinal rules give one date. The month step is the schedule frequency
            // only when a previous run exists, and at least 1.
            eReglasMensuales monthrule = ScheduledTask.MonthRule;
            List<DateTime> date_batch = new List<DateTime>();
            int freq = has_last_exec ? Math.Max(1, ScheduledTask.Frequency) : 1;

            if (monthrule == eReglasMensuales.DIAS_ESPECIFICOS) {
                int[] days_of_month = ScheduledTask.DaysOfMonth;
                if (days_of_month != null && days_of_month.Length > 0) {
                    foreach (int day in days_of_month) {
                        DateTime date = last_execution.Date;
                        // A day already past in the last run's month moves freq months ahead; the
                        // same day stays only if the last run was today and the scheduled time is
                        // still ahead. This test is strict (>), while the weekly one uses >=, so
                        // at exactly the scheduled time the run stays today.
                        if (day < last_execution.Day || (day == last_execution.Day && (last_execution.Date != current_date.Date || current_date.TimeOfDay > ScheduledTask.Time.TimeOfDay))) {
                            date = date.AddMonths(freq);
                        }

                        int days_number = GetMonthDaysNumber(date);
                        int timeout = 100;
                        // A day the target month lacks moves ahead freq months at a time until a
                        // month is long enough: day 31 with freq 2 from a 30-day April skips June
                        // and lands in August.
                        while (day > days_number) {
                            date = date.AddMonths(freq);
                            days_number = GetMonthDaysNumber(date);
                            timeout--;
                            // Stops after 100 steps for a day that can never fit, such as 31 with
                            // freq 12 from a 30-day month, and throws instead of looping forever.
                            if (timeout <= 0) {
                                throw new Exception("La fecha no se puede representar.");
                            }
                        }

                        // Rebuilt from the chosen month and the requested day, so day clamping by
                        // AddMonths on earlier steps has no effect on the result.
                        date = new DateTime(date.Year, date.Month, day, ScheduledTask.Time.TimeOfDay.Hours, ScheduledTask.Time.TimeOfDay.Minutes, ScheduledTask.Time.TimeOfDay.Seconds);
                        date_batch.Add(date);
                    }
                }
            }
            else {
                // Ordinal rules use only the first selected weekday; with none, -1 makes
                // GetMonthDateByOrdinal use a plain day offset instead of a weekday.
                DayOfWeek dayofweek = ScheduledTask.DaysOfWeek != null && ScheduledTask.DaysOfWeek.Length > 0 ? ScheduledTask.DaysOfWeek[0] : (DayOfWeek)(-1);
                DateTime date = GetMonthDateByOrdinal(last_execution, dayofweek, monthrule);
                // Compares the ordinal date in the last run's month with that run, using the same
                // rule as the specific-day branch.
                if (date.Day < last_execution.Day || (date.Day == last_execution.Day && (last_execution.Date != current_date.Date || current_date.TimeOfDay > ScheduledTask.Time.TimeOfDay))) {
                    date = date.AddMonths(freq);
                }

                // Recomputed after the month shift, because the Nth weekday falls on a different
                // day number in each month and AddMonths only kept the old one.
                date = GetMonthDateByOrdinal(date, dayofweek, monthrule);
                date = new DateTime(date.Year, date.Month, date.Day, ScheduledTask.Time.TimeOfDay.Hours, ScheduledTask.Time.TimeOfDay.Minutes, ScheduledTask.Time.TimeOfDay.Seconds);
                date_batch.Add(date);

            }

            if (date_batch.Count > 0) {
                date_batch = date_batch.OrderBy(x => x).ToList();
            }

            return date_batch;
        }


        /// <summary>
        /// Obtiene la fecha (sin hora) dependiendo de la fecha y la regla de repetición.
        /// </summary>
        /// <param name="date"></param>
        /// <param name="rule"></param>
        /// <returns></returns>
        public static DateTime GetMonthDateByOrdinal(DateTime date, DayOfWeek dayofweek, eReglasMensuales rule) {
            // Returns a midnight date in the month of date; only the year and month of the input
            // are used unless the rule is not handled.
            DateTime month_first_datetime = new DateTime(date.Year, date.Month, 1);

            switch (rule) {
                case eReglasMensuales.PRIMER:
                case eReglasMensuales.SEGUNDO:
                case eReglasMensuales.TERCER:
                case eReglasMensuales.CUARTO:
                    if ((int)dayofweek < 0) {
                        // Without a weekday the result is (int)rule - 1 days after the first of
                        // the month.
                        month_first_datetime = month_first_datetime.AddDays((int)rule - 1);
                    }
                    else {
                        // Days from the first of the month to the requested weekday, 0 to 6: a
                        // month starting on Thursday (4) with Monday (1) requested gives -3, then
                        // 4, so PRIMER lands on the 5th.
                        int daysadd = dayofweek - month_first_datetime.DayOfWeek;
                        if (daysadd < 0) {
                            daysadd += 7;
                        }

                        if (rule > eReglasMensuales.PRIMER) {
                            // Later ordinals add whole weeks, 7 times ((int)rule - 1), on top of
                            // the first occurrence.
                            daysadd += (7 * ((int)rule - 1));
                        }

                        month_first_datetime = month_first_datetime.AddDays(daysadd);
                    }
                    break;

                case eReglasMensuales.ULTIMO:
                    if ((int)dayofweek < 0) {
                        // Start of next month minus one day gives the last day of this month.
                        month_first_datetime = month_first_datetime.AddMonths(1);
                        month_first_datetime = month_first_datetime.AddDays(-1);
                    }
                    else {
                        month_first_datetime = month_first_datetime.AddMonths(1);
                        month_first_datetime = month_first_datetime.AddDays(-1);
                        int daysadd = dayofweek - month_first_datetime.DayOfWeek;

                        // Steps back 0 to 6 days to the requested weekday: a month ending on
                        // Wednesday (3) with Friday (5) requested gives 2, then -5.
                        if (daysadd > 0) {
                            daysadd -= 7;
                        }

                        month_first_datetime = month_first_datetime.AddDays(daysadd);
                    }
                    break;
                default:
                    // Any other rule, such as DIAS_ESPECIFICOS, returns the input unchanged, time
                    // included.
                    return date;
            }

            return month_first_datetime;
        }


        /// <summary>
        /// Obtiene la última fecha de ejecución de una tarea mensuallmente programada.
        /// </summary>
        /// <param name="current_date"></param>
        /// <param name="ScheduledTask"></param>
        /// <returns></returns>
        public static DateTime GetLastExecutionDateByMonth(DateTime current_date, CLS_ScheduledTask_Info ScheduledTask) {
            // Mirror of GetNextExecutionDatesByMonth that looks back from current_date for the
            // latest scheduled run; it always steps one month at a time and ignores the frequency.
            eReglasMensuales monthrule = ScheduledTask.MonthRule;
            DateTime date = current_date.Date;
            if (monthrule == eReglasMensuales.DIAS_ESPECIFICOS) {
                List<DateTime> date_batch = new List<DateTime>();
                int[] days_of_month = ScheduledTask.DaysOfMonth;
                if (days_of_month != null && days_of_month.Length > 0) {
                    foreach (int day in days_of_month) {
                        DateTime d = current_date.Date;
                        // A day still ahead this month, or today with the scheduled time not yet
                        // passed, moves to the previous month. On the 10th with days 5, 20 and 31,
                        // day 5 stays in this month while 20 and 31 go back, so the latest is the
                        // 5th of this month.
                        if (day > current_date.Day || (day == current_date.Day && current_date.TimeOfDay <= ScheduledTask.Time.TimeOfDay)) {
                            d = d.AddMonths(-1);
                        }

                        int days_number = GetMonthDaysNumber(d);
                        int timeout = 100;
                        // Steps back one month at a time until a month is long enough for the day,
                        // with the same 100-step limit as the forward method.
                        while (day > days_number) {
                            d = d.AddMonths(-1);
                            days_number = GetMonthDaysNumber(d);
                            timeout--;
                            if (timeout <= 0) {
                                throw new Exception("La fecha no se puede representar.");
                            }
                        }

                        d = new DateTime(d.Year, d.Month, day, ScheduledTask.Time.TimeOfDay.Hours, ScheduledTask.Time.TimeOfDay.Minutes, ScheduledTask.Time.TimeOfDay.Seconds);
                        date_batch.Add(d);
                    }
                    date_batch = date_batch.OrderBy(x => x).ToList();
                }
                else {
                    // With no specific days selected, current_date is returned unchanged, time
                    // included.
                    date_batch.Add(current_date);
                }

                date = date_batch.Last();
            }
            else {
                DayOfWeek dayofweek = ScheduledTask.DaysOfWeek != null && ScheduledTask.DaysOfWeek.Length > 0 ? ScheduledTask.DaysOfWeek[0] : (DayOfWeek)(-1);
                DateTime day = GetMonthDateByOrdinal(current_date, dayofweek, monthrule);
                // If this month's ordinal date has not been reached yet, the previous month's
                // occurrence is the last run; that month's date is recomputed next because the
                // weekday falls on a different day number.
                if (day.Day > current_date.Day || (day.Day == current_date.Day && current_date.TimeOfDay <= ScheduledTask.Time.TimeOfDay)) {
                    date = date.AddMonths(-1);
                }

                date = GetMonthDateByOrdinal(date, dayofweek, monthrule);
                date = new DateTime(date.Year, date.Month, date.Day, ScheduledTask.Time.TimeOfDay.Hours, ScheduledTask.Time.TimeOfDay.Minutes, ScheduledTask.Time.TimeOfDay.Seconds);
            }
            return date;
        }


        /// <summary>
        /// Obtiene la descripción legible de la tarea programada
        /// </summary>
        /// <param name="ScheduledTaskInfo"></param>
        /// <returns></returns>
        public static string GetScheduleAsString(CLS_ScheduledTask_Info ScheduledTaskInfo) {
            // Null gives an empty string and an unknown periodicity gives "Sin definir"; every
            // other case is worded by a helper for its periodicity.
            if (ScheduledTaskInfo == null) {
                return "";
            }

            switch (ScheduledTaskInfo.Periodicity) {
                case ePeriodicidad.FECHA_ESPECIFICA:
                    return GetSpecificDateAsString(ScheduledTaskInfo);

                case ePeriodicidad.DIARIO:
                    return GetDailyAsString(ScheduledTaskInfo);

                case ePeriodicidad.SEMANAL:
                    return GetWeeklyAsString(ScheduledTaskInfo);

                case ePeriodicidad.MENSUAL:
                    return GetMonthlyAsString(ScheduledTaskInfo);

                case ePeriodicidad.MONITOREO:
                    return GetMonitoringAsString(ScheduledTaskInfo);

                default:
                    return "Sin definir";
            }

        }


        /// <summary>
        /// Obtiene la descripción legible de la tarea programada de tipo fecha específica.
        /// </summary>
        /// <param name="ScheduledTaskInfo"></param>
        /// <returns></returns>
        private static string GetSpecificDateAsString(CLS_ScheduledTask_Info ScheduledTaskInfo) {
            string dayofweek = GetWeekDayString(ScheduledTaskInfo.Date.DayOfWeek);
            string month = GetMonthString(ScheduledTaskInfo.Date.Month);
            // "hh" is a 12-hour clock, so hours 1 and 13 both show as "01" and take the singular
            // "a la", while other hours take "a las"; midnight shows as "12". The AM/PM text comes
            // from the current culture.
            string time = ScheduledTaskInfo.Time.ToString("hh:mm:ss tt");
            string hourend = "s";

            if (ScheduledTaskInfo.Time.Hour == 1 || ScheduledTaskInfo.Time.Hour == 13) {
                hourend = "";
            }
            // Reads like "El Lunes 5 de Marzo del <year> a las 03:00:00 PM", with the weekday and
            // month names capitalized.
            return string.Format("El {0} {1} de {2} del {3} a la{4} {5}", dayofweek, ScheduledTaskInfo.Date.Day, month, ScheduledTaskInfo.Date.Year, hourend, time);
        }

        /// <summary>
        /// Obtiene la descripción legible de la tarea programada de tipo diaria
        /// </summary>
        /// <param name="ScheduledTaskInfo"></param>
        /// <returns></returns>
        private static string GetDailyAsString(CLS_ScheduledTask_Info ScheduledTaskInfo) {
            string time = ScheduledTaskInfo.Time.ToString("hh:mm:ss tt");
            string hourend = "s";
            if (ScheduledTaskInfo.Time.Hour == 1 || ScheduledTaskInfo.Time.Hour == 13) {
                hourend = "";
            }

            string occurrences = "";
            // The occurrence limit is mentioned only when positive, with "vez" for 1 and "veces"
            // otherwise.
            if (ScheduledTaskInfo.Ocurrences > 0) {
                occurrences = string.Format(", ocurrirá {0} {1}", ScheduledTaskInfo.Ocurrences, ScheduledTaskInfo.Ocurrences == 1 ? "vez" : "veces");
            }

            // Frequencies of 0 and 1 both read as "Diario"; 3 reads "Cada 3 días".
            if (ScheduledTaskInfo.Frequency > 1) {
                return string.Format("Cada {0} días a la{1} {2}{3}", ScheduledTaskInfo.Frequency, hourend, time, occurrences);
            }
            else {
                return "Diario a la" + hourend + " " + time + occurrences;
            }
        }


        /// <summary>
        /// Obtiene la descripción legible de la tarea programada de tipo semanal
        /// </summary>
        /// <param name="ScheduledTaskInfo"></param>
        /// <returns></returns>
        private static string GetWeeklyAsString(CLS_ScheduledTask_Info ScheduledTaskInfo) {
            string every = "";
            // Day names are joined, the last comma turned into " y" and everything lowercased:
            // Monday, Wednesday, Friday become "lunes, miércoles y viernes".
            string dayofweek = ReplaceLastCommaByAnd(GetWeekDaysString(ScheduledTaskInfo.DaysOfWeek)).ToLower();
            string time = ScheduledTaskInfo.Time.ToString("hh:mm:ss tt");
            string hourend = "s";
            string occurrences = "";

            if (ScheduledTaskInfo.Time.Hour == 1 || ScheduledTaskInfo.Time.Hour == 13) {
                hourend = "";
            }

            if (ScheduledTaskInfo.Frequency > 1) {
                every = string.Format("de cada {0} semanas ", ScheduledTaskInfo.Frequency);
            }

            if (ScheduledTaskInfo.Ocurrences > 0) {
                occurrences = string.Format(", ocurrirá {0} {1}", ScheduledTaskInfo.Ocurrences, ScheduledTaskInfo.Ocurrences == 1 ? "vez" : "veces");
            }

            // The frequency text is empty for one week, so the result reads "Los días lunes y
            // jueves a las 08:00:00 AM"; the time part is not lowercased.
            return "Los días " + dayofweek + " " + every + "a la" + hourend + " " + time + occurrences;
        }


        /// <summary>
        /// Obtiene la descripción legible de la tarea programada de tipo mensual
        /// </summary>
        /// <param name="ScheduledTaskInfo"></param>
        /// <returns></returns>
        private static string GetMonthlyAsString(CLS_ScheduledTask_Info ScheduledTaskInfo) {
            string frequency = "mes";
            string time = ScheduledTaskInfo.Time.ToString("hh:mm:ss tt");
            string days = "";
            string day = "El día";
            string rule = "";
            string hourend = "s";
            string occurrences = "";
            if (ScheduledTaskInfo.Time.Hour == 1 || ScheduledTaskInfo.Time.Hour == 13) {
                hourend = "";
            }

            if (ScheduledTaskInfo.Frequency > 1) {
                frequency = string.Format("{0} meses", ScheduledTaskInfo.Frequency);
            }

            if (ScheduledTaskInfo.Ocurrences > 0) {
                occurrences = string.Format(", ocurrirá {0} {1}", ScheduledTaskInfo.Ocurrences, ScheduledTaskInfo.Ocurrences == 1 ? "vez" : "veces");
            }

            if (ScheduledTaskInfo.MonthRule == eReglasMensuales.DIAS_ESPECIFICOS) {
                // Days are joined with ", " and the last comma becomes " y": 1, 15, 30 reads "1,
                // 15 y 30"; "Los días" replaces "El día" only when more than one day is set.
                days = ReplaceLastCommaByAnd(string.Join(", ", ScheduledTaskInfo.DaysOfMonth));
                if (ScheduledTaskInfo.DaysOfMonth.Length > 1) {
                    day = "Los días";
                }
                return string.Format("{0} {1} de cada {2} a la{3} {4}{5}", day, days, frequency, hourend, time, occurrences);
            }
            else {
                day = "día";
                rule = GetMonthRuleString(ScheduledTaskInfo.MonthRule);
                if (ScheduledTaskInfo.DaysOfWeek != null && ScheduledTaskInfo.DaysOfWeek.Length > 0) {
                    // With a weekday the text reads like "El Primer Lunes de cada mes"; without
                    // one the word "día" takes its place. Names stay capitalized here, unlike the
                    // weekly text.
                    day = GetWeekDaysString(ScheduledTaskInfo.DaysOfWeek);
                }

                return string.Format("El {0} {1} de cada {2} a la{3} {4}{5}", rule, day, frequency, hourend, time, occurrences);
            }
        }


        /// <summary>
        /// Obtiene la descripción legible de la tarea programada de tipo monitoreo
        /// </summary>
        /// <param name="ScheduledTaskInfo"></param>
        /// <returns></returns>
        private static string GetMonitoringAsString(CLS_ScheduledTask_Info ScheduledTaskInfo) {
            string minutes = "";
            // Plural "minutos" only above 1, so both 0 and 1 read "minuto".
            if (ScheduledTaskInfo.MonitorTime > 1) {
                minutes = "s";
            }
            return string.Format("Cada {0} minuto{1}", ScheduledTaskInfo.MonitorTime, minutes);
        }

        /// <summary>
        /// Obtiene una cadena cuya última coma es cambiada por la palabra "y".
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ReplaceLastCommaByAnd(string str) {
            // Only the last comma is replaced: "a, b, c" becomes "a, b y c", because removing that
            // comma leaves the space after it and " y" is inserted before that space. A string
            // without a comma is returned as is.
            int index = str.LastIndexOf(',');
            if (index >= 0) {
                return str.Remove(index, 1).Insert(index, " y");
            }
            else {
                return str;
            }
        }

        /// <summary>
        /// Obtiene como cadena los días especificados.
        /// </summary>
        /// <param name="days"></param>
        /// <returns></returns>
        public static string GetWeekDaysString(DayOfWeek[] days) {
            // Values without a Spanish name, such as the -1 "no weekday" marker, are skipped
            // without adding a separator; null or empty input gives an empty string.
            StringBuilder strdays = new StringBuilder("");
            if (days != null && days.Length > 0) {
                foreach (DayOfWeek day in days) {
                    string dayofweek = GetWeekDayString(day);
                    if (!string.IsNullOrWhiteSpace(dayofweek)) {
                        if (strdays.Length > 0) {
                            strdays.Append(", ");
                        }
                        strdays.Append(dayofweek);
                    }
                }
            }
            return strdays.ToString();
        }

        /// <summary>
        /// Obtiene la descripción del día de la semana.
        /// </summary>
        /// <param name="days"></param>
        /// <returns></returns>
        public static string GetWeekDayString(DayOfWeek days) {
            // Returns null for any value outside Sunday to Saturday, which GetWeekDaysString
            // relies on to skip entries.
            switch (days) {
                case DayOfWeek.Sunday:
                    return "Domingo";
                case DayOfWeek.Monday:
                    return "Lunes";
                case DayOfWeek.Tuesday:
                    return "Martes";
                case DayOfWeek.Wednesday:
                    return "Miércoles";
                case DayOfWeek.Thursday:
                    return "Jueves";
                case DayOfWeek.Friday:
                    return "Viernes";
                case DayOfWeek.Saturday:
                    return "Sábado";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Obtiene la descripción del mes a través de su número.
        /// </summary>
        /// <param name="month_number"></param>
        /// <returns></returns>
        public static string GetMonthString(int month_number) {
            // Only 1 to 12 have names; any other number gives null.
            switch (month_number) {
                case 1:
                    return "Enero";
                case 2:
                    return "Febrero";
                case 3:
                    return "Marzo";
                case 4:
                    return "Abril";
                case 5:
                    return "Mayo";
                case 6:
                    return "Junio";
                case 7:
                    return "Julio";
                case 8:
                    return "Agosto";
                case 9:
                    return "Septiembre";
                case 10:
                    return "Octubre";
                case 11:
                    return "Noviembre";
                case 12:
                    return "Diciembre";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Obtiene la descripción de la regla mensual.
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        public static string GetMonthRuleString(eReglasMensuales rule) {
            // An unknown rule gives an empty string, which leaves a double space in the monthly
            // description.
            switch (rule) {
                case eReglasMensuales.DIAS_ESPECIFICOS:
                    return "Días específicos";
                case eReglasMensuales.PRIMER:
                    return "Primer";
                case eReglasMensuales.SEGUNDO:
                    return "Segundo";
                case eReglasMensuales.TERCER:
                    return "Tercer";
                case eReglasMensuales.CUARTO:
                    return "Cuarto";
                case eReglasMensuales.ULTIMO:
                    return "Último";
                default:
                    return "";
            }
        }
    }


}

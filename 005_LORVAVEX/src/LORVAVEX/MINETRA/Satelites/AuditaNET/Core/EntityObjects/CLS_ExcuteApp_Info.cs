namespace ServerZeroCore.EntityObjects
{
    /// <summary>
    /// Path, arguments and timeout for starting an external application.
    /// </summary>
    public class CLS_ExcuteApp_Info
    {
        #region Properties
        public string ApplicationPath { get; set; }
        public string Params { get; set; }
        /// <summary>
        /// Minutes the application may run before it is killed; 0 or less waits without a limit.
        /// </summary>
        public int TimeOut { get; set; }

        #endregion
    }
}

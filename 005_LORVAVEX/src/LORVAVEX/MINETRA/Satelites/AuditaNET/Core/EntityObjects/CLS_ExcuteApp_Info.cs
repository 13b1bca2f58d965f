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
        /// The shown code does not fix the unit of this value.
        /// </summary>
        public int TimeOut { get; set; }

        #endregion
    }
}

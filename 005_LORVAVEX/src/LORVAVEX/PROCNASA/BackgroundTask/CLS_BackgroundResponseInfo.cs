using System.Data;

namespace LORVAVEX.PROCNASA.BackgroundTask
{
    /// <summary>One step reported by a background job: its name and the messages that go with it.</summary>
    public class CLS_BackgroundResponseInfo
    {
        public string StepCustom { get; set; }
        public string MssgGral { get; set; }
        public string MssgDet { get; set; }
        public string MssgError { get; set; }
        /// <summary>Table that the step hands to the screen (rows to show).</summary>
        public DataTable TableValue { get; set; }
        public bool BoolValue { get; set; }
        public string StrValue { get; set; }
        public object Obj { get; set; }
    }
}

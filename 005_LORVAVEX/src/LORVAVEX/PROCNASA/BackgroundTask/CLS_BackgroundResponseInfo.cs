namespace LORVAVEX.PROCNASA.BackgroundTask
{
    /// <summary>One step reported by a background job: its name and the messages that go with it.</summary>
    public class CLS_BackgroundResponseInfo
    {
        public string StepCustom { get; set; }
        public string MssgGral { get; set; }
        public string MssgDet { get; set; }
        public string MssgError { get; set; }
        public string StrValue { get; set; }
        public object Obj { get; set; }
    }
}

using System;

namespace LORVAVEX.PROCNASA.BackgroundTask
{
    /// <summary>Arguments of CLS_BackgroundCallBack.GralCallBack: the step a background job reports.</summary>
    public class CLS_BackgroundResponse : EventArgs
    {
        public CLS_BackgroundResponse(CLS_BackgroundResponseInfo response)
        {
            Response = response;
        }

        public CLS_BackgroundResponseInfo Response { get; }
    }
}

using System;
using System.Threading;

namespace LORVAVEX.PROCNASA.BackgroundTask
{
    /// <summary>
    /// Runs a job on its own thread and sends its progress back to the code that created this object: FireEvent
    /// raises GralCallBack on the thread of the SynchronizationContext captured at construction (a screen's UI
    /// thread), and waits until the handlers are done, so the steps arrive in order. Without a context (a service)
    /// the handlers run on the calling thread.
    /// </summary>
    public class CLS_BackgroundCallBack
    {
        private readonly SynchronizationContext Context;

        public event EventHandler<CLS_BackgroundResponse> GralCallBack;

        public CLS_BackgroundCallBack()
        {
            Context = SynchronizationContext.Current;
        }

        public void RunMethod(Thread thread)
        {
            thread.IsBackground = true;
            thread.Start();
        }

        public void FireEvent(CLS_BackgroundResponseInfo info)
        {
            CLS_BackgroundResponse response = new CLS_BackgroundResponse(info);
            if (Context == null || Context == SynchronizationContext.Current)
                GralCallBack?.Invoke(this, response);
            else
                Context.Send(_ => GralCallBack?.Invoke(this, response), null);
        }
    }
}

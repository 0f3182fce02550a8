/*
 * Callback listeners that, when an asynchronous call reports back, swap mutex registrations for a
 * URL by logging out one function code and registering a sub-function code under the stored task
 * id. Set taskid and url before the call completes.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Smart.Web.UI.WebControls;

using System;
using System.Web;

using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.SM.Login.Interface;


namespace Lanmeria.EAP.RWS.UIP.SM.TerminalProcess
{
    public class MyTimeFIListener : AyncListener
    {
        public string taskid = string.Empty;
        public string url = string.Empty;
       
        /// <summary>
        /// When true, a successful notification leaves the registrations unchanged, but a failed
        /// one still swaps them.
        /// </summary>
        public bool IsOpenGlwindow = false;

        public void notify(bool sucess, Object returnObj, String methodName)
        {
            //打开子页面后不解锁
            if (sucess && IsOpenGlwindow)
                return;

            // Logout precedes registration, so the URL moves from the parent code to its
            // task-bound sub-code.
            IMutex mutexobj = ServiceFactory.getService() as IMutex;
            mutexobj.LogoutFunction(url, "SYS3151");

            mutexobj.RegisterFunctionByTask(url, "SYS315101", taskid);
        }

    }

    public class MyTimeListener : AyncListener
    {
        public string taskid = string.Empty;
        public string url = string.Empty;

     
        /// <summary>
        /// Unlike MyTimeFIListener, this ignores the success flag and swaps on every notification.
        /// </summary>
        public void notify(bool sucess, Object returnObj, String methodName)
        {
            IMutex mutexobj = ServiceFactory.getService() as IMutex;
            mutexobj.LogoutFunction(url, "SYS3101");

            mutexobj.RegisterFunctionByTask(url, "SYS310101", taskid);
        }
      
    }
}

using System;
using DorraLio.Common;
using Xamarin.Forms;

namespace DorraLio.CustomControl
{
    /// <summary>
    /// A WebView whose page can call back into the app: the page's script calls invokeCSharpAction(data),
    /// the platform hands that to InvokeAction, which runs the action registered with RegisterAction.
    /// </summary>
    public class HybridWebView : WebView
    {
        Action<string> action;

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        public void Cleanup()
        {
            action = null;
        }

        public void InvokeAction(string data)
        {
            try
            {
                if (action == null || data == null)
                {
                    return;
                }
                action.Invoke(data);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}

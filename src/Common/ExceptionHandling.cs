using System;

namespace DorraLio.Common
{
    /// <summary>
    /// Logs the exceptions the app catches.
    /// </summary>
    public static class ExceptionHandling
    {
        /// <summary>
        /// Writes the exception text to the error output of the host.
        /// </summary>
        /// <param name="exceptionData">The exception text (ex.ToString()).</param>
        public static void writeExceptionData(string exceptionData)
        {
            Console.Error.WriteLine("[DorraLio] " + DateTime.Now.ToString("HH:mm:ss") + " " + exceptionData);
        }
    }
}

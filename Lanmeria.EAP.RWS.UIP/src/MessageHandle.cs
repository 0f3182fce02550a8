using System.Runtime.InteropServices;

    /// <summary>
    /// 给UI回传信息和错误
    /// </summary>
    public class MessageHandle
    {
        #region Common interop functions (available from win9X and NT)

        /// <summary>
        /// 获取最后一次获得的Win32错误
        /// </summary>
        /// <returns></returns>
        [DllImport("kernel32", EntryPoint = "GetLastError")]
        public static extern int GetLastError();

        #endregion

    }

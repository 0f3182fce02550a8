/*
 * Holds a code, a display text and a URL as three plain read-write strings, each starting as an
 * empty string.
 */
using Ufida.T.EAP.Data;

namespace Lanmeria.EAP.RWS.UIP.Portal.Modules
{
    /// <summary>
    /// 功能说明：视图
    /// </summary>
    public class WorkPlanFormView
    {
        #region 方法块

        /// <summary>
        /// The backing fields start as empty strings, so the properties never read as null until
        /// null is assigned.
        /// </summary>
        private string _code = string.Empty;
        public string Code
        {
            get
            {
                return this._code;
            }
            set
            {
                this._code = value;
            }
        }
        private string _text = string.Empty;
        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
            }
        }
        private string _url = string.Empty;
        public string Url
        {
            get
            {
                return this._url;
            }
            set
            {
                this._url = value;
            }
        }
        #endregion
    }
}

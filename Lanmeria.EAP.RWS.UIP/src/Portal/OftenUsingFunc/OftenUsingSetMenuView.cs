/*
 * A plain data holder for an entry in the right-hand view of the frequently used function settings
 * query. It holds a display text, a code and its parent's code, each stored in a private field
 * behind a read/write property.
 */
using System.Web;

namespace Lanmeria.EAP.RWS.UIP.Portal.OftenUsingFunc
{
    /// <summary>
    /// 常用功能设置 查询右侧视图
    /// </summary>
    public class OftenUsingSetMenuView
    {
        private string _text;
        /// <summary>
        /// 名称
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        private string _code;
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }
        private string _parentCode;
        /// <summary>
        /// 父级编码
        /// </summary>
        public string ParentCode
        {
            get { return _parentCode; }
            set { _parentCode = value; }
        }
    }
}

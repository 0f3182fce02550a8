// Stand-in for Ufida.T.EAP.UIP.Base.BasePage, the platform's base of the RWS pages.
namespace Ufida.T.EAP.UIP.Base
{
    public class BasePage : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        public dynamic BorderStyle { get; set; }
        public dynamic HttpGetter { get; set; }

        public void RemoveCache(string cacheNameKey, string p1, bool p2)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveCache(string _cacheDataKey, bool p1)
        {
            throw new System.NotImplementedException();
        }

        public void SetCache(string _cacheDataKey, string _cacheDataKey2, object p2, bool p3)
        {
            throw new System.NotImplementedException();
        }

        public global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ProcessPostData(System.Action<dynamic> p0)
        {
            return base.ProcessPostData(p0);
        }

        public void RegCtlCss(object p0)
        {
            throw new System.NotImplementedException();
        }

        public object GetCache(string _cacheDataKey, string _cacheDataKey2, bool p2)
        {
            throw new System.NotImplementedException();
        }

        public dynamic VoucherType { get; set; }
        public dynamic ArticleType { get; set; }

        public dynamic HtmlTextWriterStyle { get; set; }

        public dynamic Aop { get; set; }
        public dynamic CacheInstance { get; set; }
        public dynamic VoucherStyle { get; set; }
        public dynamic FieldType { get; set; }
        public dynamic GenericVoucherStyles { get; set; }

        public void ConvertToResult(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new System.NotImplementedException();
        }

        public global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ProcessPostData(System.Action<global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext> p0)
        {
            return base.ProcessPostData(c => p0((global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext)c));
        }

        public dynamic VerticalAlign { get; set; }
        public dynamic jm { get; set; }
        public dynamic jn { get; set; }
        public dynamic ArchieveLevel { get; set; }

        public System.Text.StringBuilder SetArchCheck(System.Data.DataTable hxd)
        {
            throw new System.NotImplementedException();
        }

        public dynamic ScrollBars { get; set; }
    }
}

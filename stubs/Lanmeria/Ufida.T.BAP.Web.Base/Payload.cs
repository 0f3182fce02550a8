// Stand-in for Ufida.T.BAP.Web.Base.Payload, which no part holds: what a page answers besides its HTML (here kept with
// the page host, PageAspx.ReturnPayload). Code "302" asks the host to send the browser to Data.
namespace Ufida.T.BAP.Web.Base
{
    public class Payload
    {
        public string Code { get; set; }

        public object Data { get; set; }
    }
}

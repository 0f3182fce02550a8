// Stand-in for Ufida.T.EAP.NetJoin.Utility.THttp, the platform's HTTP client, which no part holds: written from its callers
// (the account download sees it only here; the partner address page imports this namespace and Ufida.T.Uop.Net.Http).
using System;

namespace Ufida.T.EAP.NetJoin.Utility
{
    public class THttp
    {
        public string Get(string p0, int p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>GETs the URL with the given headers; the answer's body (an error's body where the server answers one).</summary>
        public string Get(string url, System.Collections.Generic.Dictionary<string, string> header, int timeout)
        {
            var request = System.Net.WebRequest.CreateHttp(url);
            request.Timeout = timeout;
            foreach (var pair in header)
            {
                request.Headers[pair.Key] = pair.Value;
            }
            System.Net.WebResponse response;
            try
            {
                response = request.GetResponse();
            }
            catch (System.Net.WebException e) when (e.Response != null)
            {
                response = e.Response;
            }
            using (response)
            using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}

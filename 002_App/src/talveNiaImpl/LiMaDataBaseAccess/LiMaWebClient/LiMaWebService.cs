using System;
using System.Net;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace talveNiaImpl.LiMaDataBaseAccess.LiMaWebClient
{
    /// <summary>
    /// The SOAP client of the licence web service: its one operation, Call1, carries the signed
    /// and encrypted exchange as bytes. The status and headers of the last response are kept
    /// for the session-cookie retry, and a cookie that is set goes with every later request.
    /// </summary>
    [WebServiceBinding(Name = "LiMaWebServiceSoap", Namespace = "http://tempuri.org/")]
    internal class LiMaWebService : SoapHttpClientProtocol
    {
        private string cookie;

        internal HttpStatusCode StatusCode;

        internal WebHeaderCollection ResponseHeaders;

        internal LiMaWebService(string url)
        {
            Url = url;
        }

        [SoapDocumentMethod("http://tempuri.org/Call1")]
        public byte[] Call1(byte[] data)
        {
            object[] results = Invoke("Call1", new object[] { data });
            return (byte[])results[0];
        }

        internal void SetCookie(string value)
        {
            cookie = value;
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest request = base.GetWebRequest(uri);
            if (cookie != null)
                request.Headers[HttpRequestHeader.Cookie] = cookie;
            return request;
        }

        protected override WebResponse GetWebResponse(WebRequest request)
        {
            WebResponse response = base.GetWebResponse(request);
            HttpWebResponse http = response as HttpWebResponse;
            if (http != null)
            {
                StatusCode = http.StatusCode;
                ResponseHeaders = http.Headers;
            }
            return response;
        }
    }
}

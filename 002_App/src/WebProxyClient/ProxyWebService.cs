/*
 * Sends byte payloads through a wrapped service client whose proxy and credentials come from the
 * settings behind the reminder handle. Open must be called first, because it creates the client
 * and then applies the proxy, the proxy credentials and the network credentials in that order.
 * Each other interface method re-runs one of those steps against the existing client. Call returns
 * the body of a 200 response. On a 302 response it takes a token from a response header, sets it
 * as a cookie, retries once, and stores the token if the retry succeeds.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using talveNiaImpl.LiMaDataBaseAccess.LiMaWebClient;
namespace WebProxyClient
{
    internal class ProxyWebService : IWebCallService
    {
        /// <summary>
        /// The web client stays null until Open runs, so the Update and Call methods depend on Open
        /// having been called first.
        /// </summary>
        internal ProxyWebService(IReminderHandle e, ErrorLog l)
        {
            this.webClient = null;
            this.ResponseToken = "";
            this.reminderHandle = e;
            this.errorLog = l;
        }

        void IWebCallService.Open(string e)
        {
            this.CreateWebClient(e);
        }

        void IWebCallService.UpdateProxyCredentials()
        {
            this.ApplyProxyCredentials();
        }

        void IWebCallService.UpdateProxy()
        {
            this.BuildProxyAddress();
        }

        void IWebCallService.UpdateCredentials()
        {
            this.ApplyNetworkCredential();
        }

        byte[] IWebCallService.Call(byte[] e)
        {
            return this.SendRequest(e);
        }

        internal void CreateWebClient(string e)
        {
            this.errorLog.WriteEntry(112001, "");
            this.webClient = new WrapServiceClient(e);
            // The proxy must be set before ApplyProxyCredentials runs, since that method only acts
            // when a proxy is present.
            this.BuildProxyAddress();
            this.ApplyProxyCredentials();
            this.ApplyNetworkCredential();
            this.errorLog.WriteEntry(112002, "");
        }

        internal void BuildProxyAddress()
        {
            WebProxy webProxy = null;
            // There are three outcomes: an explicit host proxy, no proxy at all, or, for any other
            // mode value, the system proxy.
            bool flag = ((ProxySettings)this.reminderHandle.Settings).ProxyMode.Equals(ResourceStrings.GetString(1682));
            if (flag)
            {
                UriBuilder uriBuilder = new UriBuilder();

                uriBuilder.Host = ((ProxySettings)this.reminderHandle.Settings).ProxyHost;
                try
                {
                    // If ProxyPort does not parse, the exception is swallowed and the builder
                    // keeps its default port, so the proxy is still created.
                    uriBuilder.Port = int.Parse(((ProxySettings)this.reminderHandle.Settings).ProxyPort);
                }
                catch
                {
                }
                webProxy = new WebProxy(uriBuilder.Uri);
                // Local addresses are reached directly rather than through this proxy.
                webProxy.BypassProxyOnLocal = true;
                this.webClient.Proxy = webProxy;
                return;
            }
            bool flag2 = ((ProxySettings)this.reminderHandle.Settings).ProxyMode.Equals(ResourceStrings.GetString(24176));
            if (flag2)
            {
                // A null proxy also makes ApplyProxyCredentials skip its work.
                this.webClient.Proxy = null;
                return;
            }
            this.webClient.Proxy = WebRequest.GetSystemWebProxy();
        }

        internal void ApplyProxyCredentials()
        {
            // When no proxy is set, nothing is applied and any earlier proxy credentials go away
            // with the old proxy object.
            bool flag = ((IWebProxy)this.webClient.Proxy) != null;
            if (flag)
            {
                bool flag2 = ((ProxySettings)this.reminderHandle.Settings).ProxyAuthentication.Equals(ResourceStrings.GetString(1682));
                if (flag2)
                {
                    ((IWebProxy)this.webClient.Proxy).Credentials = new NetworkCredential(((ProxySettings)this.reminderHandle.Settings).ProxyUser, ((ProxySettings)this.reminderHandle.Settings).ProxyPassword);
                }
                else
                {
                    ((IWebProxy)this.webClient.Proxy).Credentials = CredentialCache.DefaultCredentials;
                }
            }
        }

        internal void ApplyNetworkCredential()
        {
            string username = "";
            string text = "";
            // An empty user name or password falls back to a resource string, so the credential is
            // always built with non-empty parts.
            bool flag = ((string)((ProxySettings)this.reminderHandle.Settings).UserName).Length > 0;
            if (flag)
            {
                username = (string)((ProxySettings)this.reminderHandle.Settings).UserName;
            }
            else
            {
                username = ResourceStrings.GetString(30164);
            }
            bool flag2 = ((string)((ProxySettings)this.reminderHandle.Settings).Password).Length > 0;
            if (flag2)
            {
                text = (string)((ProxySettings)this.reminderHandle.Settings).Password;
            }
            else
            {
                text = ResourceStrings.GetString(30184);
            }
            this.webClient.Credentials = new NetworkCredential(username, text);
        }

        internal byte[] SendRequest(byte[] e)
        {
            byte[] array = null;
            string text = "";
            HttpStatusCode httpStatusCode = HttpStatusCode.NotFound;
            NameValueCollection nameValueCollection = null;
            try
            {
                array = this.webClient.Call1(e);
                httpStatusCode = this.webClient.LastStatusCode;
                // A 302 keeps its headers for the token retry. Any other non-200 status leaves the
                // headers null and ends in the protocol error below.
                bool flag = httpStatusCode == HttpStatusCode.Found;
                if (flag)
                {
                    nameValueCollection = this.webClient.LastResponseHeaders;
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse httpWebResponse = ex.Response as HttpWebResponse;
                bool flag2 = httpWebResponse != null;
                if (flag2)
                {
                    httpStatusCode = httpWebResponse.StatusCode;
                    bool flag3 = httpStatusCode == HttpStatusCode.Found;
                    if (!flag3)
                    {
                        // Non-302 error responses are rethrown unchanged.
                        throw;
                    }
                    nameValueCollection = httpWebResponse.Headers;
                }
            }
            bool flag4 = httpStatusCode == HttpStatusCode.OK;
            if (flag4)
            {
                return array;
            }
            bool flag5 = nameValueCollection == null;
            if (flag5)
            {
                throw new WebException(ResourceStrings.GetString(30214), WebExceptionStatus.ProtocolError);
            }
            string[] allKeys = nameValueCollection.AllKeys;
            string headerName = "";
            int i = 0;
            // The search matches header names case-insensitively and stops at the first match. If
            // nothing matches, headerName stays empty and the lookup below usually yields null.
            while (i < allKeys.Length && headerName == "")
            {
                bool flag6 = allKeys[i].ToUpper() == ResourceStrings.GetString(30292);
                if (flag6)
                {
                    headerName = allKeys[i];
                }
                else
                {
                    headerName = "";
                }
                i++;
            }
            text = nameValueCollection[headerName];
            bool flag7 = text == null || text.Length == 0;
            if (flag7)
            {
                throw new WebException(ResourceStrings.GetString(30420), WebExceptionStatus.ProtocolError);
            }
            // Only the segment before the first separator is used. For example, a value of A, then
            // the separator, then B gives the cookie and token A.
            string[] array2 = text.Split(new string[]
            {
                ResourceStrings.GetString(30512)
            }, StringSplitOptions.None);
            this.webClient.SetCookie(array2[0]);
            // The retry happens exactly once. Its body is returned whatever its status.
            array = this.webClient.Call1(e);
            bool flag8 = this.webClient.LastStatusCode == HttpStatusCode.OK;
            if (flag8)
            {
                // The token is kept and persisted only when the retry returns 200.
                this.ResponseToken = array2[0];
                ((ProxySettings)this.reminderHandle.Settings).StoreToken(this.ResponseToken);
            }
            return array;
        }

        private WrapServiceClient webClient;

        /// <summary>
        /// Empty until a 302 retry succeeds. After that it holds the last token stored.
        /// </summary>
        internal string ResponseToken;

        private IReminderHandle reminderHandle;

        private ErrorLog errorLog;
    }
}

/*
 * Wraps a generated SOAP web service client behind the ITransformer interface, so that each
 * Transform call sends a byte array to the service and returns the reply. SetKey must come first.
 * It builds the client and then applies proxy settings, proxy credentials and client credentials,
 * in that order, all read from the ServiceSettings behind the AsyncInvoker passed in. Flush, Reset
 * and Close each rerun one of those steps alone. When a call answers with a 302, the code takes a
 * token from a response header, sets it as the request cookie, repeats the call once and, on
 * success, keeps the token and stores it back into the settings.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Web.Services.Protocols;
using App.Configuration2;
using Localization2;
using Logging;
using SettingsSync;
using Transforming;
using talveNiaImpl.LiMaDataBaseAccess.LiMaWebClient;

namespace WebClientSupport
{
	internal class ProxiedWebSession : ITransformer
	{
		/// <summary>
		/// webClient stays null until SetKey or CreateWebClient runs, and the other members cast it
		/// without checking, so the call order matters.
		/// </summary>
		internal ProxiedWebSession(AsyncInvoker e, ILogger l)
		{
			this.webClient = null;
			this.sessionCookie = "";
			this.configuration = null;
			this.logger = null;
			this.configuration = e;
			this.logger = l;
		}

		void ITransformer.SetKey(string e)
		{
			this.CreateWebClient(e);
		}

		void ITransformer.Flush()
		{
			this.ApplyProxyCredentials();
		}

		void ITransformer.Reset()
		{
			this.ApplyProxySettings();
		}

		void ITransformer.Close()
		{
			this.ApplyClientCredentials();
		}

		byte[] ITransformer.Transform(byte[] e)
		{
			return this.ExecuteWebRequest(e);
		}

		internal void CreateWebClient(string e)
		{
			LogError(this.logger, 112001, "");
			this.webClient = new LiMaWebService(e);
			// Order matters here: ApplyProxyCredentials reads the proxy that ApplyProxySettings
			// has just set, and it does nothing when that proxy was cleared.
			this.ApplyProxySettings();
			this.ApplyProxyCredentials();
			this.ApplyClientCredentials();
			((ILogger)this.logger).LogMessage(112002, "");
		}

		internal void ApplyProxySettings()
		{
			WebProxy proxy = null;
			// Key chooses one of three modes: the first resource text selects an explicit proxy,
			// the second selects no proxy, and anything else uses the system proxy.
			bool flag = StringEquals(((ServiceSettings)((AsyncInvoker)this.configuration).IsEnabled).Key, GetMessageText(1682));
			if (flag)
			{
				UriBuilder uriBuilder = new UriBuilder();
				SetUriHost(uriBuilder, ((ServiceSettings)((AsyncInvoker)this.configuration).IsEnabled).Token);
				// A missing or non-numeric Secret makes int.Parse throw, and the empty catch then
				// leaves the builder's default port in the proxy URI.
				try
				{
					uriBuilder.Port = ParsePort(((ServiceSettings)((AsyncInvoker)this.configuration).IsEnabled).Secret);
				}
				catch
				{
				}
				proxy = new WebProxy((Uri)GetUri(uriBuilder));
				SetProxy(this.webClient, proxy);
			}
			else
			{
				bool flag2 = StringEquals(((ServiceSettings)((AsyncInvoker)this.configuration).IsEnabled).Key, GetMessageText(24692));
				if (flag2)
				{
					((HttpWebClientProtocol)this.webClient).Proxy = null;
				}
				else
				{
					SetProxy(this.webClient, GetSystemProxy());
				}
			}
		}

		internal void ApplyProxyCredentials()
		{
			bool flag = GetProxy(this.webClient) != null;
			if (flag)
			{
				// ExpectedTag is checked against the same resource text that selects an explicit
				// proxy. On a match, the user name and password come from FirstPart and
				// SecondPart. Otherwise the process's default credentials are used.
				bool flag2 = StringEquals(((ServiceSettings)((AsyncInvoker)this.configuration).IsEnabled).ExpectedTag, ResourceLookup.GetString(1682));
				if (flag2)
				{
					SetCredentials(GetProxy(this.webClient), new NetworkCredential((string)((ServiceSettings)((AsyncInvoker)this.configuration).IsEnabled).FirstPart, (string)((ServiceSettings)((AsyncInvoker)this.configuration).IsEnabled).SecondPart));
				}
				else
				{
					SetCredentials(GetProxy(this.webClient), GetDefaultCredentials());
				}
			}
		}

		internal void ApplyClientCredentials()
		{
			string userName = "";
			string password = "";
			// An empty LabelText or Prefix falls back to a resource text, so the client always
			// gets a non-null user name and password.
			bool flag = ((string)((ServiceSettings)((AsyncInvoker)this.configuration).IsEnabled).LabelText).Length > 0;
			if (flag)
			{
				userName = (string)((ServiceSettings)((AsyncInvoker)this.configuration).IsEnabled).LabelText;
			}
			else
			{
				userName = (string)GetMessageText(30786);
			}
			bool flag2 = ((string)((ServiceSettings)((AsyncInvoker)this.configuration).IsEnabled).Prefix).Length > 0;
			if (flag2)
			{
				password = (string)((ServiceSettings)((AsyncInvoker)this.configuration).IsEnabled).Prefix;
			}
			else
			{
				password = (string)GetMessageText(30806);
			}
			SetClientCredentials(this.webClient, new NetworkCredential(userName, password));
		}

		internal byte[] ExecuteWebRequest(byte[] e)
		{
			byte[] array = null;
			string cookieHeader = "";
			// Starts at NotFound so that a failure with no HTTP response, which the catch
			// swallows, ends with headers still null and the protocol error thrown below.
			HttpStatusCode statusCode = HttpStatusCode.NotFound;
			WebHeaderCollection headers = null;
			try
			{
				array = ((LiMaWebService)this.webClient).Call1(e);
				statusCode = ((LiMaWebService)this.webClient).StatusCode;
				bool flag = statusCode == HttpStatusCode.Found;
				if (flag)
				{
					headers = ((LiMaWebService)this.webClient).ResponseHeaders;
				}
			}
			catch (WebException ex)
			{
				// A WebException that carries an HTTP response is rethrown unless its status is
				// 302, whose headers are kept instead.
				HttpWebResponse response = GetWebResponse(ex) as HttpWebResponse;
				bool flag2 = response != null;
				if (flag2)
				{
					statusCode = GetStatusCode(response);
					bool flag3 = statusCode == HttpStatusCode.Found;
					if (!flag3)
					{
						throw;
					}
					headers = (WebHeaderCollection)GetHeaders(response);
				}
			}
			// A 200 returns at once. Any other status with no captured headers, such as a 201 or a
			// swallowed failure, throws.
			bool flag4 = statusCode == HttpStatusCode.OK;
			if (flag4)
			{
				return array;
			}
			bool flag5 = headers == null;
			if (flag5)
			{
				throw new WebException(ResourceLookup.GetString(30836), WebExceptionStatus.ProtocolError);
			}
			string[] allKeys = (string[])GetAllKeys(headers);
			string headerName = "";
			// Stops at the first key whose upper-cased form equals the resource text, so the match
			// ignores case. If no key matches, headerName stays empty.
			for (int i = 0; i < allKeys.Length && headerName == ""; i++)
			{
				bool flag6 = (string)ToUpperString(allKeys[i]) == (string)GetMessageText(30914);
				headerName = flag6 ? allKeys[i] : "";
			}
			cookieHeader = headers[headerName];
			bool flag7 = cookieHeader == null || GetStringLength(cookieHeader) == 0;
			if (flag7)
			{
				throw new WebException((string)GetMessageText(31042), WebExceptionStatus.ProtocolError);
			}
			// parts[0] is the text before the first occurrence of the separator, or the whole
			// value if the separator is absent.
			string[] parts = (string[])SplitString(cookieHeader, new string[]
			{
				(string)GetMessageText(31134)
			}, StringSplitOptions.None);
			bool flag8 = parts.Length == 0;
			if (flag8)
			{
				throw new WebException(ResourceLookup.GetString(31140), WebExceptionStatus.ProtocolError);
			}
			SetRequestCookie(this.webClient, parts[0]);
			// The request is repeated once with the token as its cookie. The reply is returned
			// whatever its status, but the token is kept and written to the settings only on a
			// 200.
			array = ((LiMaWebService)this.webClient).Call1(e);
			bool flag9 = ((LiMaWebService)this.webClient).StatusCode == HttpStatusCode.OK;
			if (flag9)
			{
				this.sessionCookie = parts[0];
				StoreSessionToken(((AsyncInvoker)this.configuration).IsEnabled, this.sessionCookie);
			}
			return array;
		}

		/// <summary>
		/// Each helper below casts its object arguments to the expected type and forwards to a
		/// single call, so a wrong argument type fails with InvalidCastException.
		/// </summary>
		internal static void LogError(object e, int l, object o)
		{
			((ILogger)e).LogMessage(l, (string)o);
		}

		internal static object GetMessageText(int e)
		{
			return ResourceLookup.GetString(e);
		}

		internal static bool StringEquals(object e, object l)
		{
			// Ordinal, case-sensitive comparison; a null first argument throws.
			return ((string)e).Equals((string)l);
		}

		internal static void SetUriHost(object e, object l)
		{
			((UriBuilder)e).Host = (string)l;
		}

		internal static int ParsePort(object e)
		{
			return int.Parse((string)e);
		}

		internal static object GetUri(object e)
		{
			return ((UriBuilder)e).Uri;
		}

		internal static void SetProxy(object e, object l)
		{
			((HttpWebClientProtocol)e).Proxy = (IWebProxy)l;
		}

		internal static object GetSystemProxy()
		{
			return WebRequest.GetSystemWebProxy();
		}

		internal static object GetProxy(object e)
		{
			return ((HttpWebClientProtocol)e).Proxy;
		}

		internal static void SetCredentials(object e, object l)
		{
			((IWebProxy)e).Credentials = (ICredentials)l;
		}

		internal static object GetDefaultCredentials()
		{
			return CredentialCache.DefaultCredentials;
		}

		internal static void SetClientCredentials(object e, object l)
		{
			((WebClientProtocol)e).Credentials = (ICredentials)l;
		}

		internal static object GetWebResponse(object e)
		{
			return ((WebException)e).Response;
		}

		internal static HttpStatusCode GetStatusCode(object e)
		{
			return ((HttpWebResponse)e).StatusCode;
		}

		internal static object GetHeaders(object e)
		{
			return ((WebResponse)e).Headers;
		}

		internal static object GetAllKeys(object e)
		{
			return ((NameValueCollection)e).AllKeys;
		}

		internal static object ToUpperString(object e)
		{
			// Uses the current culture's casing rules.
			return ((string)e).ToUpper();
		}

		internal static int GetStringLength(object e)
		{
			return ((string)e).Length;
		}

		internal static object SplitString(object e, object l, StringSplitOptions o)
		{
			return ((string)e).Split((string[])l, o);
		}

		internal static void SetRequestCookie(object e, object l)
		{
			((LiMaWebService)e).SetCookie((string)l);
		}

		internal static void StoreSessionToken(object e, object l)
		{
			((ServiceSettings)e).SetCurrentValue((string)l);
		}

		private object webClient;

		/// <summary>
		/// Holds the token from the last retried call that returned 200, and stays empty until
		/// then.
		/// </summary>
		internal object sessionCookie;

		private object configuration;

		private object logger;
	}
}

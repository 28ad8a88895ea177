using System;

namespace talveNia
{
	/// <summary>
	/// This delegate is public while the contracts around it are internal, so code outside this
	/// assembly can supply a callback. It receives a single int reason.
	/// </summary>
	public delegate void CallBackMethod(int _Reason);
}
namespace talveNia
{
	/// <summary>
	/// The library's public entry: miroTor hands it each request as XML bytes and gets the reply
	/// bytes back, and registers the callback through which the library reports changes.
	/// </summary>
	public static class talveNiaAccess
	{
		private static readonly object creating = new object();

		/// <summary>
		/// Answers a request with its reply, through the one dispatcher of the process, which the
		/// first call creates.
		/// </summary>
		public static byte[] Call(byte[] request, int timeout)
		{
			return GetInvoker().Call(request);
		}

		public static void RegisterCallBackMethod(CallBackMethod method)
		{
			GetInvoker().RegisterCallback(method);
		}

		private static App.Configuration2.AsyncInvoker GetInvoker()
		{
			lock (creating)
			{
				if (App.Configuration2.AsyncInvoker.IsInstanceNull())
				{
					new App.Configuration2.AsyncInvoker(new SecurityAccess.UsersAccessGranter());
				}
				return App.Configuration2.AsyncInvoker.GetInstance6();
			}
		}
	}
}
namespace talveNia.Licensing
{
	public enum ConnectionState { Local, Remote }
}
namespace talveNia.Network
{
	public enum ServerMode { None, Server }
}

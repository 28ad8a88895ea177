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
		static CallBackMethod callback;

		/// <summary>
		/// Answers a request with its reply. The command dispatcher (App.Configuration2.AsyncInvoker)
		/// is not built yet, so no handler answers and the reply is empty.
		/// </summary>
		public static byte[] Call(byte[] request, int timeout)
		{
			return new byte[0];
		}

		public static void RegisterCallBackMethod(CallBackMethod method)
		{
			callback = method;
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

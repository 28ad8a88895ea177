/*
 * Declares contracts only, with no implementations: internal interfaces for byte transformation,
 * licence fields, authentication, logging, clocks, tokenizing, catalogs, counting, encryption,
 * workflows, storage, XML loading and transforming, and metrics, plus one TLS version enum. The
 * types refer to each other across namespaces: an authenticator yields a session token that
 * creates message nodes, a repository hands out storage items, a catalog returns lists of licence
 * info, and metrics report a TLS version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Transforming
{
	internal interface ITransformer
	{
		byte[] Transform(byte[] data);

		void SetKey(string key);

		void Reset();

		void Flush();

		void Close();
	}
}
namespace App.Output
{
	internal interface ILicenceInfo
	{
		string GetProductName();

		string GetEdition();

		string GetVendor();

		string GetSerialNumber();

		/// <summary>
		/// Licences is the only property in this interface, and every licence field here is read as
		/// a string.
		/// </summary>
		string Licences
		{
			get;
		}

		string GetIssueDate();

		string GetExpiryDate();

		string GetCustomer();

		string GetSeatCount();

		string GetFeatures();

		string GetChecksum();

		string GetMachineId();

		string GetProductKey();

		string GetSupportLevel();

		string GetLicenceType();

		string GetUpgradeCode();

		string GetPartnerId();

		void SetActivationKey(string key);

		void SetLicenceKey(string key);
	}
}
namespace Authentication
{
	internal interface IAuthenticator
	{
		App.Common.ISessionToken Authenticate(string credentials);
	}
}
namespace App.Common
{
	internal interface ISessionToken
	{
		App.Records.MessageNode CreateSession(string name);

		bool IsValid();

		DateTime GetExpiry();
	}
}
namespace Logging
{
	internal interface ILogger
	{
		void LogMessage(int level, string message);

		void LogError(int level, string message);
	}
}
namespace TlsProtocols
{
	/// <summary>
	/// Members are numbered from zero, so ALLTLS is 0 and Tls12 is 4; the upper-case aliases reuse
	/// 2, 3 and 4, so Enum.Parse accepts either spelling, while ToString on a shared value may
	/// return either name.
	/// </summary>
	internal enum TlsVersion
	{
		ALLTLS,
		SSL3,
		Tls,
		Tls11,
		Tls12,
		// The names miroTor sends (Security.SslProtocol) for the same values.
		TLS = Tls,
		TLS11 = Tls11,
		TLS12 = Tls12
	}
}
namespace App.Config
{
	internal interface IClock
	{
		/// <summary>
		/// Because next is an out parameter, it is assigned on every normal return, even when the
		/// method returns false.
		/// </summary>
		bool TryAdvance(DateTime start, out DateTime next);

		void Adjust(TimeSpan offset);

		TimeSpan GetOffset();

		int GetHour();

		int GetMinute();

		int GetSecond();

		int GetMillisecond();

		TimeSpan GetElapsed();

		TimeSpan GetRemaining();

		TimeSpan GetDelay();

		TimeSpan GetTimeout();

		TimeSpan GetInterval();

		TimeSpan GetDuration();

		TimeSpan GetPeriod();

		double GetRatio();
	}
}
namespace Tokenizing
{
	internal interface ITokenizer
	{
		bool TryMatch(List<string> tokens, int index);

		string GetToken();
	}
}
namespace Catalog
{
	internal interface ICatalog
	{
		string GetItemName(int index);

		List<Licensing5.LicenseInfo> GetItems(bool first, bool second);

		List<Licensing5.LicenseInfo> GetFilteredItems(bool first, bool second);

		List<Licensing5.LicenseInfo> GetSortedItems(bool first, bool second);
	}
}
namespace Counting
{
	internal interface ICounter
	{
		int GetCount();
	}
}
namespace Cryptography
{
	internal interface ICipher
	{
		/// <summary>
		/// Because output is passed by ref, an implementation may replace the caller's array, so
		/// callers should read the variable again after the call rather than keep an earlier
		/// reference.
		/// </summary>
		CipherResults.CipherResult Encrypt(byte[] input, ref byte[] output);

		byte[] GenerateKey(int size);

		CipherResults.CipherResult GetResult();
	}
}
namespace Workflow
{
	internal interface IWorkflow
	{
		bool IsRunning();

		bool IsComplete();

		void Execute(Commands.CommandKind command);
	}
}
namespace Repository
{
	internal interface IRepository
	{
		List<Content.IStorage> GetAll();

		Content.IStorage Find(string name);

		void SetReadOnly(bool readOnly);
	}
}
namespace Content
{
	internal interface IStorage
	{
		string GetPath();

		string GetName();

		string GetExtension();

		Stream OpenStream();

		void Write(MemoryStream stream);
	}
}
namespace DocumentLoading
{
	internal interface IDocumentLoader
	{
		XmlDocument LoadDocument(string path);
	}
}
namespace Metrics
{
	internal interface IMetrics
	{
		int GetCounter();

		int GetMaximum();

		double GetAverage();

		TlsProtocols.TlsVersion GetProtocol();
	}
}
namespace XmlTransforms
{
	internal interface IXmlTransform
	{
		XmlDocument Transform(XmlDocument document, string stylesheet);
	}
}

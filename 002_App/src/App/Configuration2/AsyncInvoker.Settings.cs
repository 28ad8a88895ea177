/*
 * Copies proxy and server endpoint settings from the attributes of an XML element into a service
 * settings object and its IP endpoint config, then starts peer synchronization only when the
 * endpoint changed. LoadProxySettings snapshots host, address, port and IP version first, so it
 * can compare them after every attribute has been applied. The remaining members are static
 * one-line wrappers that cast untyped arguments and forward to XML, string, enumerator, lock,
 * delegate and licensing calls.
 */
using System;

namespace App.Configuration2
{
	internal partial class AsyncInvoker : App.Settings.LogWriterBase
	{
		/// <summary>
		/// A null element skips all reading but still reaches the Activate call at the end.
		/// </summary>
		internal void LoadProxySettings(System.Xml.XmlNode e)
		{
			if (e != null)
			{
				// Both casts run before any try block, so a settings object of another type throws
				// out of this method rather than being skipped.
				SettingsSync.ServiceSettings settings = (SettingsSync.ServiceSettings)this.IsEnabled;
				App.Settings2.IpEndpointSettings config = (App.Settings2.IpEndpointSettings)settings.ServiceConfig;
				// The snapshot taken here is what the change test after the attribute blocks
				// compares against; edits to the proxy fields are not part of that test.
				string oldHost = (string)config.HostRaw;
				string oldIpAddress = (string)config.IpAddressRaw;
				string oldPort = (string)config.PortRaw;
				AuthModes.AuthMode oldIpVersion = config.IpVersionRaw;
				// Each attribute has its own try block, so a failure on one is swallowed and the
				// rest are still read; an absent attribute leaves the existing value as it was.
				try
				{
					bool flag = e.Attributes[(string)GetServerIp()] != null;
					if (flag)
					{
						config.IpAddressRaw = e.Attributes[Constants.LicenseStatus.ServerIp].Value;
					}
				}
				catch
				{
				}
				// Port text is stored unparsed, so a non-numeric value is accepted here.
				try
				{
					bool flag2 = e.Attributes[(string)GetServerPort()] != null;
					if (flag2)
					{
						config.PortRaw = e.Attributes[(string)GetServerPort()].Value;
					}
				}
				catch
				{
				}
				// The attribute named by GetServerEnabled is written to HostRaw.
				try
				{
					bool flag3 = e.Attributes[(string)GetServerEnabled()] != null;
					if (flag3)
					{
						config.HostRaw = e.Attributes[(string)GetServerEnabled()].Value;
					}
				}
				catch
				{
				}
				try
				{
					string ipVersionText = "";
					bool flag4 = e.Attributes[(string)GetServerIpVersion()] != null;
					if (flag4)
					{
						ipVersionText = e.Attributes[(string)GetServerIpVersion()].Value;
						// A value that does not match resource string 1712 gives IPv4.
						config.IpVersionRaw = AreEqual(ipVersionText, GetResourceString(1712)) ? AuthModes.AuthMode.IPv6 : AuthModes.AuthMode.IPv4;
					}
				}
				catch
				{
				}
				// The proxy-usage value is stored as raw text in settings.Key.
				try
				{
					bool flag5 = e.Attributes[(string)GetProxyUsage()] != null;
					if (flag5)
					{
						settings.Key = e.Attributes[Constants.LicenseStatus.ProxyUse].Value;
					}
				}
				catch
				{
				}
				try
				{
					bool flag6 = e.Attributes[(string)GetProxyAddress()] != null;
					if (flag6)
					{
						settings.Token = e.Attributes[(string)GetProxyAddress()].Value;
					}
				}
				catch
				{
				}
				try
				{
					bool flag7 = e.Attributes[(string)GetProxyPort()] != null;
					if (flag7)
					{
						settings.Secret = e.Attributes[(string)GetProxyPort()].Value;
					}
				}
				catch
				{
				}
				try
				{
					bool flag8 = e.Attributes[(string)GetProxyAuth()] != null;
					if (flag8)
					{
						settings.ExpectedTag = e.Attributes[(string)GetProxyAuth()].Value;
					}
				}
				catch
				{
				}
				try
				{
					bool flag9 = e.Attributes[Constants.LicenseStatus.ProxyUserName] != null;
					if (flag9)
					{
						settings.FirstPart = e.Attributes[(string)GetProxyUserName()].Value;
					}
				}
				catch
				{
				}
				try
				{
					bool flag10 = e.Attributes[(string)GetProxyPassword()] != null;
					if (flag10)
					{
						settings.SecondPart = e.Attributes[Constants.LicenseStatus.ProxyUserPwd].Value;
					}
				}
				catch
				{
				}
				try
				{
					bool flag11 = e.Attributes[(string)GetSecurityProtocol()] != null;
					if (flag11)
					{
						// Enum.Parse is case-sensitive and also accepts numeric text, so "5"
						// parses even if no member has that value, while an unknown name throws
						// ArgumentException, which is swallowed, leaving MaxProtocol unchanged.
						settings.MaxProtocol = (TlsProtocols.TlsVersion)Enum.Parse(typeof(TlsProtocols.TlsVersion), e.Attributes[(string)GetSecurityProtocol()].Value);
					}
				}
				catch
				{
				}
				// StringEquals calls Equals on the current value, so a null current host, address
				// or port throws here, and nothing catches it. If only the port goes from "80" to
				// "8080", the result is true.
				bool changed = !StringEquals(config.HostRaw, oldHost)
					|| !StringEquals(config.IpAddressRaw, oldIpAddress)
					|| !StringEquals(config.PortRaw, oldPort)
					|| !(GetIpVersion(settings.ServiceConfig) == oldIpVersion);
				// Synchronize runs at most once per call, however many endpoint fields changed.
				if (changed)
				{
					((PeerSync.PeerSyncWorker)this.SecondaryRefresh).Synchronize();
				}
			}
			// Activate receives the same IsEnabled object that was cast to the service settings
			// object above.
			Activate(this.IsEnabled);
		}

		internal static object GetLicenseCheckKey()
		{
			return Constants.LicenseStatus.FctGetLicForActCheck;
		}

		/// <summary>
		/// Each wrapper casts its object arguments to the expected types, and a wrong type throws
		/// InvalidCastException.
		/// </summary>
		internal static object GetChildByName(object e, object l) => ((LicenseReporting.LicenseXmlWriter)e).ParseXml((string)l);

		internal static object GetDefaultKey()
		{
			return Constants.LicenseStatus.ReadSecondaryEntry();
		}

		internal static object SelectFirstNode(object e, object l) => ((System.Xml.XmlNode)e).SelectSingleNode((string)l);

		internal static object GetAttributes(object e) => ((System.Xml.XmlNode)e).Attributes;

		internal static object GetDefaultDomain()
		{
			return Constants.LicenseStatus.ReadBundleName();
		}

		internal static object GetAttributeValueNode(object e, object l) => ((System.Xml.XmlAttributeCollection)e)[(string)l];

		internal static object GetNodeValue(object e) => ((System.Xml.XmlNode)e).Value;

		/// <summary>
		/// A null argument throws NullReferenceException.
		/// </summary>
		internal static int GetStringLength(object e) => ((string)e).Length;

		internal static object GetFallbackSetting()
		{
			return Constants.LicenseStatus.FPS;
		}

		internal static object GetCurrentSession()
		{
			return RandomSource.ResourceStrings.QuaternaryMessage();
		}

		/// <summary>
		/// This is an ordinal, case-sensitive comparison, so "Host" and "host" differ.
		/// </summary>
		internal static bool StringEquals(object e, object l) => ((string)e).Equals((string)l);

		internal static bool IsInstanceNull() => SharedState == null;

		/// <summary>
		/// A null SharedState returns null, and an object of another type throws.
		/// </summary>
		internal static AsyncInvoker GetInstance6() => (AsyncInvoker)SharedState;

		internal static object GetDocumentRoot(object e) => ((System.Xml.XmlDocument)e).DocumentElement;

		internal static object GetFallbackPassword()
		{
			return Constants.LicenseStatus.Fingerprint;
		}

		internal static object GetSettingsProvider()
		{
			return App.Licensing.LicenceCatalog.ReadProductText();
		}

		internal static object SelectNodeList(object e, object l) => ((System.Xml.XmlNode)e).SelectNodes((string)l);

		internal static void AddNodes(object e, object l) => ((App.Import.ImportTaskBase)e).ReadSectionNodes((System.Xml.XmlNodeList)l);

		internal static object GetReloadToken()
		{
			return App.Licensing.LicenceCatalog.ReadReloadText();
		}

		internal static object GetResourceString(int e)
		{
			return Localization2.ResourceLookup.RVJCSRliqt(e);
		}

		/// <summary>
		/// The != operator accepts nulls on either side, unlike StringEquals.
		/// </summary>
		internal static bool StringNotEquals(object e, object l)
		{
			return (string)e != (string)l;
		}

		internal static void DisposeObject(object e) => ((IDisposable)e).Dispose();

		internal static void ReleaseResources(object e) => ((TaskScheduling.RecurringTaskList)e).DeleteStateFile();

		internal static object GetLicences()
		{
			return App.Licensing.LicenceCatalog.Licences;
		}

		internal static object ReadNode(object e, object l) => ((TaskScheduling.RecurringTaskList)e).ParseItem((System.Xml.XmlNode)l);

		/// <summary>
		/// Callers must call MoveNextItem and get true before GetCurrentItem returns an element.
		/// </summary>
		internal static object GetNodeEnumerator(object e) => ((System.Xml.XmlNodeList)e).GetEnumerator();

		internal static object GetCurrentItem(object e) => ((System.Collections.IEnumerator)e).Current;

		internal static bool MoveNextItem(object e) => ((System.Collections.IEnumerator)e).MoveNext();

		internal static object ReadValueByName(object e, object l) => ((App.XmlConfig.XmlHelper)e).CreateDocument((string)l);

		internal static object GetProductVersion()
		{
			return LicenceData.Attributes.AttributeNameTable.Version;
		}

		internal static object GetProductName()
		{
			return LicenceData.Attributes.AttributeNameTable.kiVXn8GoEF();
		}

		internal static object GetProductCompany()
		{
			return LicenceData.Attributes.AttributeNameTable.cKsXk0swlD();
		}

		internal static object GetPasswordPlaceholder()
		{
			return App.Licensing.LicenceCatalog.Fingerprint;
		}

		internal static object GetSecondaryFallbackSetting()
		{
			return LicenceData.Attributes.AttributeNames.FPS;
		}

		internal static object GetSecondaryPassword()
		{
			return LicenceData.Attributes.AttributeNames.FP;
		}

		internal static object SetLicenceValue(object e, App.Import.ImportTaskBase.ImportState l, object o) => ((TaskScheduling.RecurringTaskList)e).FindItem(l, (string)o);

		internal static object GetCurrentUser()
		{
			return RandomSource.ResourceStrings.PrimaryMessage();
		}

		internal static object GetIdentifier()
		{
			return LicenceData.Attributes.iIsPt2HbI413S08is0n.ID;
		}

		internal static object GetMajorVersion()
		{
			return LicenceData.Attributes.iIsPt2HbI413S08is0n.MV;
		}

		/// <summary>
		/// The argument must be a List of LicenseInfo, and other list types fail the cast.
		/// </summary>
		internal static int GetListCount(object e) => ((System.Collections.Generic.List<Licensing5.LicenseInfo>)e).Count;

		/// <summary>
		/// string.Concat treats null as empty, so null and "ab" give "ab".
		/// </summary>
		internal static object JoinStrings(object e, object l)
		{
			return string.Concat((string)e, (string)l);
		}

		internal static object GetLockedValue(object e) => ((Licensing3.LicenseDocumentBuilder)e).CreateLicenseDocument();

		/// <summary>
		/// Monitor.Exit throws SynchronizationLockException unless the calling thread holds the
		/// lock on e.
		/// </summary>
		internal static void ExitLock(object e)
		{
			System.Threading.Monitor.Exit(e);
		}

		internal static object GetSyncValue(object e) => ((Licensing3.LicenseDocumentBuilder)e).BuildFeatureDocument();

		/// <summary>
		/// Delegate.Combine returns a new delegate and leaves both inputs unchanged; a null input
		/// gives back the other one.
		/// </summary>
		internal static object CombineHandlers(object e, object l)
		{
			return Delegate.Combine((Delegate)e, (Delegate)l);
		}

		/// <summary>
		/// Delegate.Remove drops the last matching occurrence and returns null when nothing is
		/// left.
		/// </summary>
		internal static object RemoveHandler(object e, object l)
		{
			return Delegate.Remove((Delegate)e, (Delegate)l);
		}
	}
}

/*
 * Reads and writes a service's settings as an XML file whose path comes from the ILicenceInfo
 * given to the constructor. Load fills a ServiceSettings from the file's section element, clamping
 * numbers into ranges and replacing unrecognized strings with a default. SaveSettings writes the
 * endpoint, credentials, protocol and current-value parts back into the same in-memory XmlDocument
 * and then saves it. Because both methods share that document, a save after a load keeps elements
 * and attributes this class never reads. Element and attribute names come from a string lookup by
 * numeric id, and small static wrappers do the casts and XML calls.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using App.Output;
using App.Settings2;
using App.XmlConfig;
using AuthModes;
using SettingsSync;
using Text.Base64.State;
using TlsProtocols;

namespace App.Configuration
{
	/// <summary>
	/// Holds one XmlDocument for its lifetime and asks the path source for the file path on every
	/// save and load, so a changed path takes effect on the next call.
	/// </summary>
	internal class ConfigXmlStore
	{
		/// <summary>
		/// Shared by Load and SaveSettings. Load replaces its content from disk, while SaveSettings
		/// edits it in place. If Load returned early, the document keeps whatever it last held.
		/// </summary>
		private XmlDocument document;

		/// <summary>
		/// Kept as object and cast back to ILicenceInfo in ReadNextObject. A different type would
		/// throw InvalidCastException there.
		/// </summary>
		private object pathSource;

		internal ConfigXmlStore(ILicenceInfo pathSource)
		{
			this.pathSource = pathSource;
			this.document = new XmlDocument();
		}

		/// <summary>
		/// Each name property runs the lookup again on every access, with no caching. Properties
		/// that call ResourceLookup.RVJCSRliqt directly get the same result as LookupString, which
		/// only delegates to it.
		/// </summary>
		private string RootElementName => (string)LookupString(31586);

		private string SectionElementName => (string)LookupString(31602);

		private string EndpointElementName => (string)LookupString(31634);

		private string AddressAttributeName => (string)LookupString(31666);

		private string PortAttributeName => (string)LookupString(31674);

		private string HostAttributeName => (string)LookupString(31686);

		private string BackoffAttributeName => Localization2.ResourceLookup.RVJCSRliqt(31702);

		private string ModeAttributeName => (string)LookupString(31720);

		private string PasswordAttributeName => (string)LookupString(31742);

		private string ScheduledElementName => Localization2.ResourceLookup.RVJCSRliqt(31782);

		private string SecondaryElementName => (string)LookupString(31816);

		private string ClientTimeoutsElementName => (string)LookupString(31852);

		private string FirstAttributeName => (string)LookupString(31888);

		private string SecondAttributeName => (string)LookupString(31910);

		private string ThirdAttributeName => (string)LookupString(31932);

		private string FourthAttributeName => (string)LookupString(31952);

		private string FifthAttributeName => (string)LookupString(31970);

		private string SixthAttributeName => (string)LookupString(31990);

		private string SeventhAttributeName => (string)LookupString(32002);

		private string GeneralElementName => Localization2.ResourceLookup.RVJCSRliqt(32016);

		private string PendingAttributeName => Localization2.ResourceLookup.RVJCSRliqt(32048);

		private string LabelAttributeName => (string)LookupString(32058);

		private string PrefixAttributeName => Localization2.ResourceLookup.RVJCSRliqt(32066);

		private string CompanyAttributeName => Localization2.ResourceLookup.RVJCSRliqt(32074);

		private string TagAttributeName => (string)LookupString(32092);

		private string ExtraAttributeName => Localization2.ResourceLookup.RVJCSRliqt(32114);

		private string CredentialsElementName => Localization2.ResourceLookup.RVJCSRliqt(32158);

		private string KeyAttributeName => (string)LookupString(32178);

		private string TokenAttributeName => (string)LookupString(32188);

		private string SecretAttributeName => (string)LookupString(31674);

		private string ExpectedTagAttributeName => (string)LookupString(32206);

		private string ProtocolElementName => (string)LookupString(32218);

		private string ProtocolAttributeName => (string)LookupString(32254);

		private string CurrentElementName => (string)LookupString(32286);

		private string CurrentAttributeName => Localization2.ResourceLookup.RVJCSRliqt(32048);

		/// <summary>
		/// Builds a fresh document with only a declaration and an empty root element. It does not
		/// touch the stored document, so SaveSettings and Load never see it.
		/// </summary>
		internal XmlDocument CreateDocument()
		{
			XmlDocument result;
			XmlDocument xmlDocument = new XmlDocument();
			XmlNode xmlNode = (XmlNode)CreateNodeObject(xmlDocument, XmlNodeType.Element, this.RootElementName, null);
			// An XmlDocument requires the declaration to come before the root element, so it is
			// created here and appended first.
			XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration((string)GetXmlVersion(), XmlHelper.XmlEncoding(), null);
			xmlDocument.AppendChild(xmlDeclaration);
			AppendChildNode(xmlDocument, xmlNode);
			result = xmlDocument;
			return result;
		}

		/// <summary>
		/// Find-or-create is applied at every level: root, section, then each child element and
		/// attribute. Values are overwritten in place, which leaves unrelated content in the file
		/// intact.
		/// </summary>
		internal void SaveSettings(ServiceSettings settings)
		{
			try
			{
				string path = (string)ReadNextObject(this.pathSource);
				// An empty document, from a first run or a skipped load, gets a declaration and
				// root before anything else. Without them, DocumentElement would be null and the
				// section lookup would throw.
				if (GetDocumentElement(this.document) == null)
				{
					XmlDeclaration declaration = (XmlDeclaration)CreateDeclarationNode(this.document, XmlHelper.Version, XmlHelper.XmlEncoding(), null);
					this.document.AppendChild(declaration);
					XmlNode root = (XmlNode)CreateNodeObject(this.document, XmlNodeType.Element, this.RootElementName, null);
					AppendChildNode(this.document, root);
				}

				XmlNode section = (XmlNode)SelectNode(this.document.DocumentElement, this.SectionElementName);
				if (section == null)
				{
					section = this.document.CreateNode(XmlNodeType.Element, this.SectionElementName, null);
					((XmlNode)GetDocumentElement(this.document)).AppendChild(section);
				}

				XmlNode endpoint = (XmlNode)SelectNode(section, this.EndpointElementName);
				if (endpoint == null)
				{
					endpoint = (XmlNode)CreateNodeObject(this.document, XmlNodeType.Element, this.EndpointElementName, null);
					AppendChildNode(section, endpoint);
				}
				if (endpoint != null)
				{
					IpEndpointSettings endpointSettings = (IpEndpointSettings)settings.ServiceConfig;
					this.WriteAttribute(endpoint, this.AddressAttributeName, endpointSettings.IpAddressRaw);
					this.WriteAttribute(endpoint, this.PortAttributeName, endpointSettings.PortRaw);
					this.WriteAttribute(endpoint, this.HostAttributeName, endpointSettings.HostRaw);
					string mode = "";
					// Writes the same lookup id (1712) that Load compares against, so Enabled
					// round-trips. Any other IpVersionRaw is written as the alternative and reads
					// back as AuthMode.None.
					if (endpointSettings.IpVersionRaw == AuthMode.Enabled)
					{
						mode = (string)LookupString(1712);
					}
					else
					{
						mode = (string)LookupString(1700);
					}
					this.WriteAttribute(endpoint, this.ModeAttributeName, mode);
				}

				XmlNode credentials = (XmlNode)SelectNode(section, this.CredentialsElementName);
				if (credentials == null)
				{
					credentials = (XmlNode)CreateNodeObject(this.document, XmlNodeType.Element, this.CredentialsElementName, null);
					AppendChildNode(section, credentials);
				}
				if (credentials != null)
				{
					this.WriteAttribute(credentials, this.KeyAttributeName, settings.Key);
					this.WriteAttribute(credentials, this.TokenAttributeName, settings.Token);
					this.WriteAttribute(credentials, this.SecretAttributeName, settings.Secret);
					this.WriteAttribute(credentials, this.ExpectedTagAttributeName, settings.ExpectedTag);
				}

				// When MaxProtocol equals MinProtocol, there is no range to store, so any existing
				// protocol element is removed rather than written.
				if (settings.MaxProtocol == settings.MinProtocol)
				{
					XmlNode protocol = section.SelectSingleNode(this.ProtocolElementName);
					if (protocol != null)
					{
						RemoveChildNode(section, protocol);
					}
				}
				else
				{
					XmlNode protocol = (XmlNode)SelectNode(section, this.ProtocolElementName);
					if (protocol == null)
					{
						protocol = (XmlNode)CreateNodeObject(this.document, XmlNodeType.Element, this.ProtocolElementName, null);
						AppendChildNode(section, protocol);
					}
					string protocolValue = "";
					// Tls12 is written with lookup id 32328, the same id Load tests for. The other
					// value does not match it on load, so it reads back as TlsVersion.ALLTLS.
					if (settings.MaxProtocol == TlsVersion.Tls12)
					{
						protocolValue = Localization2.ResourceLookup.RVJCSRliqt(32328);
					}
					else
					{
						protocolValue = (string)LookupString(32342);
					}
					// An element with exactly one attribute has that attribute looked up by name
					// and updated. Otherwise a new attribute is created and appended, so a freshly
					// created element with no attributes gets one.
					if (GetAttributeCount(GetAttributes(protocol)) == 1)
					{
						SetNodeValue(protocol.Attributes[this.ProtocolAttributeName], protocolValue);
					}
					else
					{
						XmlAttribute attribute = this.document.CreateAttribute(this.ProtocolAttributeName);
						attribute.Value = protocolValue;
						AppendAttributeNode(protocol.Attributes, attribute);
					}
				}

				// A null or zero-length CurrentValue removes the element entirely, so the file
				// never carries an empty current entry.
				bool currentEmpty = settings.CurrentValue == null || GetStringLength(settings.CurrentValue) == 0;
				if (currentEmpty)
				{
					XmlNode current = section.SelectSingleNode(this.CurrentElementName);
					if (current != null)
					{
						RemoveChildNode(section, current);
					}
				}
				else
				{
					XmlNode current = (XmlNode)SelectNode(section, this.CurrentElementName);
					if (current == null)
					{
						current = (XmlNode)CreateNodeObject(this.document, XmlNodeType.Element, this.CurrentElementName, null);
						AppendChildNode(section, current);
					}
					if (GetAttributeCount(current.Attributes) == 1)
					{
						SetNodeValue(GetNamedAttribute(current.Attributes, this.CurrentAttributeName), settings.CurrentValue);
					}
					else
					{
						XmlAttribute attribute = (XmlAttribute)CreateAttributeNode(this.document, this.CurrentAttributeName);
						SetNodeValue(attribute, settings.CurrentValue);
						AppendAttributeNode(GetAttributes(current), attribute);
					}
				}

				// Saving goes to the path read at the start. Any failure, including a cast or a
				// missing file, is passed on to the caller.
				SaveDocument(this.document, path);
			}
			catch
			{
				// A bare throw rethrows the same exception with its original stack trace.
				throw;
			}
		}

		/// <summary>
		/// Fills settings from the file and never throws, because every exception is swallowed.
		/// Fields assigned before a failure stay assigned, but LastChecked is set only at the end.
		/// A failed pass is therefore retried on the next call even if the file has not changed.
		/// </summary>
		internal void Load(ServiceSettings settings)
		{
			try
			{
				string path = (string)ReadNextObject(this.pathSource);
				// A missing file leaves settings untouched and keeps the document's previous
				// content.
				if (!FileExists(path))
				{
					return;
				}
				DateTime writeTime = GetFileWriteTime(path);
				// This is an exact DateTime comparison. If the file's last write time is unchanged
				// since the last successful load, parsing is skipped entirely.
				if (AreDatesEqual(writeTime, settings.LastChecked))
				{
					return;
				}
				LoadDocument(this.document, path);
				// If the file has no section element, this is null, and SelectChild then returns
				// null for every child, so each block below is skipped.
				XmlNode section = (XmlNode)SelectNode(GetDocumentElement(this.document), this.SectionElementName);

				XmlNode node = SelectChild(section, this.EndpointElementName);
				if (node != null)
				{
					IpEndpointSettings endpointSettings = (IpEndpointSettings)settings.ServiceConfig;
					endpointSettings.IpAddressRaw = this.ReadAttribute(node, this.AddressAttributeName);
					endpointSettings.PortRaw = this.ReadAttribute(node, this.PortAttributeName);
					endpointSettings.HostRaw = this.ReadAttribute(node, this.HostAttributeName);
					string mode = this.ReadAttribute(node, this.ModeAttributeName);
					if (StringEquals(mode, Localization2.ResourceLookup.RVJCSRliqt(1712)))
					{
						endpointSettings.IpVersionRaw = AuthMode.Enabled;
					}
					else
					{
						endpointSettings.IpVersionRaw = AuthMode.None;
					}
					settings.Password = this.ReadAttribute(node, this.PasswordAttributeName);
					double backoff = 0d;
					// The backoff is replaced only when the attribute parses and is positive. A
					// missing, unparsable, zero or negative value keeps the existing
					// BackoffSeconds.
					if (this.TryReadDouble(node, this.BackoffAttributeName, ref backoff) && backoff > 0d)
					{
						settings.BackoffSeconds = backoff;
					}
				}

				// Each timeout group is merged against its paired limits object. Values read here
				// are capped by those limits, as done in MergeTimeouts.
				node = SelectChild(section, this.ScheduledElementName);
				if (node != null)
				{
					this.MergeTimeouts(node, settings.ScheduledTimeouts, settings.RetryTimeouts);
				}

				node = SelectChild(section, this.SecondaryElementName);
				if (node != null)
				{
					this.MergeTimeouts(node, settings.WMEA3BbVmn, settings.SX9ArmsuT2);
				}

				node = SelectChild(section, this.ClientTimeoutsElementName);
				if (node != null)
				{
					this.MergeTimeouts(node, settings.ClientTimeouts, settings.ExtendedTimeouts);
				}

				node = SelectChild(section, this.GeneralElementName);
				if (node != null)
				{
					settings.PendingValue = this.ReadAttribute(node, this.PendingAttributeName);
					settings.LabelText = this.ReadAttribute(node, this.LabelAttributeName);
					settings.Prefix = this.ReadAttribute(node, this.PrefixAttributeName);
					string company = this.ReadAttribute(node, this.CompanyAttributeName);
					// An empty company attribute keeps the current CompanyName rather than
					// clearing it.
					if (GetStringLength(company) > 0)
					{
						settings.CompanyName = company;
					}
					settings.Tag = this.ReadAttribute(node, this.TagAttributeName);
					settings.dlMAWoalGM = this.ReadAttribute(node, this.ExtraAttributeName);
				}

				node = SelectChild(section, LookupString(8726));
				if (node != null)
				{
					string enabled = this.ReadAttribute(node, Localization2.ResourceLookup.RVJCSRliqt(32358));
					// Defaults to enabled. Only an attribute equal to lookup id 1640 turns it off,
					// and an absent attribute reads as "" and so gives true.
					settings.IsEnabled = GetStringLength(enabled) == 0 || !enabled.Equals((string)LookupString(1640));
				}

				node = SelectChild(section, this.CredentialsElementName);
				if (node != null)
				{
					settings.Key = this.ReadAttribute(node, this.KeyAttributeName);
					settings.Token = this.ReadAttribute(node, this.TokenAttributeName);
					settings.Secret = this.ReadAttribute(node, this.SecretAttributeName);
					settings.ExpectedTag = this.ReadAttribute(node, this.ExpectedTagAttributeName);
					// Key must be one of three lookup values (ids 1640, 1682, 24692). Anything
					// else, including an empty attribute, is reset to the 1640 value.
					if (!StringEquals(settings.Key, LookupString(1640))
						&& !StringEquals(settings.Key, LookupString(1682))
						&& !((string)settings.Key).Equals((string)LookupString(24692)))
					{
						settings.Key = LookupString(1640);
					}
					// ExpectedTag accepts only the 1640 and 1682 values, and anything else falls
					// back to 1640.
					if (!StringEquals(settings.ExpectedTag, LookupString(1640))
						&& !StringEquals(settings.ExpectedTag, LookupString(1682)))
					{
						settings.ExpectedTag = LookupString(1640);
					}
				}

				node = SelectChild(section, this.ProtocolElementName);
				if (node != null)
				{
					string protocol = this.ReadAttribute(node, this.ProtocolAttributeName);
					// Any exception from the comparison is swallowed here, so the remaining
					// elements are still read instead of aborting the whole load.
					try
					{
						if (StringEquals(protocol, LookupString(32328)))
						{
							settings.MaxProtocol = TlsVersion.Tls12;
						}
						else
						{
							settings.MaxProtocol = TlsVersion.ALLTLS;
						}
					}
					catch
					{
					}
				}

				node = SelectChild(section, this.CurrentElementName);
				if (node != null)
				{
					settings.CurrentValue = this.ReadAttribute(node, this.CurrentAttributeName);
				}

				node = SelectChild(section, Localization2.ResourceLookup.RVJCSRliqt(32370));
				if (node != null)
				{
					string poolSize = this.ReadAttribute(node, (string)LookupString(32390));
					// An empty attribute leaves PoolSize unchanged. Only a non-empty value is
					// parsed, clamped or defaulted.
					if (StringNotEquals(poolSize, ""))
					{
						// A parsed value is clamped to 0 through 23. For example, -4 becomes 0, 40
						// becomes 23, and 7 stays 7.
						if (int.TryParse(poolSize, out settings.PoolSize))
						{
							if (settings.PoolSize < 0)
							{
								settings.PoolSize = 0;
							}
							if (settings.PoolSize > 23)
							{
								settings.PoolSize = 23;
							}
						}
						else
						{
							// Non-numeric text, or a number outside int range, gives 11.
							settings.PoolSize = 11;
						}
					}
				}

				node = SelectChild(section, LookupString(32396));
				if (node != null)
				{
					string warningDays = this.ReadAttribute(node, (string)LookupString(364));
					if (StringNotEquals(warningDays, ""))
					{
						// A parsed value is clamped to 1 through 90. For example, 0 becomes 1 and
						// 365 becomes 90.
						if (int.TryParse(warningDays, out settings.WarningDays))
						{
							if (settings.WarningDays < 1)
							{
								settings.WarningDays = 1;
							}
							if (settings.WarningDays > 90)
							{
								settings.WarningDays = 90;
							}
						}
						else
						{
							// Unparsable text gives the upper bound of 90, not the lower one.
							settings.WarningDays = 90;
						}
					}
				}

				// Runs after all fields are read, so it sees the values just loaded.
				settings.ParseVersion();
				// Recorded only after every step succeeded, so the write-time check above skips
				// only files that were fully loaded.
				settings.LastChecked = writeTime;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Reads seven integer attributes into values. A missing or unparsable attribute gives 0,
		/// which then fails the range check. Each field must be positive and no greater than its
		/// counterpart in limits, or it is replaced by that limit.
		/// </summary>
		private void MergeTimeouts(XmlNode node, CodecState values, CodecState limits)
		{
			values.FirstField = this.ReadIntAttribute(node, this.FirstAttributeName);
			values.SecondField = this.ReadIntAttribute(node, this.SecondAttributeName);
			values.ThirdField = this.ReadIntAttribute(node, this.ThirdAttributeName);
			values.FourthField = this.ReadIntAttribute(node, this.FourthAttributeName);
			values.FifthField = this.ReadIntAttribute(node, this.FifthAttributeName);
			values.SixthField = this.ReadIntAttribute(node, this.SixthAttributeName);
			values.SeventhField = this.ReadIntAttribute(node, this.SeventhAttributeName);
			// The first field has a stricter lower bound: it must exceed 10. With a limit of 60, a
			// value of 10 becomes 60, 30 stays 30, and 120 becomes 60.
			if (values.FirstField <= 10 || values.FirstField > limits.FirstField)
			{
				values.FirstField = limits.FirstField;
			}
			if (values.SecondField <= 0 || values.SecondField > limits.SecondField)
			{
				values.SecondField = limits.SecondField;
			}
			if (values.ThirdField <= 0 || values.ThirdField > limits.ThirdField)
			{
				values.ThirdField = limits.ThirdField;
			}
			if (values.FourthField <= 0 || values.FourthField > limits.FourthField)
			{
				values.FourthField = limits.FourthField;
			}
			if (values.FifthField <= 0 || values.FifthField > limits.FifthField)
			{
				values.FifthField = limits.FifthField;
			}
			if (values.SixthField <= 0 || values.SixthField > limits.SixthField)
			{
				values.SixthField = limits.SixthField;
			}
			if (values.SeventhField <= 0 || values.SeventhField > limits.SeventhField)
			{
				values.SeventhField = limits.SeventhField;
			}
		}

		/// <summary>
		/// Creates the attribute only when absent, then sets its value. SetNodeValue casts value to
		/// string, so a non-string value would throw and abort SaveSettings.
		/// </summary>
		private void WriteAttribute(XmlNode node, string name, object value)
		{
			XmlAttribute attribute = (XmlAttribute)GetNamedAttribute(GetAttributes(node), name);
			if (attribute == null)
			{
				attribute = (XmlAttribute)CreateAttributeNode(this.document, name);
				AppendAttributeNode(GetAttributes(node), attribute);
			}
			SetNodeValue(attribute, value);
		}

		/// <summary>
		/// The null guard lets Load chain lookups off a possibly missing section without a check at
		/// each call site.
		/// </summary>
		private static XmlNode SelectChild(XmlNode parent, object name)
		{
			if (parent == null)
			{
				return null;
			}
			return (XmlNode)SelectNode(parent, name);
		}

		/// <summary>
		/// Returns "" rather than null when the attribute is missing or reading it throws, such as
		/// on a null node. Callers can therefore compare and measure length without null checks.
		/// </summary>
		private string ReadAttribute(XmlNode node, string name)
		{
			string value = "";
			try
			{
				if (GetNamedAttribute(GetAttributes(node), name) != null)
				{
					value = (string)GetNodeValue(GetNamedAttribute(GetAttributes(node), name));
				}
			}
			catch
			{
			}
			return value;
		}

		/// <summary>
		/// Returns 0 when the attribute is missing or int.Parse fails. For example, "abc" and
		/// "2147483648" both give 0, which MergeTimeouts then replaces with the limit.
		/// </summary>
		private int ReadIntAttribute(XmlNode node, string name)
		{
			try
			{
				if (GetNamedAttribute(node.Attributes, name) != null
					&& GetNodeValue(GetNamedAttribute(GetAttributes(node), name)) != null)
				{
					return ParseInt(GetNodeValue(GetNamedAttribute(GetAttributes(node), name)));
				}
			}
			catch
			{
			}
			return 0;
		}

		/// <summary>
		/// Leaves value unchanged and returns false on a missing attribute or any parse failure.
		/// value is assigned only after double.Parse succeeds.
		/// </summary>
		private bool TryReadDouble(XmlNode node, string name, ref double value)
		{
			bool parsed = false;
			try
			{
				if (GetNamedAttribute(GetAttributes(node), name) != null
					&& GetNodeValue(GetNamedAttribute(GetAttributes(node), name)) != null)
				{
					// A specific culture from lookup id 3046 is used, so the decimal separator in
					// the file does not depend on the machine's current culture.
					CultureInfo culture = CultureInfo.CreateSpecificCulture(Localization2.ResourceLookup.RVJCSRliqt(3046));
					value = ParseCultureDouble(((XmlAttributeCollection)GetAttributes(node))[name].Value, culture);
					parsed = true;
				}
			}
			catch
			{
			}
			return parsed;
		}

		/// <summary>
		/// Every name lookup in this class goes through ResourceLookup.RVJCSRliqt, returned as
		/// object and cast by the caller.
		/// </summary>
		internal static object LookupString(int id)
		{
			return Localization2.ResourceLookup.RVJCSRliqt(id);
		}

		internal static object GetXmlVersion()
		{
			return XmlHelper.Version;
		}

		/// <summary>
		/// These wrappers take object and cast to the XML or IO type they call. A wrong argument
		/// type throws InvalidCastException at the cast, not at the call site.
		/// </summary>
		internal static object CreateNodeObject(object e, XmlNodeType l, object o, object x) => ((XmlDocument)e).CreateNode(l, (string)o, (string)x);

		internal static object AppendChildNode(object e, object l) => ((XmlNode)e).AppendChild((XmlNode)l);

		/// <summary>
		/// The file path used by both Load and SaveSettings is the result of GetVendor on the
		/// stored source.
		/// </summary>
		internal static object ReadNextObject(object e) => ((ILicenceInfo)e).GetVendor();

		internal static object GetDocumentElement(object e) => ((XmlDocument)e).DocumentElement;

		internal static object CreateDeclarationNode(object e, object l, object o, object x) => ((XmlDocument)e).CreateXmlDeclaration((string)l, (string)o, (string)x);

		internal static object SelectNode(object e, object l) => ((XmlNode)e).SelectSingleNode((string)l);

		internal static object GetAttributes(object e) => ((XmlNode)e).Attributes;

		internal static object GetNamedAttribute(object e, object l) => ((XmlAttributeCollection)e)[(string)l];

		internal static void SetNodeValue(object e, object l) => ((XmlNode)e).Value = (string)l;

		internal static object CreateAttributeNode(object e, object l) => ((XmlDocument)e).CreateAttribute((string)l);

		internal static object AppendAttributeNode(object e, object l) => ((XmlAttributeCollection)e).Append((XmlAttribute)l);

		internal static object RemoveChildNode(object e, object l) => ((XmlNode)e).RemoveChild((XmlNode)l);

		/// <summary>
		/// Counts every attribute on the node, not just the one SaveSettings intends to update.
		/// </summary>
		internal static int GetAttributeCount(object e) => ((XmlNamedNodeMap)e).Count;

		internal static int GetStringLength(object e) => ((string)e).Length;

		internal static void SaveDocument(object e, object l) => ((XmlDocument)e).Save((string)l);

		internal static bool FileExists(object e)
		{
			return File.Exists((string)e);
		}

		internal static DateTime GetFileWriteTime(object e)
		{
			return File.GetLastWriteTime((string)e);
		}

		/// <summary>
		/// Compares ticks and kind exactly, so any change in write time, however small, counts as
		/// different.
		/// </summary>
		internal static bool AreDatesEqual(DateTime e, DateTime l)
		{
			return e == l;
		}

		internal static void LoadDocument(object e, object l) => ((XmlDocument)e).Load((string)l);

		/// <summary>
		/// Casts and calls Equals on the first argument, so a null first argument throws
		/// NullReferenceException. In Load, that exception would be swallowed by the outer catch.
		/// </summary>
		internal static bool StringEquals(object e, object l) => ((string)e).Equals((string)l);

		/// <summary>
		/// Uses the string inequality operator, which handles null on either side without throwing.
		/// </summary>
		internal static bool StringNotEquals(object e, object l)
		{
			return (string)e != (string)l;
		}

		internal static object GetNodeValue(object e) => ((XmlNode)e).Value;

		internal static int ParseInt(object e)
		{
			return int.Parse((string)e);
		}

		internal static double ParseCultureDouble(object e, object l)
		{
			return double.Parse((string)e, (IFormatProvider)l);
		}
	}
}

/*
 * Builds small XML documents that start with an XML declaration and a root element. It also reads
 * a license node, and one child entry per child node, from an XML element's attributes. Every XML
 * step goes through static helpers that take and return object and cast to XmlNode, XmlDocument or
 * the license types, so an argument of the wrong type throws InvalidCastException at the cast.
 * Attribute names come from the LicenceData constants and element names from
 * Constants.LicenseStatus. The declaration's version and encoding come from string resources.
 */
using System;
using System.Xml;

namespace App.XmlConfig
{
	internal class XmlHelper
	{
		protected object context = null;

		private object dateParser = null;

		internal XmlHelper(Logging.ILogger logger)
		{
			context = logger;
		}

		/// <summary>
		/// Read from string resource 0 on every access; XmlEncoding reads resource 10 the same way,
		/// and both feed every declaration this class writes.
		/// </summary>
		internal static string Version
		{
			get
			{
				return (string)XmlHelper.GetStringResource(0);
			}
		}

		internal static string XmlEncoding()
		{
			return (string)XmlHelper.GetStringResource(10);
		}

		internal void AddAttribute(XmlNode node, string name, string value)
		{
			// The attribute is created from the node's OwnerDocument, so node must sit inside a
			// document; an XmlDocument itself has a null OwnerDocument and cannot be passed here.
			XmlAttribute attribute = (XmlAttribute)NewAttribute(GetOwnerDocument(node), name);
			SetNodeValue(attribute, value);
			((XmlAttributeCollection)GetAttributes(node)).Append(attribute);
		}

		internal XmlNode AddChildElement(XmlNode node, string name)
		{
			XmlNode child = (XmlNode)NewElement(GetOwnerDocument(node), name);
			AppendChildNode(node, child);
			return child;
		}

		internal XmlDocument CreateDocument(string value)
		{
			XmlDocument document = new XmlDocument();
			// Order matters: the declaration is appended before the root element, since
			// XmlDocument accepts a declaration only as the first node.
			AppendChildNode(document, NewXmlDeclaration(document, Version, XmlEncoding(), null));
			XmlNode root = (XmlNode)NewElement(document, GetDocumentElementName());
			document.AppendChild(root);
			// The child element with a status-name attribute is added only for a non-empty value,
			// so CreateDocument(null) or CreateDocument("") yields just the declaration and an
			// empty root.
			if (value != null && value.Length > 0)
			{
				XmlNode child = (XmlNode)NewElement(document, GetChildElementName());
				root.AppendChild(child);
				XmlAttribute attribute = document.CreateAttribute((string)GetStatusNameKey());
				SetNodeValue(attribute, value);
				AppendAttribute(GetAttributes(child), attribute);
			}
			return document;
		}

		internal XmlNode CreateRootElement(XmlDocument document, string name)
		{
			// The document must not already hold a declaration or a document element, because
			// XmlDocument rejects a second one of either.
			AppendChildNode(document, document.CreateXmlDeclaration((string)GetVersionValue(), (string)GetEncodingValue(), null));
			XmlNode root = (XmlNode)NewElement(document, name);
			AppendChildNode(document, root);
			return root;
		}

		internal void LoadFromXml(LicenseTracking.LicenseNode node, XmlNode element, Catalog.ICatalog catalog)
		{
			// Name, id, mv, sv and type are read with no guard or try, so a missing one throws
			// NullReferenceException and a non-numeric id, mv or sv throws FormatException before
			// any optional attribute is read.
			XmlAttributeCollection attributes = (XmlAttributeCollection)GetAttributes(element);
			node.Note = element;
			node.m_Name = ((XmlNode)GetNamedAttribute(attributes, GetNameKey())).Value;
			node.level = ParseInt(GetNodeValue(attributes[(string)GetIdKey()]));
			node.rank = int.Parse((string)GetNodeValue(GetNamedAttribute(attributes, GetMinValueKey())));
			node.tier = ParseInt(GetNodeValue(GetNamedAttribute(attributes, GetSecondValueKey())));
			node.month = ParseEnumValue(GetNodeValue(GetNamedAttribute(attributes, GetTypeKey())));
			try
			{
				// The comment is cleared first and then replaced by the ln attribute when it is
				// present; if reading it throws, the catch clears the comment again.
				SetDescription(node, "");
				if (GetNamedAttribute(attributes, GetLnKey()) != null && attributes[(string)GetLnKey()].Value != null)
				{
					SetDescription(node, ((XmlNode)GetNamedAttribute(attributes, LicenceData.Attributes.AttributeNames.LN)).Value);
				}
			}
			catch
			{
				node.SetComment("");
			}
			// Days is parsed only when present and non-empty. Example: days "0" on a node whose
			// kind equals EntryKind.GetDefault() gives dayCount 30, while days "0" on any other
			// kind stays 0; without the attribute, dayCount keeps its earlier value.
			if (attributes[(string)GetDaysKey()] != null && ((XmlNode)GetNamedAttribute(attributes, GetDaysKey())).Value != null && attributes[(string)GetDaysKey()].Value.Length > 0)
			{
				node.dayCount = ParseInt(GetNodeValue(attributes[(string)GetDaysKey()]));
				if (node.month == Kinds.EntryKind.GetDefault() && node.dayCount <= 0)
				{
					node.dayCount = 30;
				}
			}
			// A non-numeric rt is swallowed by the empty catch, which leaves rate at its previous
			// value.
			if (attributes[LicenceData.Attributes.AttributeNames.RT] != null && ((XmlNode)GetNamedAttribute(attributes, GetRtKey())).Value != null && ((string)GetNodeValue(GetNamedAttribute(element.Attributes, GetRtKey()))).Length > 0)
			{
				try
				{
					node.rate = ParseInt(GetNodeValue(GetNamedAttribute(attributes, GetRtKey())));
				}
				catch
				{
				}
			}
			// users is -1 when the attribute is absent, 1 when it is present but empty, and the
			// parsed number otherwise; a parse failure leaves it at -1.
			int users = -1;
			if (GetNamedAttribute(attributes, GetUsersKey()) != null && attributes[LicenceData.Attributes.AttributeNames.Users].Value != null)
			{
				try
				{
					if (GetStringLength(GetNodeValue(GetNamedAttribute(attributes, GetUsersKey()))) > 0)
					{
						users = ParseInt(GetNodeValue(GetNamedAttribute(attributes, GetUsersKey())));
					}
					else
					{
						users = 1;
					}
				}
				catch
				{
				}
			}
			if (GetNamedAttribute(attributes, LicenceData.Attributes.AttributeNameTable.React) != null && GetNodeValue(attributes[LicenceData.Attributes.AttributeNameTable.React]) != null)
			{
				node.Key = (string)GetNodeValue(GetNamedAttribute(attributes, LicenceData.Attributes.AttributeNameTable.React));
			}
			// Start and end dates are set only when both nv and r6 are present, so a node with
			// just one of them keeps its earlier dates.
			if (GetNamedAttribute(attributes, GetNvKey()) != null && GetNamedAttribute(attributes, GetR6Key()) != null)
			{
				SetDateValue(node, ParseDate(dateParser, GetNodeValue(GetNamedAttribute(element.Attributes, GetNvKey()))));
				node.SetEndDate(ParseDate(dateParser, GetNodeValue(GetNamedAttribute(attributes, GetR6Key()))));
			}
			// seats, quota and build are each reset to 0 just before their own check but share one
			// try block. If bid fails to parse, quota and build are never reset and keep their
			// prior values.
			try
			{
				node.seats = 0;
				if (GetNamedAttribute(attributes, GetBidKey()) != null && ((XmlNode)GetNamedAttribute(attributes, GetBidKey())).Value != null)
				{
					node.seats = ParseInt(attributes[(string)GetBidKey()].Value);
				}
				node.quota = 0;
				if (attributes[(string)GetBmvKey()] != null && attributes[(string)GetBmvKey()].Value != null)
				{
					node.quota = ParseInt(GetNodeValue(GetNamedAttribute(attributes, GetBmvKey())));
				}
				node.build = 0;
				if (GetNamedAttribute(attributes, LicenceData.Attributes.VersionAttributeNames.BSV) != null && ((XmlNode)GetNamedAttribute(attributes, GetBsvKey())).Value != null)
				{
					node.build = ParseInt(GetNodeValue(GetNamedAttribute(element.Attributes, GetBsvKey())));
				}
			}
			catch
			{
			}
			node.licensedUsers = users;
			// Position takes the user count only when seats is 0. Example: seats 0 and users 5
			// give Position 5; seats 2 gives 0; seats 0 with no users attribute gives -1.
			node.Position = (node.seats == 0) ? node.licensedUsers : 0;
			// Without any child node the method returns here, and Children is left as it was.
			node.IsEnabled = HasChildNodes(element);
			if (!node.IsEnabled)
			{
				return;
			}
			// Each child node becomes an entry linked back through Origin. Its id and mv are read
			// with int.Parse directly and its sv through ParseInt, so a missing or non-numeric one
			// throws and leaves the children added so far in place.
			for (int index = 0; index < GetNodeCount(GetChildNodes(element)); index++)
			{
				LicenseTracking.LicenseNode child = new LicenseTracking.LicenseNode();
				child.Origin = node;
				XmlNode childElement = ((XmlNodeList)GetChildNodes(element))[index];
				child.Note = childElement;
				child.level = int.Parse((string)GetNodeValue(GetNamedAttribute(GetAttributes(childElement), GetIdKey())));
				child.rank = int.Parse((string)GetNodeValue(GetNamedAttribute(GetAttributes(childElement), GetMinValueKey())));
				child.tier = ParseInt(GetNodeValue(GetNamedAttribute(GetAttributes(GetChildAt(GetChildNodes(element), index)), GetSecondValueKey())));
				// The child's name is looked up in the catalog by its level instead of being read
				// from XML. Its start and end dates are copied from the parent's current dates,
				// which were set above only when nv and r6 exist.
				child.m_Name = (string)GetItemAt(catalog, child.level);
				SetDateValue(child, GetEntryTime(node));
				SetEntryTime(child, node.GetEndDate());
				// The kind comes from the parent element's type attribute, so every child gets the
				// same kind as its parent.
				child.month = ParseEnumValue(GetNodeValue(attributes[(string)GetTypeKey()]));
				node.Children.Add(child);
			}
		}

		internal static object GetStringResource(int index)
		{
			return Localization2.ResourceLookup.GetString(index);
		}

		internal static object GetOwnerDocument(object node)
		{
			return ((XmlNode)node).OwnerDocument;
		}

		internal static object NewAttribute(object document, object name)
		{
			return ((XmlDocument)document).CreateAttribute((string)name);
		}

		internal static void SetNodeValue(object node, object value)
		{
			((XmlNode)node).Value = (string)value;
		}

		internal static object GetAttributes(object node)
		{
			return ((XmlNode)node).Attributes;
		}

		internal static object NewElement(object document, object name)
		{
			return ((XmlDocument)document).CreateElement((string)name);
		}

		internal static object AppendChildNode(object node, object child)
		{
			return ((XmlNode)node).AppendChild((XmlNode)child);
		}

		internal static object NewXmlDeclaration(object document, object version, object encoding, object standalone)
		{
			return ((XmlDocument)document).CreateXmlDeclaration((string)version, (string)encoding, (string)standalone);
		}

		internal static object GetDocumentElementName()
		{
			return Constants.LicenseStatus.ReadPrimaryEntry();
		}

		internal static object GetChildElementName()
		{
			return Constants.LicenseStatus.ReadSecondaryEntry();
		}

		internal static object GetStatusNameKey()
		{
			return Constants.LicenseStatus.Name;
		}

		internal static object AppendAttribute(object attributes, object attribute)
		{
			return ((XmlAttributeCollection)attributes).Append((XmlAttribute)attribute);
		}

		internal static object GetVersionValue()
		{
			return XmlHelper.Version;
		}

		internal static object GetEncodingValue()
		{
			return XmlHelper.XmlEncoding();
		}

		internal static object GetNameKey()
		{
			return LicenceData.Attributes.AttributeNames.Name;
		}

		/// <summary>
		/// The XmlAttributeCollection indexer returns null for an absent name, which is what the
		/// presence checks in LoadFromXml test against.
		/// </summary>
		internal static object GetNamedAttribute(object attributes, object name)
		{
			return ((XmlAttributeCollection)attributes)[(string)name];
		}

		internal static object GetIdKey()
		{
			return LicenceData.Attributes.VersionAttributeNames.ID;
		}

		internal static object GetNodeValue(object node)
		{
			return ((XmlNode)node).Value;
		}

		/// <summary>
		/// int.Parse throws on null, non-numeric or out-of-range text, so optional fields in
		/// LoadFromXml are parsed inside try blocks.
		/// </summary>
		internal static int ParseInt(object value)
		{
			return int.Parse((string)value);
		}

		internal static object GetMinValueKey()
		{
			return LicenceData.Attributes.VersionAttributeNames.MV;
		}

		internal static object GetSecondValueKey()
		{
			return LicenceData.Attributes.VersionAttributeNames.SV;
		}

		internal static object GetTypeKey()
		{
			return LicenceData.Attributes.AttributeNames.Type;
		}

		/// <summary>
		/// Converts the type text to an int kind through EntryKind.Parse; the same conversion is
		/// used for the node and for each child.
		/// </summary>
		internal static int ParseEnumValue(object value)
		{
			return Kinds.EntryKind.Parse(value);
		}

		internal static void SetDescription(object info, object text)
		{
			((Licensing5.LicenseInfo)info).SetComment((string)text);
		}

		internal static object GetLnKey()
		{
			return LicenceData.Attributes.AttributeNames.LN;
		}

		internal static object GetDaysKey()
		{
			return LicenceData.Attributes.AttributeNames.Days;
		}

		internal static object GetRtKey()
		{
			return LicenceData.Attributes.AttributeNames.RT;
		}

		internal static object GetUsersKey()
		{
			return LicenceData.Attributes.AttributeNames.Users;
		}

		internal static int GetStringLength(object value)
		{
			return ((string)value).Length;
		}

		internal static object GetNvKey()
		{
			return LicenceData.Attributes.AttributeNames.GetNv();
		}

		internal static object GetR6Key()
		{
			return LicenceData.Attributes.AttributeNames.GetR6();
		}

		internal static DateTime ParseDate(object parser, object value)
		{
			return ((DateTimeParsing.DateParser)parser).ParseDateWithSeparator((string)value);
		}

		/// <summary>
		/// Writes the start date of a LicenseInfo; SetEntryTime below writes the end date, and
		/// GetEntryTime reads the start date.
		/// </summary>
		internal static void SetDateValue(object info, DateTime value)
		{
			((Licensing5.LicenseInfo)info).SetStartDate(value);
		}

		internal static object GetBidKey()
		{
			return LicenceData.Attributes.VersionAttributeNames.BID;
		}

		internal static object GetBmvKey()
		{
			return LicenceData.Attributes.VersionAttributeNames.BMV;
		}

		internal static object GetBsvKey()
		{
			return LicenceData.Attributes.VersionAttributeNames.BSV;
		}

		internal static bool HasChildNodes(object node)
		{
			return ((XmlNode)node).HasChildNodes;
		}

		internal static object GetChildNodes(object node)
		{
			return ((XmlNode)node).ChildNodes;
		}

		internal static object GetChildAt(object nodes, int index)
		{
			// Used in the child loop to re-fetch the same child node by index for reading its sv
			// attribute.
			return ((XmlNodeList)nodes)[index];
		}

		internal static object GetItemAt(object catalog, int index)
		{
			// Maps a child's numeric level to its display name through the catalog passed into
			// LoadFromXml.
			return ((Catalog.ICatalog)catalog).GetItemName(index);
		}

		internal static DateTime GetEntryTime(object info)
		{
			return ((Licensing5.LicenseInfo)info).GetStartDate();
		}

		internal static void SetEntryTime(object info, DateTime value)
		{
			((Licensing5.LicenseInfo)info).SetEndDate(value);
		}

		internal static int GetNodeCount(object nodes)
		{
			return ((XmlNodeList)nodes).Count;
		}
	}
}

/*
 * Builds configuration XML documents and reads entries back out of them. BuildDocument and
 * GetOrCreateElement start a document with a declaration whose version and encoding come from
 * resource strings. SetAttribute and AppendChildElement extend an existing tree. LoadEntry fills
 * an EntryItem from one element's attributes, treating some as required and others as optional
 * with defaults, then turns each child node into a child EntryItem that inherits the parent's
 * dates. The small static helpers take and return object and cast to the XML or entry type they
 * expect, so a wrong argument type fails with InvalidCastException.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;
namespace XmlConfigBuilder
{
	internal class ConfigXmlBuilder
	{
		protected object parentContext;

		/// <summary>
		/// Passed to ParseDate, which casts it to HttpDateParser, so it must hold one before
		/// LoadEntry meets an element carrying both date attributes.
		/// </summary>
		private object dateParser;

		/// <summary>
		/// Looks up a resource string by position; Version uses index 0 and GenerateId uses index
		/// 10.
		/// </summary>
		internal static object ReadValue(int index)
		{
			return Resources.ResourceStrings.GetString(index);
		}
		internal static string Version
		{
			get
			{
				string result = (string)ReadValue(0);
				return result;
			}
		}

		[SpecialName]
		internal static string GenerateId()
		{
			// The returned resource string is used as the encoding argument of the XML
			// declaration, not as an identifier of any node.
			string result = Resources.ResourceStrings.GetString(10);
			return result;
		}

		/// <summary>
		/// The attribute is created from the node's owner document, which XmlAttributeCollection
		/// requires; Append replaces any existing attribute of the same name.
		/// </summary>
		internal void SetAttribute(XmlNode node, string name, string value)
		{
			XmlAttribute xmlAttribute = (XmlAttribute)CreateAttribute3(GetOwnerDocument(node), name);
			xmlAttribute.Value = value;
			((XmlAttributeCollection)GetAttributes(node)).Append(xmlAttribute);
		}

		internal XmlNode AppendChildElement(XmlNode parent, string name)
		{
			XmlNode xmlNode = (XmlNode)CreateElement2(GetOwnerDocument(parent), name);
			parent.AppendChild(xmlNode);
			return xmlNode;
		}

		/// <summary>
		/// A null or empty value yields a document holding only the declaration and an empty root;
		/// otherwise the root gets one child element whose attribute named AppSettings.Name carries
		/// the value.
		/// </summary>
		internal XmlDocument BuildDocument(string value)
		{
			XmlDocument xmlDocument = new XmlDocument();
			// The standalone argument is null, so the declaration omits the standalone part.
			AppendChild2(xmlDocument, CreateXmlDeclaration2(xmlDocument, GetVersion(), GetId(), null));
			XmlNode rootNode = xmlDocument.CreateElement((string)GetRootName());
			AppendChild2(xmlDocument, rootNode);
			// The null test must come first, because GetLength casts and reads Length and would
			// throw on null.
			bool hasValue = value != null && GetLength(value) > 0;
			if (hasValue)
			{
				XmlNode childNode = (XmlNode)CreateElement2(xmlDocument, GetChildName());
				AppendChild2(rootNode, childNode);
				XmlAttribute xmlAttribute = (XmlAttribute)CreateAttribute3(xmlDocument, AppSettings.Name);
				xmlAttribute.Value = value;
				AppendAttribute(GetAttributes(childNode), xmlAttribute);
			}
			return xmlDocument;
		}

		/// <summary>
		/// Always creates rather than looks up. The document must still be empty, since an
		/// XmlDocument accepts only one declaration and one document element and AppendChild throws
		/// on a second.
		/// </summary>
		internal XmlNode GetOrCreateElement(XmlDocument document, string name)
		{
			AppendChild2(document, CreateXmlDeclaration2(document, GetVersion(), GenerateId(), null));
			XmlNode xmlNode = (XmlNode)CreateElement2(document, name);
			document.AppendChild(xmlNode);
			return xmlNode;
		}

		/// <summary>
		/// Name is read without a null check, and Id, main value, source value and type are parsed
		/// with int.Parse and Platform.Parse outside any try. A missing or non-numeric one of these
		/// throws out of the method and leaves the entry partly filled.
		/// </summary>
		internal void LoadEntry(EntryItem entry, XmlNode node, EntryNameProvider names)
		{
			entry.Node = node;
			entry.m_Name = (string)GetNodeValue(GetNamedAttribute(node.Attributes, XmlAttributeNames.Name));
			entry.Id = ParseInt(GetNodeValue(GetNamedAttribute(GetAttributes(node), GetIdAttributeName())));
			entry.MainValue = int.Parse((string)GetNodeValue(GetNamedAttribute(node.Attributes, GetValueAttributeName())));
			entry.SourceValue = ParseInt(GetNodeValue(GetNamedAttribute(node.Attributes, GetSourceAttributeName())));
			entry.Kind = Platform.Parse(GetNodeValue(node.Attributes[XmlAttributeNames.Type]));
			try
			{
				// Resets the long name first, so an entry without the attribute, or one whose read
				// throws, ends with an empty long name rather than an earlier value.
				SetText(entry, "");
				bool hasLongName = GetNamedAttribute(GetAttributes(node), GetLnName()) != null
					&& GetNodeValue(GetNamedAttribute(GetAttributes(node), XmlAttributeNames.LN)) != null;
				if (hasLongName)
				{
					SetText(entry, GetNodeValue(GetNamedAttribute(GetAttributes(node), GetLnName())));
				}
			}
			catch
			{
				SetText(entry, "");
			}
			bool hasDays = GetNamedAttribute(GetAttributes(node), GetDaysName()) != null
				&& ((XmlNode)GetNamedAttribute(GetAttributes(node), GetDaysName())).Value != null
				&& GetLength(GetNodeValue(GetNamedAttribute(GetAttributes(node), XmlAttributeNames.Days))) > 0;
			if (hasDays)
			{
				entry.Days = ParseInt(GetNodeValue(GetNamedAttribute(GetAttributes(node), GetDaysName())));
				// Zero or negative days on an entry of the default kind become 30. For example,
				// days "0" with the default kind gives 30, and days "-5" with any other kind stays
				// -5.
				if (entry.Kind == Platform.GetDefaultKind() && entry.Days <= 0)
				{
					entry.Days = 30;
				}
			}
			bool hasRt = GetNamedAttribute(GetAttributes(node), XmlAttributeNames.RT) != null
				&& GetNodeValue(GetNamedAttribute(GetAttributes(node), GetRtName())) != null
				&& GetLength(GetNodeValue(((XmlAttributeCollection)GetAttributes(node))[(string)GetRtName()])) > 0;
			if (hasRt)
			{
				// A non-numeric value is swallowed here and Rt keeps whatever the entry held
				// before.
				try
				{
					entry.Rt = ParseInt(GetNodeValue(GetNamedAttribute(GetAttributes(node), GetRtName())));
				}
				catch
				{
				}
			}
			// -1 stays when the users attribute is absent or fails to parse; a present but empty
			// attribute gives 1; otherwise the parsed number is used.
			int users = -1;
			bool hasUsers = ((XmlAttributeCollection)GetAttributes(node))[(string)GetUsersName()] != null
				&& GetNodeValue(GetNamedAttribute(GetAttributes(node), XmlAttributeNames.Users)) != null;
			if (hasUsers)
			{
				try
				{
					bool hasUsersText = ((string)GetNodeValue(GetNamedAttribute(GetAttributes(node), GetUsersName()))).Length > 0;
					users = hasUsersText ? ParseInt(GetNodeValue(GetNamedAttribute(GetAttributes(node), XmlAttributeNames.Users))) : 1;
				}
				catch
				{
				}
			}
			bool hasReact = GetNamedAttribute(GetAttributes(node), XmlNames.React) != null
				&& GetNodeValue(GetNamedAttribute(GetAttributes(node), GetReactName())) != null;
			if (hasReact)
			{
				entry.React = (string)GetNodeValue(GetNamedAttribute(GetAttributes(node), GetReactName()));
			}
			// Dates are read only when both the group and set attributes exist; a parse failure
			// here is not caught.
			bool hasDates = GetNamedAttribute(GetAttributes(node), GetGroupName()) != null
				&& GetNamedAttribute(node.Attributes, GetSetName()) != null;
			if (hasDates)
			{
				SetStartDate(entry, ParseDate(dateParser, GetNodeValue(GetNamedAttribute(GetAttributes(node), GetGroupName()))));
				SetEndDate(entry, ParseDate(dateParser, ((XmlNode)GetNamedAttribute(GetAttributes(node), GetSetName())).Value));
			}
			// Each base value is reset to 0 before its attribute is read. If parsing the base id
			// throws, the catch skips the later resets, so the base main and source values keep
			// their earlier values.
			try
			{
				entry.BaseId = 0;
				bool hasBaseId = GetNamedAttribute(node.Attributes, GetIdName()) != null
					&& GetNodeValue(node.Attributes[(string)GetIdName()]) != null;
				if (hasBaseId)
				{
					entry.BaseId = int.Parse((string)GetNodeValue(GetNamedAttribute(node.Attributes, XmlValueNames.BID)));
				}
				entry.BaseMainValue = 0;
				bool hasBaseMainValue = GetNamedAttribute(GetAttributes(node), XmlValueNames.BMV) != null
					&& GetNodeValue(GetNamedAttribute(GetAttributes(node), XmlValueNames.BMV)) != null;
				if (hasBaseMainValue)
				{
					entry.BaseMainValue = int.Parse((string)GetNodeValue(GetNamedAttribute(GetAttributes(node), XmlValueNames.BMV)));
				}
				entry.BaseSourceValue = 0;
				bool hasBaseSourceValue = GetNamedAttribute(node.Attributes, GetBsvName()) != null
					&& ((XmlNode)GetNamedAttribute(node.Attributes, GetBsvName())).Value != null;
				if (hasBaseSourceValue)
				{
					entry.BaseSourceValue = ParseInt(((XmlNode)GetNamedAttribute(GetAttributes(node), GetBsvName())).Value);
				}
			}
			catch
			{
			}
			entry.Users = users;
			// Users count only for entries with no base id. For example, BaseId 0 and Users 3 give
			// 3, and BaseId 7 gives 0.
			entry.EffectiveUsers = entry.BaseId == 0 ? entry.Users : 0;
			entry.HasChildren = HasChildren(node);
			if (!entry.HasChildren)
			{
				return;
			}
			// Every child node is treated as an element carrying id, main value and source value
			// attributes; a missing one throws from the cast or the parse.
			for (int index = 0; index < GetCount(GetChildNodes(node)); index++)
			{
				EntryItem child = new EntryItem();
				child.Parent = entry;
				child.Node = (XmlNode)GetChildNode(node.ChildNodes, index);
				child.Id = ParseInt(GetNodeValue(((XmlAttributeCollection)GetAttributes(GetChildNode(GetChildNodes(node), index)))[(string)GetIdAttributeName()]));
				child.MainValue = ParseInt(((XmlAttributeCollection)GetAttributes(GetChildNode(node.ChildNodes, index)))[(string)GetValueAttributeName()].Value);
				child.SourceValue = ParseInt(GetNodeValue(GetNamedAttribute(GetAttributes(((XmlNodeList)GetChildNodes(node))[index]), GetSourceAttributeName())));
				// A child's name comes from the name provider by its id, not from a name attribute
				// on the child node.
				child.m_Name = (string)GetEntryAt(names, child.Id);
				// Children copy the parent's start and end dates, which were set just above only
				// when the parent had both date attributes.
				SetStartDate(child, GetFirstDate(entry));
				SetEndDate(child, GetLastDate(entry));
				// Kind is parsed from the parent node's type attribute, so every child shares the
				// parent's kind.
				child.Kind = ParseKind(((XmlAttributeCollection)GetAttributes(node))[(string)GetTypeName()].Value);
				entry.Children.Add(child);
			}
		}

		internal static object GetOwnerDocument(object node) => ((XmlNode)node).OwnerDocument;

		internal static object CreateAttribute3(object document, object name) => ((XmlDocument)document).CreateAttribute((string)name);

		internal static object GetAttributes(object node) => ((XmlNode)node).Attributes;

		internal static object CreateElement2(object document, object name) => ((XmlDocument)document).CreateElement((string)name);

		internal static object GetVersion()
		{
			return Version;
		}

		internal static object GetId()
		{
			return GenerateId();
		}

		internal static object CreateXmlDeclaration2(object document, object version, object encoding, object standalone) => ((XmlDocument)document).CreateXmlDeclaration((string)version, (string)encoding, (string)standalone);

		internal static object AppendChild2(object parent, object child) => ((XmlNode)parent).AppendChild((XmlNode)child);

		internal static object GetRootName()
		{
			return AppSettings.GetRootName();
		}

		internal static int GetLength(object text) => ((string)text).Length;

		internal static object GetChildName()
		{
			return AppSettings.GetChildName();
		}

		internal static object AppendAttribute(object attributes, object attribute) => ((XmlAttributeCollection)attributes).Append((XmlAttribute)attribute);

		/// <summary>
		/// Returns null when the collection has no attribute of that name, which is what
		/// LoadEntry's presence checks rely on.
		/// </summary>
		internal static object GetNamedAttribute(object attributes, object name) => ((XmlAttributeCollection)attributes)[(string)name];

		internal static object GetNodeValue(object node) => ((XmlNode)node).Value;

		internal static object GetIdAttributeName()
		{
			return XmlValueNames.ID;
		}

		/// <summary>
		/// int.Parse throws ArgumentNullException on null and FormatException or OverflowException
		/// on bad text, so callers wrap optional reads in try blocks.
		/// </summary>
		internal static int ParseInt(object text)
		{
			return int.Parse((string)text);
		}

		internal static object GetValueAttributeName()
		{
			return XmlValueNames.MV;
		}

		internal static object GetSourceAttributeName()
		{
			return XmlValueNames.SV;
		}

		internal static void SetText(object entry, object text) => ((EntryBase)entry).SetLongName((string)text);

		internal static object GetLnName()
		{
			return XmlAttributeNames.LN;
		}

		internal static object GetDaysName()
		{
			return XmlAttributeNames.Days;
		}

		internal static object GetRtName()
		{
			return XmlAttributeNames.RT;
		}

		internal static object GetUsersName()
		{
			return XmlAttributeNames.Users;
		}

		internal static object GetReactName()
		{
			return XmlNames.React;
		}

		internal static object GetGroupName()
		{
			return XmlAttributeNames.GetGroup();
		}

		internal static object GetSetName()
		{
			return XmlAttributeNames.GetSet();
		}

		/// <summary>
		/// Throws InvalidCastException if the parser object is not an HttpDateParser, including
		/// when it is null? No: a null parser casts to null and the Parse call then throws
		/// NullReferenceException.
		/// </summary>
		internal static DateTime ParseDate(object parser, object text) => ((HttpDateParser)parser).Parse((string)text);

		internal static void SetStartDate(object entry, DateTime date) => ((EntryBase)entry).SetStartDate(date);

		internal static void SetEndDate(object entry, DateTime date) => ((EntryBase)entry).SetEndDate(date);

		internal static object GetIdName()
		{
			return XmlValueNames.BID;
		}

		internal static object GetBsvName()
		{
			return XmlValueNames.BSV;
		}

		/// <summary>
		/// True for any child node, including text or comment nodes, which LoadEntry's loop then
		/// treats as elements.
		/// </summary>
		internal static bool HasChildren(object node) => ((XmlNode)node).HasChildNodes;

		internal static object GetChildNode(object nodes, int index) => ((XmlNodeList)nodes)[index];

		internal static object GetChildNodes(object node) => ((XmlNode)node).ChildNodes;

		internal static object GetEntryAt(object provider, int index) => ((EntryNameProvider)provider).GetName(index);

		internal static DateTime GetFirstDate(object entry) => ((EntryBase)entry).GetStartDate();

		internal static DateTime GetLastDate(object entry) => ((EntryBase)entry).GetEndDate();

		internal static object GetTypeName()
		{
			return XmlAttributeNames.Type;
		}

		/// <summary>
		/// Same parsing as the Platform.Parse call LoadEntry uses for the parent's kind, so parent
		/// and child kinds come from the same conversion.
		/// </summary>
		internal static int ParseKind(object text)
		{
			return Platform.Parse(text);
		}

		internal static int GetCount(object nodes) => ((XmlNodeList)nodes).Count;
	}
}

/*
 * Builds XML request documents, sends them through talveNia.talveNiaAccess.Call and turns the XML
 * replies into integer result codes, updated CardEntry records or text. Each operation first calls
 * CreateRequest, or CreateRecordRequest to add one child element per record, then saves the
 * document to a memory stream and passes it to Call. Call copies the reply bytes into a second
 * stream and rewinds it, so that the caller or CheckResponse can load it as XML. All element and
 * attribute names come from ResourceStrings.StringTable by index. The static serverMessage field
 * is shared: SendCommandWithMode overwrites it from replies, and MapResultText hands it out for
 * codes 101 to 104 and 110 to 112.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using CardModels;
using talveNia;

namespace App.RemoteClient;

internal class RemoteXmlClient
{
	/// <summary>
	/// Text that MapResultText returns for the server result codes. The constructor resets it to
	/// string-table entry 2, and SendCommandWithMode replaces it with the message from a reply.
	/// Because it is static, all callers and instances share one value.
	/// </summary>
	private static string serverMessage;

	private static string Version
	{
		get
		{
			return ResourceStrings.StringTable.GetString(140);
		}
	}

	[SpecialName]
	private static string Encoding()
	{
		return ResourceStrings.StringTable.GetString(150);
	}

	[SpecialName]
	private static string ErrorText()
	{
		return ResourceStrings.StringTable.GetString(164);
	}

	[SpecialName]
	private static string NegativeResultText()
	{
		return ResourceStrings.StringTable.GetString(214);
	}

	[SpecialName]
	private static string InvalidResponseText()
	{
		return ResourceStrings.StringTable.GetString(246);
	}

	[SpecialName]
	private static string UnknownResultText()
	{
		return ResourceStrings.StringTable.GetString(306);
	}

	[SpecialName]
	private static string RejectedText()
	{
		return ResourceStrings.StringTable.GetString(354);
	}

	/// <summary>
	/// Result codes used across the class are 0 for success, 1 for error (also used for an empty
	/// reply or unloadable XML), 2 for invalid reply content, 4 for a reply whose command attribute
	/// does not match, and -1, which has its own text.
	/// </summary>
	[SpecialName]
	private static int ResultNegative()
	{
		return -1;
	}

	[SpecialName]
	private static int ResultOk()
	{
		return 0;
	}

	[SpecialName]
	private static int ResultError()
	{
		return 1;
	}

	[SpecialName]
	private static int ResultInvalidResponse()
	{
		return 2;
	}

	[SpecialName]
	private static int ResultRejected()
	{
		return 4;
	}

	/// <summary>
	/// Server-derived codes come only from SendCommandWithMode, which adds 100 to a positive server
	/// value, so a reply value of 1 becomes 101 and 10 becomes 110.
	/// </summary>
	[SpecialName]
	private static int ServerResult101()
	{
		return 101;
	}

	[SpecialName]
	private static int ServerResult102()
	{
		return 102;
	}

	[SpecialName]
	private static int ServerResult103()
	{
		return 103;
	}

	[SpecialName]
	private static int ServerResult104()
	{
		return 104;
	}

	[SpecialName]
	private static int ServerResult110()
	{
		return 110;
	}

	[SpecialName]
	private static int ServerResult111()
	{
		return 111;
	}

	[SpecialName]
	private static int ServerResult112()
	{
		return 112;
	}

	/// <summary>
	/// Because the static serverMessage is set here, constructing any instance clears text stored
	/// by an earlier SendCommandWithMode call.
	/// </summary>
	internal RemoteXmlClient()
	{
		serverMessage = ResourceStrings.StringTable.GetString(2);
	}

	/// <summary>
	/// Chooses display text by comparing code against each constant in turn. All seven server codes
	/// share the latest reply message, so code 103 yields whatever serverMessage holds. Any other
	/// value, including 0 and gaps such as 105, falls through to UnknownResultText.
	/// </summary>
	internal static void MapResultText(ref string text, int code)
	{
		if (code == ResultNegative())
		{
			text = NegativeResultText();
		}
		else if (code == ResultError())
		{
			text = ErrorText();
		}
		else if (code == ResultInvalidResponse())
		{
			text = InvalidResponseText();
		}
		else if (code == ResultRejected())
		{
			text = RejectedText();
		}
		else if (code == ServerResult101())
		{
			text = serverMessage;
		}
		else if (code == ServerResult102())
		{
			text = serverMessage;
		}
		else if (code == ServerResult103())
		{
			text = serverMessage;
		}
		else if (code == ServerResult104())
		{
			text = serverMessage;
		}
		else if (code == ServerResult110())
		{
			text = serverMessage;
		}
		else if (code == ServerResult111())
		{
			text = serverMessage;
		}
		else if (code == ServerResult112())
		{
			text = serverMessage;
		}
		else
		{
			text = UnknownResultText();
		}
	}

	/// <summary>
	/// Sends the records' identifying fields and writes the reply's per-record fields back into the
	/// same list by position, so the i-th reply element updates records[i]. The return value
	/// reflects only Call; the reply content never changes it.
	/// </summary>
	internal static int UploadAndUpdateRecords(List<CardEntry> records)
	{
		int num = ResultOk();
		XmlDocument msXml = CreateRecordRequest(ResourceStrings.StringTable.GetString(416), records);
		MemoryStream memoryStream = new MemoryStream();
		msXml.Save(memoryStream);
		MemoryStream memoryStream2 = new MemoryStream();
		// The result of Call is returned, and parsing is skipped when it fails, because the reply
		// stream is then empty.
		num = Call(memoryStream, ref memoryStream2);
		if (num != 0)
		{
			return num;
		}
		XmlDocument xmlDocument = new XmlDocument();
		// The load is outside any try, so reply XML that cannot be parsed propagates as an
		// exception to the caller.
		xmlDocument.Load(memoryStream2);
		XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(ResourceStrings.StringTable.GetString(424));
		// If the reply lacks the container element, no record is touched and the method still
		// returns success.
		if (xmlNode != null)
		{
			XmlNodeList xmlNodeList = xmlNode.SelectNodes(ResourceStrings.StringTable.GetString(430));
			for (int i = 0; i < xmlNodeList.Count; i++)
			{
				try
				{
					// Status, SubStatus, Label and the name are required. A missing attribute or a
					// non-numeric value throws, and the record is then marked with
					// CardEntry.GetStatusCode3() and the error text. Fields assigned before the
					// throw keep their new values.
					records[i].Status = int.Parse(xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(436)].Value);
					records[i].SubStatus = int.Parse(xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(444)].Value);
					records[i].Label = xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(452)].Value;
					records[i].m_Name = xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(460)].Value;
					try
					{
						// Description and Comment are optional. A missing attribute makes the
						// indexer return null, so reading Value throws, and this inner catch
						// substitutes string-table entry 2 without marking the record as failed.
						records[i].Description = xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(468)].Value;
					}
					catch
					{
						records[i].Description = ResourceStrings.StringTable.GetString(2);
					}
					try
					{
						records[i].Comment = xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(476)].Value;
					}
					catch
					{
						records[i].Comment = ResourceStrings.StringTable.GetString(2);
					}
					continue;
				}
				catch
				{
					records[i].Status = CardEntry.GetStatusCode3();
					records[i].Label = ErrorText();
					continue;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Sends a record request with an extra attribute chosen by level, then reads a numeric result
	/// and a message from the reply. The while(true) loop runs once, and each break leaves it with
	/// the current code.
	/// </summary>
	internal static int SendCommandWithMode(List<CardEntry> records, int level)
	{
		int num = ResultOk();
		while (true)
		{
			XmlDocument xmlDocument = CreateRecordRequest(ResourceStrings.StringTable.GetString(484), records);
			XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(ResourceStrings.StringTable.GetString(424));
			XmlAttribute xmlAttribute = xmlDocument.CreateAttribute(ResourceStrings.StringTable.GetString(494));
			// Level one and level two each get their own attribute value; any other level gets a
			// third value.
			if (level == CardReading.CardReader.GetLevelOne())
			{
				xmlAttribute.Value = ResourceStrings.StringTable.GetString(504);
			}
			else if (level == CardReading.CardReader.GetLevelTwo())
			{
				xmlAttribute.Value = ResourceStrings.StringTable.GetString(424);
			}
			else
			{
				xmlAttribute.Value = ResourceStrings.StringTable.GetString(510);
			}
			xmlNode.Attributes.Append(xmlAttribute);
			MemoryStream memoryStream = new MemoryStream();
			xmlDocument.Save(memoryStream);
			MemoryStream memoryStream2 = new MemoryStream();
			num = Call(memoryStream, ref memoryStream2);
			if (num != 0)
			{
				break;
			}
			XmlDocument xmlDocument2 = new XmlDocument();
			xmlDocument2.Load(memoryStream2);
			xmlNode = xmlDocument2.DocumentElement.SelectSingleNode(ResourceStrings.StringTable.GetString(424));
			// A reply without the container element counts as invalid content (2).
			if (xmlNode == null)
			{
				num = 2;
				break;
			}
			try
			{
				// A present, non-empty result value is parsed, and a positive value v becomes 100
				// + v, so 3 becomes 103. Zero stays success, and a negative value passes through
				// unchanged. An empty value gives 2, and a missing attribute or non-numeric text
				// throws into the catch, which also gives 2.
				if (xmlNode.Attributes[ResourceStrings.StringTable.GetString(516)].Value != null && xmlNode.Attributes[ResourceStrings.StringTable.GetString(516)].Value.Length > 0)
				{
					num = int.Parse(xmlNode.Attributes[ResourceStrings.StringTable.GetString(516)].Value);
					if (num > 0)
					{
						num += 100;
					}
				}
				else
				{
					num = 2;
				}
				// The message attribute is required even after a good result. When it is empty,
				// the code becomes 2, replacing any parsed result such as 103, and serverMessage
				// keeps its old text.
				if (xmlNode.Attributes[ResourceStrings.StringTable.GetString(526)].Value != null && xmlNode.Attributes[ResourceStrings.StringTable.GetString(526)].Value.Length > 0)
				{
					serverMessage = xmlNode.Attributes[ResourceStrings.StringTable.GetString(526)].Value;
				}
				else
				{
					num = 2;
				}
			}
			catch
			{
				num = 2;
			}
			break;
		}
		return num;
	}

	/// <summary>
	/// Sends the records' identifying fields and reduces the reply to a code through CheckResponse.
	/// Unlike UploadAndUpdateRecords, nothing from the reply is copied back into records.
	/// </summary>
	internal static int SubmitRecords(List<CardEntry> records)
	{
		int num = ResultOk();
		XmlDocument msXml = CreateRecordRequest(ResourceStrings.StringTable.GetString(536), records);
		MemoryStream memoryStream = new MemoryStream();
		msXml.Save(memoryStream);
		MemoryStream msReturn = new MemoryStream();
		while (true)
		{
			num = Call(memoryStream, ref msReturn);
			if (num != 0)
			{
				break;
			}
			num = CheckResponse(msReturn);
			if (num != 0)
			{
				break;
			}
			break;
		}
		return num;
	}

	/// <summary>
	/// This method, RequestStatusB and the two Send...Command methods share one flow: they return
	/// Call's code when it is non-zero, and otherwise CheckResponse's code. They differ only in the
	/// command entry and in the extra numeric attribute of the command methods.
	/// </summary>
	internal static int RequestStatusA()
	{
		int num = ResultOk();
		XmlDocument msXml = CreateRequest(ResourceStrings.StringTable.GetString(544));
		MemoryStream memoryStream = new MemoryStream();
		msXml.Save(memoryStream);
		MemoryStream msReturn = new MemoryStream();
		while (true)
		{
			num = Call(memoryStream, ref msReturn);
			if (num != 0)
			{
				break;
			}
			num = CheckResponse(msReturn);
			if (num != 0)
			{
				break;
			}
			break;
		}
		return num;
	}

	/// <summary>
	/// Same flow as RequestStatusA, with a different command entry.
	/// </summary>
	internal static int RequestStatusB()
	{
		int num = ResultOk();
		XmlDocument msXml = CreateRequest(ResourceStrings.StringTable.GetString(550));
		MemoryStream memoryStream = new MemoryStream();
		msXml.Save(memoryStream);
		MemoryStream msReturn = new MemoryStream();
		while (true)
		{
			num = Call(memoryStream, ref msReturn);
			if (num != 0)
			{
				break;
			}
			num = CheckResponse(msReturn);
			if (num != 0)
			{
				break;
			}
			break;
		}
		return num;
	}

	/// <summary>
	/// Adds value as a decimal string attribute on the container element before sending.
	/// </summary>
	internal static int SendNumericCommand(int value)
	{
		int num = ResultOk();
		XmlDocument xmlDocument = CreateRequest(ResourceStrings.StringTable.GetString(556));
		XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(ResourceStrings.StringTable.GetString(424));
		XmlAttribute xmlAttribute = xmlDocument.CreateAttribute(ResourceStrings.StringTable.GetString(504));
		xmlAttribute.Value = value.ToString();
		xmlNode.Attributes.Append(xmlAttribute);
		MemoryStream memoryStream = new MemoryStream();
		xmlDocument.Save(memoryStream);
		MemoryStream msReturn = new MemoryStream();
		while (true)
		{
			num = Call(memoryStream, ref msReturn);
			if (num != 0)
			{
				break;
			}
			num = CheckResponse(msReturn);
			if (num != 0)
			{
				break;
			}
			break;
		}
		return num;
	}

	/// <summary>
	/// Identical to SendNumericCommand except for the command entry.
	/// </summary>
	internal static int SendSecondaryCommand(int value)
	{
		int num = ResultOk();
		XmlDocument xmlDocument = CreateRequest(ResourceStrings.StringTable.GetString(564));
		XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(ResourceStrings.StringTable.GetString(424));
		XmlAttribute xmlAttribute = xmlDocument.CreateAttribute(ResourceStrings.StringTable.GetString(504));
		xmlAttribute.Value = value.ToString();
		xmlNode.Attributes.Append(xmlAttribute);
		MemoryStream memoryStream = new MemoryStream();
		xmlDocument.Save(memoryStream);
		MemoryStream msReturn = new MemoryStream();
		while (true)
		{
			num = Call(memoryStream, ref msReturn);
			if (num != 0)
			{
				break;
			}
			num = CheckResponse(msReturn);
			if (num != 0)
			{
				break;
			}
			break;
		}
		return num;
	}

	/// <summary>
	/// Reads an integer and a message from the reply. text is cleared only after Call succeeds, so
	/// if Call fails, both ref arguments keep what the caller passed.
	/// </summary>
	internal static int ReceiveValueAndText(ref int value, ref string text)
	{
		int num = ResultOk();
		XmlDocument msXml = CreateRequest(ResourceStrings.StringTable.GetString(572));
		MemoryStream memoryStream = new MemoryStream();
		msXml.Save(memoryStream);
		MemoryStream msReturn = new MemoryStream();
		while (true)
		{
			num = Call(memoryStream, ref msReturn);
			if (num != 0)
			{
				break;
			}
			text = "";
			// A missing element or attribute, or a non-numeric value, returns 1 with the error
			// text. value may already be set if only the message attribute was missing.
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(msReturn);
				XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(ResourceStrings.StringTable.GetString(424));
				value = int.Parse(xmlNode.Attributes[ResourceStrings.StringTable.GetString(582)].Value);
				text = xmlNode.Attributes[ResourceStrings.StringTable.GetString(526)].Value;
			}
			catch
			{
				num = 1;
				text = ErrorText();
			}
			break;
		}
		return num;
	}

	/// <summary>
	/// Appends one new CardEntry per reply element to the caller's list and keeps existing entries,
	/// so calling twice without clearing the list adds the entries twice. records must already be a
	/// list, because entries are added to it directly.
	/// </summary>
	internal static int LoadRecords(ref List<CardEntry> records)
	{
		int num = ResultOk();
		XmlDocument msXml = CreateRequest(ResourceStrings.StringTable.GetString(588));
		MemoryStream memoryStream = new MemoryStream();
		msXml.Save(memoryStream);
		MemoryStream memoryStream2 = new MemoryStream();
		num = Call(memoryStream, ref memoryStream2);
		if (num != 0)
		{
			return num;
		}
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.Load(memoryStream2);
		XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(ResourceStrings.StringTable.GetString(424));
		if (xmlNode != null)
		{
			XmlNodeList xmlNodeList = xmlNode.SelectNodes(ResourceStrings.StringTable.GetString(430));
			if (xmlNodeList != null)
			{
				for (int i = 0; i < xmlNodeList.Count; i++)
				{
					// The entry is added before parsing, so an element that fails still appears,
					// marked with CardEntry.GetStatusCode3() and the error text, while its other
					// fields stay as constructed.
					CardEntry entry = new CardEntry(0, 0, 0);
					records.Add(entry);
					try
					{
						int serial = int.Parse(xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(598)].Value);
						int channel = int.Parse(xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(606)].Value);
						int address = int.Parse(xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(614)].Value);
						int num2 = int.Parse(xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(436)].Value);
						int num3 = int.Parse(xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(444)].Value);
						string label = xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(452)].Value;
						string m_Name = xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(460)].Value;
						string value = ResourceStrings.StringTable.GetString(2);
						try
						{
							value = xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(468)].Value;
						}
						catch
						{
							value = ResourceStrings.StringTable.GetString(2);
						}
						string value2 = ResourceStrings.StringTable.GetString(2);
						try
						{
							value2 = xmlNodeList[i].Attributes[ResourceStrings.StringTable.GetString(476)].Value;
						}
						catch
						{
							value2 = ResourceStrings.StringTable.GetString(2);
						}
						// Fields are assigned only after every required attribute has parsed, so a
						// bad element never leaves a mix of parsed and default values.
						entry.Serial = serial;
						entry.Channel = channel;
						entry.Address = address;
						entry.Status = num2;
						entry.SubStatus = num3;
						entry.Label = label;
						entry.m_Name = m_Name;
						entry.Description = value;
						entry.Comment = value2;
						continue;
					}
					catch
					{
						entry.Status = CardEntry.GetStatusCode3();
						entry.Label = ErrorText();
						continue;
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Modes 0, 1 and 2 add an attribute with one of three string-table values; any other mode
	/// sends the bare request. The reply is never inspected, so only Call's empty-reply check
	/// affects the result.
	/// </summary>
	internal static int SendModeSelection(int mode)
	{
		int num = ResultOk();
		XmlDocument xmlDocument = CreateRequest(ResourceStrings.StringTable.GetString(622));
		if (mode >= 0 && mode <= 2)
		{
			XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(ResourceStrings.StringTable.GetString(424));
			XmlAttribute xmlAttribute = xmlDocument.CreateAttribute(ResourceStrings.StringTable.GetString(632));
			switch (mode)
			{
			case 0:
				xmlAttribute.Value = ResourceStrings.StringTable.GetString(646);
				break;
			case 1:
				xmlAttribute.Value = ResourceStrings.StringTable.GetString(680);
				break;
			case 2:
				xmlAttribute.Value = ResourceStrings.StringTable.GetString(710);
				break;
			}
			xmlNode.Attributes.Append(xmlAttribute);
		}
		MemoryStream ms = new MemoryStream();
		xmlDocument.Save(ms);
		MemoryStream msReturn = new MemoryStream();
		num = Call(ms, ref msReturn);
		return num;
	}

	/// <summary>
	/// Appends one child element per record, in list order, carrying Serial, Channel and Address as
	/// decimal strings. An empty list yields a container with no children. UploadAndUpdateRecords
	/// relies on this order to match reply elements back to records.
	/// </summary>
	private static XmlDocument CreateRecordRequest(string command, List<CardEntry> records)
	{
		XmlDocument xmlDocument = CreateRequest(command);
		XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(ResourceStrings.StringTable.GetString(424));
		XmlAttribute xmlAttribute = null;
		for (int i = 0; i < records.Count; i++)
		{
			XmlNode xmlNode2 = xmlDocument.CreateNode(XmlNodeType.Element, ResourceStrings.StringTable.GetString(430), null);
			xmlNode.AppendChild(xmlNode2);
			xmlAttribute = xmlDocument.CreateAttribute(ResourceStrings.StringTable.GetString(598));
			xmlAttribute.Value = records[i].Serial.ToString();
			xmlNode2.Attributes.Append(xmlAttribute);
			xmlAttribute = xmlDocument.CreateAttribute(ResourceStrings.StringTable.GetString(606));
			xmlAttribute.Value = records[i].Channel.ToString();
			xmlNode2.Attributes.Append(xmlAttribute);
			xmlAttribute = xmlDocument.CreateAttribute(ResourceStrings.StringTable.GetString(614));
			xmlAttribute.Value = records[i].Address.ToString();
			xmlNode2.Attributes.Append(xmlAttribute);
		}
		return xmlDocument;
	}

	/// <summary>
	/// Every request has the same shape: an XML declaration built from Version and Encoding(), a
	/// root element, and one container element carrying the command attribute. Callers look the
	/// container up again by name to add attributes or children.
	/// </summary>
	private static XmlDocument CreateRequest(string command)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration(Version, Encoding(), null));
		xmlDocument.AppendChild(xmlDocument.CreateNode(XmlNodeType.Element, ResourceStrings.StringTable.GetString(760), null));
		XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, ResourceStrings.StringTable.GetString(424), null);
		xmlDocument.DocumentElement.AppendChild(xmlNode);
		XmlAttribute xmlAttribute = xmlDocument.CreateAttribute(ResourceStrings.StringTable.GetString(768));
		xmlAttribute.Value = command;
		xmlNode.Attributes.Append(xmlAttribute);
		return xmlDocument;
	}

	/// <summary>
	/// Reduces a reply to a code. It returns 1 if the reply fails to load or lacks the container
	/// element, and 0 if the command attribute is absent or equals the expected string-table value.
	/// Any other command value gives 4.
	/// </summary>
	private static int CheckResponse(MemoryStream response)
	{
		int num = ResultOk();
		while (true)
		{
			XmlDocument xmlDocument = new XmlDocument();
			try
			{
				xmlDocument.Load(response);
			}
			catch
			{
				num = 1;
			}
			if (num != 0)
			{
				break;
			}
			XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(ResourceStrings.StringTable.GetString(424));
			num = ((xmlNode == null) ? 1 : 0);
			if (num != 0)
			{
				break;
			}
			XmlAttribute xmlAttribute = xmlNode.Attributes[ResourceStrings.StringTable.GetString(768)];
			if (xmlAttribute == null)
			{
				break;
			}
			num = (xmlAttribute.Value.Equals(ResourceStrings.StringTable.GetString(774)) ? 0 : 4);
			break;
		}
		return num;
	}

	/// <summary>
	/// Sends the whole request buffer, writes the reply bytes into msRet and rewinds it to position
	/// 0, so the next XmlDocument.Load reads from the start. An empty reply array is reported as 1
	/// and leaves msRet untouched.
	/// </summary>
	internal static int Call(MemoryStream msCall, ref MemoryStream msRet)
	{
		int num = ResultOk();
		while (true)
		{
			byte[] array = talveNia.talveNiaAccess.Call(msCall.ToArray(), 100);
			num = ((array.Length != 0) ? 0 : 1);
			if (num != 0)
			{
				break;
			}
			msRet.Write(array, 0, array.Length);
			msRet.Position = 0L;
			break;
		}
		return num;
	}

	/// <summary>
	/// Passes the callback straight to talveNiaAccess.RegisterCallBackMethod; nothing in this class
	/// invokes it.
	/// </summary>
	internal static void RegisterCallback(CallBackMethod callback)
	{
		talveNia.talveNiaAccess.RegisterCallBackMethod(callback);
	}
}

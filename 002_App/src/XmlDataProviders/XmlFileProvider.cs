/*
 * Wraps one file-backed data store as an XML source of licence entries. Each read opens the
 * store's stream, rewinds it and parses it as an XmlDocument. Each write builds a new document
 * through RequestSender helpers, serialises it to a MemoryStream and saves that back to the store.
 * Most public operations share one shape: a gate check keyed by a string-table entry, the work
 * inside a try that logs and swallows every exception, and a closing call that always runs. The
 * entry list g6xk4bY5ue and the timestamp mJJkA12Sy0 are shared state that reads refill and writes
 * update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using JUXH04ma43jbeOiI9Sv;
using LmPEKDn7AbTxvYH2wA;
using OUSxoDPRj8ygGtuS55W;
using RawModel;
using Runtime2;
using Storage;
using THG8Pla6P5ktjdvykw6;
using Validation;
using a8If3GbRohlVh27mi4Z;
using sTflpkbWop6i8pq954s;

namespace XmlDataProviders;

internal class XmlFileProvider : pwiqOYPpYPuTu6jZn55.FetchStatus
{
	/// <summary>
	/// Holds the IDataStore passed to the constructor, typed as object, so every use casts it back.
	/// </summary>
	internal object source;

	/// <summary>
	/// Elapsed value recorded at the last refresh that passed the throttle; RefreshIfStale measures
	/// the next interval from it.
	/// </summary>
	internal TimeSpan cacheAge;

	private object validator;

	internal XmlFileProvider(ExpanderContext context, IDataStore store, LicenceFetcher fetcher, LicenceSettings settings, RequestInfo requestInfo, int mode)
		: base(context, fetcher, settings, requestInfo, mode)
	{
		Runtime3.Bootstrap2.Xbm4NnKzK1UWI();
		source = null;
		cacheAge = new TimeSpan(0L);
		validator = null;
		source = store;
		base.CpvkbfES21 = (CymF1UHdctxrqGYYaHo)2;
		// GetFileName is called on the store here, so a null store fails at construction rather
		// than on first use.
		validator = new MkGNAPbv8blmWvGjatn.gAuyTMb3VUbOV4lNH5f(context, ((IDataStore)source).GetFileName());
	}

	internal override List<IShape> GetEntries(string fileName)
	{
		// Only the store's own file name gets the cached list; any other name yields null, not an
		// empty list.
		if (fileName.Equals(((IDataStore)source).GetFileName()))
		{
			return g6xk4bY5ue;
		}
		return null;
	}

	protected override DateTime GetLastModified()
	{
		// Stays MinValue when the store has no stream, so callers see the earliest possible time.
		DateTime result = DateTime.MinValue;
		Stream stream = ((IDataStore)source).OpenStream();
		if (stream != null)
		{
			// The stream is rewound first because an earlier read may have left its position at
			// the end.
			stream.Seek(0L, SeekOrigin.Begin);
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(stream);
			result = ((RequestSender)y0jgzpAM1P).L7B9Tw0kfI(xmlDocument);
		}
		return result;
	}

	internal override string GetName()
	{
		return ((IDataStore)source).GetFileName();
	}

	internal override List<IShape> ReadEntriesSince(DateTime since)
	{
		// Clears the shared list in place, so the same list object is refilled and returned rather
		// than replaced.
		g6xk4bY5ue.Clear();
		HttpLicenceFetcher licenceFetcher = new HttpLicenceFetcher((ExpanderContext)n2CkaPPuD7);
		LicenceWriter licenceWriter = new LicenceWriter();
		Mkai3YmAACNEah09Pti.cCVPxmm4fh5IAX5IX8s timestampReader = new Mkai3YmAACNEah09Pti.cCVPxmm4fh5IAX5IX8s((ExpanderContext)n2CkaPPuD7);
		bool flag = true;
		try
		{
			if (a01gRZJ5R7(StringTable.StringTable.nnE0oHTT89(29160)))
			{
				Stream stream = ((IDataStore)source).OpenStream();
				if (stream != null)
				{
					stream.Seek(0L, SeekOrigin.Begin);
					XmlDocument xmlDocument = new XmlDocument();
					xmlDocument.Load(stream);
					// A null result leaves the list empty but still lets the timestamp update.
					List<IShape> list = licenceFetcher.fLNvTcsZIi(xmlDocument, 2, F6uk6nBYdH, (IValidator)validator);
					if (list != null)
					{
						g6xk4bY5ue.AddRange(list);
					}
					mJJkA12Sy0 = timestampReader.CtvjacVL99(xmlDocument);
				}
				// These writer calls run even when the store had no stream, using the empty list
				// and the previous timestamp.
				licenceWriter.kTO9gw3cMi(g6xk4bY5ue, since, mJJkA12Sy0);
				licenceWriter.tLe9c9I7x5(g6xk4bY5ue);
			}
		}
		catch (AbandonedMutexException ex)
		{
			// Both catch clauses only log, so the list is returned even after a failure, possibly
			// partly filled.
			n2CkaPPuD7?.eVqTLFaUCo(106002, StringTable.StringTable.nnE0oHTT89(1072) + ex.Message);
		}
		catch (Exception ex2)
		{
			n2CkaPPuD7?.eVqTLFaUCo(106003, StringTable.StringTable.nnE0oHTT89(1072) + ex2.Message);
		}
		// flag is never cleared, so this closing call runs after every attempt, failed or not.
		if (flag)
		{
			gZMgXxxEAl(StringTable.StringTable.nnE0oHTT89(29176));
		}
		return g6xk4bY5ue;
	}

	internal override void StoreNodes(XmlNodeList nodes)
	{
		bool flag = true;
		try
		{
			if (a01gRZJ5R7(StringTable.StringTable.nnE0oHTT89(29192)))
			{
				n2CkaPPuD7?.eVqTLFaUCo(106006, "");
				Stream stream = (Stream)OpenSource(source);
				XmlDocument xmlDocument = null;
				XmlDocument xmlDocument2 = null;
				if (stream != null)
				{
					SeekStream(stream, 0L, SeekOrigin.Begin);
					xmlDocument = new XmlDocument();
					LoadDocument(xmlDocument, stream);
					// A non-empty list first rewrites the loaded document through ytA9GdhrGf. An
					// empty list keeps the document as loaded.
					List<string> list = D1TgIMUu5R();
					if (CountItems(list) > 0)
					{
						XmlDocument xmlDocument3 = ((RequestSender)y0jgzpAM1P).ytA9GdhrGf(list, xmlDocument, 1, "");
						xmlDocument = xmlDocument3;
					}
				}
				// With no stream, a null document is passed in. The output document comes back
				// through the ref argument and is what gets saved.
				mJJkA12Sy0 = ((RequestSender)y0jgzpAM1P).Kd79UCBUEd(nodes, 1, xmlDocument, ref xmlDocument2);
				MemoryStream memoryStream = new MemoryStream();
				// The whole document is serialised to memory and handed to the store in one save
				// call.
				xmlDocument2.Save(memoryStream);
				((IDataStore)source).Save(memoryStream);
				// Unlike in ApplyNodes, this call sits inside the gated block, so it is skipped
				// when the gate check fails.
				t0OgWtEJbO();
			}
		}
		catch (AbandonedMutexException ex)
		{
			if (n2CkaPPuD7 != null)
			{
				LogError(n2CkaPPuD7, 106007, ConcatText(GetText(1072), ex.Message));
			}
		}
		catch (Exception ex2)
		{
			if (n2CkaPPuD7 != null)
			{
				LogError(n2CkaPPuD7, 106008, ConcatText(GetText(1072), GetExceptionMessage(ex2)));
			}
		}
		if (flag)
		{
			gZMgXxxEAl(StringTable.StringTable.nnE0oHTT89(29208));
		}
	}

	internal override void ApplyNodes(XmlNodeList nodes)
	{
		bool flag = true;
		try
		{
			if (a01gRZJ5R7(StringTable.StringTable.nnE0oHTT89(29224)))
			{
				n2CkaPPuD7?.eVqTLFaUCo(106011, "");
				Stream stream = ((IDataStore)source).OpenStream();
				XmlDocument xmlDocument = null;
				XmlDocument xmlDocument2 = null;
				if (stream != null)
				{
					SeekStream(stream, 0L, SeekOrigin.Begin);
					xmlDocument = new XmlDocument();
					xmlDocument.Load(stream);
					List<string> list = D1TgIMUu5R();
					if (CountItems(list) > 0)
					{
						xmlDocument = ((RequestSender)y0jgzpAM1P).ytA9GdhrGf(list, xmlDocument, 1, "");
					}
				}
				mJJkA12Sy0 = ((RequestSender)y0jgzpAM1P).CG09Vpvfee(nodes, 1, xmlDocument, ref xmlDocument2);
				MemoryStream memoryStream = new MemoryStream();
				// Any exception from saving a null output document is caught by the generic catch
				// and logged as 106013.
				SaveDocument(xmlDocument2, memoryStream);
				WriteToSource(source, memoryStream);
			}
			// Placed after the gated block, so it runs even when the gate check fails. Only an
			// exception skips it.
			t0OgWtEJbO();
		}
		catch (AbandonedMutexException ex)
		{
			if (n2CkaPPuD7 != null)
			{
				n2CkaPPuD7.eVqTLFaUCo(106012, (string)GetText(1072) + (string)GetExceptionMessage(ex));
			}
		}
		catch (Exception ex2)
		{
			if (n2CkaPPuD7 != null)
			{
				LogError(n2CkaPPuD7, 106013, (string)GetText(1072) + (string)GetExceptionMessage(ex2));
			}
		}
		if (flag)
		{
			gZMgXxxEAl(StringTable.StringTable.nnE0oHTT89(29240));
		}
	}

	internal override void CollectAttributeValues(XmlNodeList nodes)
	{
		bool flag = true;
		try
		{
			if (a01gRZJ5R7((string)GetText(29256)))
			{
				n2CkaPPuD7?.eVqTLFaUCo(106016, "");
				// With null or empty nodes nothing is written, but t0OgWtEJbO below still runs.
				if (nodes != null && CountNodes(nodes) > 0)
				{
					List<string> list = new List<string>();
					IEnumerator enumerator = (IEnumerator)GetNodeEnumerator(nodes);
					try
					{
						while (MoveNextNode(enumerator))
						{
							XmlNode xmlNode = (XmlNode)GetCurrentNode(enumerator);
							// A node lacking the attribute makes the indexer return null. Reading
							// its value then throws, and the whole call ends in the generic catch.
							list.Add((string)GetNodeValue(GetAttributeByName(GetAttributes(xmlNode), GetDefaultAttributeKey())));
						}
					}
					finally
					{
						// The XmlNodeList enumerator is disposed only if it implements
						// IDisposable.
						if (enumerator is IDisposable disposable)
						{
							DisposeObject(disposable);
						}
					}
					Stream stream = ((IDataStore)source).OpenStream();
					// The document is created before the null check, so a missing stream passes an
					// empty document rather than null.
					XmlDocument xmlDocument = new XmlDocument();
					if (stream != null)
					{
						SeekStream(stream, 0L, SeekOrigin.Begin);
						LoadDocument(xmlDocument, stream);
					}
					XmlDocument xmlDocument2 = null;
					mJJkA12Sy0 = ((RequestSender)y0jgzpAM1P).fM39Cgntt5(list, 1, xmlDocument, ref xmlDocument2);
					MemoryStream memoryStream = new MemoryStream();
					xmlDocument2.Save(memoryStream);
					WriteToSource(source, memoryStream);
				}
				t0OgWtEJbO();
			}
		}
		catch (AbandonedMutexException ex)
		{
			if (n2CkaPPuD7 != null)
			{
				LogError(n2CkaPPuD7, 106017, ConcatText(StringTable.StringTable.nnE0oHTT89(1072), ex.Message));
			}
		}
		catch (Exception ex2)
		{
			if (n2CkaPPuD7 != null)
			{
				LogError(n2CkaPPuD7, 106018, ConcatText(GetText(1072), GetExceptionMessage(ex2)));
			}
		}
		if (flag)
		{
			gZMgXxxEAl((string)GetText(29272));
		}
	}

	internal override void RefreshIfStale(bool force)
	{
		// Example: with cacheAge at 1 h, an elapsed value of 3 h gives 2 h, under the 4-hour
		// limit, so an unforced call returns. At 6 h it gives 5 h and proceeds.
		TimeSpan elapsed = GetElapsed(EfDkE4H37r);
		TimeSpan sinceRefresh = elapsed.Subtract(cacheAge);
		bool flag = true;
		if (!zNIkd2nY9J)
		{
			return;
		}
		if (!force && sinceRefresh.TotalHours < 4)
		{
			return;
		}
		// Recorded before the try, so a failed refresh still counts and delays the next unforced
		// one by four hours.
		cacheAge = elapsed;
		try
		{
			RequestSender requestSender = new RequestSender((ExpanderContext)n2CkaPPuD7);
			if (((RequestInfo)EfDkE4H37r).JMgKThsh4b(mJJkA12Sy0, out DateTime dateTime))
			{
				DateTime now = GetNow();
				// The current time is taken before the 45 ms pause, so it is up to that much
				// earlier than the moment of the write.
				DateTime dateTime2 = now.ToUniversalTime();
				Pause(45);
				DateTime dateTime3 = dateTime.ToUniversalTime();
				if (a01gRZJ5R7((string)GetText(29288)))
				{
					n2CkaPPuD7?.eVqTLFaUCo(106021, "");
					Stream stream = (Stream)OpenSource(source);
					SeekStream(stream, 0L, SeekOrigin.Begin);
					XmlDocument xmlDocument = new XmlDocument();
					xmlDocument.Load(stream);
					XmlDocument xmlDocument2 = (XmlDocument)BuildDocument(requestSender, xmlDocument, dateTime2, dateTime3);
					MemoryStream memoryStream = new MemoryStream();
					SaveDocument(xmlDocument2, memoryStream);
					WriteToSource(source, memoryStream);
				}
				// Updated whenever the lookup succeeds, even if the gate check skipped the write.
				mJJkA12Sy0 = dateTime;
			}
		}
		catch (AbandonedMutexException ex)
		{
			if (n2CkaPPuD7 != null)
			{
				LogError(n2CkaPPuD7, 106022, ConcatText(GetText(1072), GetExceptionMessage(ex)));
			}
		}
		catch (Exception ex2)
		{
			if (n2CkaPPuD7 != null)
			{
				n2CkaPPuD7.eVqTLFaUCo(106023, StringTable.StringTable.nnE0oHTT89(1072) + ex2.Message);
			}
		}
		if (flag)
		{
			gZMgXxxEAl((string)GetText(29304));
		}
	}

	internal override void ExportEntries(string name, List<Tuple<string, string>> attributes, XmlNode node, List<Tuple<string, string>> values, List<List<Tuple<string, string>>> rows)
	{
		bool flag = true;
		try
		{
			if (a01gRZJ5R7(StringTable.StringTable.nnE0oHTT89(29320)))
			{
				n2CkaPPuD7?.eVqTLFaUCo(106026, "");
				RequestSender requestSender = new RequestSender((ExpanderContext)n2CkaPPuD7);
				Stream stream = ((IDataStore)source).OpenStream();
				// The stream is passed without a rewind, unlike the other read paths; the file
				// name goes along as a separate argument.
				requestSender.cky9QoByE7(stream, name, attributes, node, values, rows, ((IDataStore)source).GetFileName(), null);
			}
		}
		catch (AbandonedMutexException ex)
		{
			if (n2CkaPPuD7 != null)
			{
				n2CkaPPuD7.eVqTLFaUCo(106027, StringTable.StringTable.nnE0oHTT89(1072) + ex.Message);
			}
		}
		catch (Exception ex2)
		{
			if (n2CkaPPuD7 != null)
			{
				n2CkaPPuD7.eVqTLFaUCo(106028, StringTable.StringTable.nnE0oHTT89(1072) + ex2.Message);
			}
		}
		if (flag)
		{
			gZMgXxxEAl(StringTable.StringTable.nnE0oHTT89(29336));
		}
	}

	internal override List<string> ReadKeys()
	{
		bool flag = true;
		// Stays null when the gate check fails or an exception is logged.
		List<string> result = null;
		try
		{
			if (a01gRZJ5R7(StringTable.StringTable.nnE0oHTT89(29352)))
			{
				n2CkaPPuD7?.eVqTLFaUCo(106031, "");
				RequestSender requestSender = new RequestSender((ExpanderContext)n2CkaPPuD7);
				Stream stream = ((IDataStore)source).OpenStream();
				result = requestSender.HFr9RIOqFE(stream);
			}
		}
		catch (AbandonedMutexException ex)
		{
			if (n2CkaPPuD7 != null)
			{
				n2CkaPPuD7.eVqTLFaUCo(106032, StringTable.StringTable.nnE0oHTT89(1072) + ex.Message);
			}
		}
		catch (Exception ex2)
		{
			if (n2CkaPPuD7 != null)
			{
				n2CkaPPuD7.eVqTLFaUCo(106033, StringTable.StringTable.nnE0oHTT89(1072) + ex2.Message);
			}
		}
		if (flag)
		{
			gZMgXxxEAl(StringTable.StringTable.nnE0oHTT89(29368));
		}
		return result;
	}

	/// <summary>
	/// These static helpers each cast their object arguments to one concrete type, so a wrong type
	/// throws InvalidCastException at the call site.
	/// </summary>
	internal static void LoadDocument(object e, object l)
	{
		((XmlDocument)e).Load((Stream)l);
	}

	internal static DateTime GetLastModifiedOf(object e, object l)
	{
		return ((RequestSender)e).L7B9Tw0kfI((XmlDocument)l);
	}

	internal static object GetSourceName(object e)
	{
		return ((IDataStore)e).GetFileName();
	}

	internal static void LogError(object e, int l, object o)
	{
		((ExpanderContext)e).eVqTLFaUCo(l, (string)o);
	}

	internal static object OpenSource(object e)
	{
		return ((IDataStore)e).OpenStream();
	}

	internal static long SeekStream(object e, long l, SeekOrigin o)
	{
		return ((Stream)e).Seek(l, o);
	}

	internal static int CountItems(object e)
	{
		return ((List<string>)e).Count;
	}

	/// <summary>
	/// Returns the string-table entry for the id; 1072 prefixes every logged exception message in
	/// this class.
	/// </summary>
	internal static object GetText(int e)
	{
		return StringTable.StringTable.nnE0oHTT89(e);
	}

	internal static object ConcatText(object e, object l)
	{
		return (string)e + (string)l;
	}

	internal static object GetExceptionMessage(object e)
	{
		return ((Exception)e).Message;
	}

	internal static void SaveDocument(object e, object l)
	{
		((XmlDocument)e).Save((Stream)l);
	}

	/// <summary>
	/// Requires a MemoryStream; any other Stream fails the cast.
	/// </summary>
	internal static void WriteToSource(object e, object l)
	{
		((IDataStore)e).Save((MemoryStream)l);
	}

	internal static int CountNodes(object e)
	{
		return ((XmlNodeList)e).Count;
	}

	internal static object GetNodeEnumerator(object e)
	{
		return ((XmlNodeList)e).GetEnumerator();
	}

	internal static object GetCurrentNode(object e)
	{
		return ((IEnumerator)e).Current;
	}

	internal static object GetAttributes(object e)
	{
		return ((XmlNode)e).Attributes;
	}

	internal static object GetDefaultAttributeKey()
	{
		return iVaC6ubwoefFB19v5bL.EwUSCbbYhqLVUHWaPOe.WhObFNaz5fK6B2Kl4er.LN;
	}

	internal static object GetAttributeByName(object e, object l)
	{
		return ((XmlAttributeCollection)e)[(string)l];
	}

	internal static object GetNodeValue(object e)
	{
		return ((XmlNode)e).Value;
	}

	internal static bool MoveNextNode(object e)
	{
		return ((IEnumerator)e).MoveNext();
	}

	internal static void DisposeObject(object e)
	{
		((IDisposable)e).Dispose();
	}

	internal static TimeSpan GetElapsed(object e)
	{
		return ((RequestInfo)e).RJXKuZt8AK();
	}

	internal static DateTime GetNow()
	{
		// Returns local time; RefreshIfStale converts it to UTC before use.
		return DateTime.Now;
	}

	internal static void Pause(int e)
	{
		// The argument is in milliseconds.
		Thread.Sleep(e);
	}

	internal static object BuildDocument(object e, object l, DateTime o, DateTime x)
	{
		return ((RequestSender)e).xSK90ZgNpy((XmlDocument)l, o, x);
	}
}

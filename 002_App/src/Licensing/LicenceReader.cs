/*
 * Loads licence shapes into a list that the base reader shares and forwards page requests to a
 * licence path taken from the settings. LoadLicences first fetches every file in the settings'
 * licence directory that matches the settings' file pattern. It then fetches from the settings
 * path and adds those results to the same list. Only when that second fetch succeeds does it hand
 * the combined list to a LicenceWriter. Both LoadLicences and SendRequest do their work only if
 * a01gRZJ5R7 returns true. Both log any exception with its own numeric code and then call
 * gZMgXxxEAl.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using RawModel;
using Runtime2;
using Validation;

namespace Licensing
{
	internal class LicenceReader : ReaderBase
	{
		/// <summary>
		/// Held as object and cast to IValidator for fetches and to ReportContext in SendRequest,
		/// so the report passed in must satisfy both casts.
		/// </summary>
		private object reportContext;
		internal LicenceReader(ExpanderContext context, LicenceFetcher fetcher, LicenceSettings settings, ReportContext report, RequestInfo requestInfo, int id) : base(context, fetcher, settings, requestInfo, id) {
			reportContext = null;
			// Stored path that SendRequest later uses as the request target.
			RhmkBh6vmI = GetLicencePath(settings);
			CpvkbfES21 = FetchStatus.CymF1UHdctxrqGYYaHo.Ready;
			reportContext = report;
		}
		internal override List<IShape> GetLicences() {
			return g6xk4bY5ue;
		}
		internal override List<IShape> LoadLicences(DateTime date) {
			// Cleared on every load; GetLicences returns this same list instance, so earlier
			// callers see it emptied and refilled.
			g6xk4bY5ue.Clear();
			HttpLicenceFetcher fetcher = new HttpLicenceFetcher((ExpanderContext)n2CkaPPuD7);
			LicenceWriter writer = new LicenceWriter();
			bool flag = true;
			try {
				if (a01gRZJ5R7(StringTable.StringTable.nnE0oHTT89(29448))) {
					DirectoryInfo directoryInfo = new DirectoryInfo(((LicenceSettings)YqskHb1hXj).Licences);
					FileInfo[] files = directoryInfo.GetFiles(((LicenceSettings)YqskHb1hXj).Da3KsAttaO());
					for (int i = 0; i < files.Length; i++) {
						string text = ((LicenceSettings)YqskHb1hXj).Licences + StringTable.StringTable.nnE0oHTT89(2916) + files[i].Name;
						List<IShape> collection = fetcher.M54vrdSKfh(text, 0, 2, (IValidator)reportContext);
						// A nonzero fetch status marks the reader failed but does not stop the
						// loop, so the remaining files are still read and kept.
						if (fetcher.s0PvfdIlFP != 0) {
							pBvkmnJDln = FetchStatus.XgO1ogHBt4kociQN5to.Failed;
						} else if (collection != null) {
							g6xk4bY5ue.AddRange(collection);
						}
					}
					n2CkaPPuD7?.eVqTLFaUCo(111002, "");
					List<IShape> list = fetcher.M54vrdSKfh(((LicenceSettings)YqskHb1hXj).zQuKL5NhFr(), 1, F6uk6nBYdH, (IValidator)reportContext);
					if (fetcher.s0PvfdIlFP != 0) {
						pBvkmnJDln = FetchStatus.XgO1ogHBt4kociQN5to.Failed;
					} else {
						if (list != null) {
							g6xk4bY5ue.AddRange(list);
						}
						// The writer runs only on this success branch and receives the whole list,
						// including directory files added before any earlier per-file failure.
						mJJkA12Sy0 = fetcher.g3ZvUcZXwT;
						writer.kTO9gw3cMi(g6xk4bY5ue, date, mJJkA12Sy0);
						writer.tLe9c9I7x5(g6xk4bY5ue);
					}
					n2CkaPPuD7?.eVqTLFaUCo(111003, "");
				}
			} catch (AbandonedMutexException ex) {
				// After any caught exception the method still returns whatever shapes were
				// collected before the throw.
				n2CkaPPuD7?.eVqTLFaUCo(111004, StringTable.StringTable.nnE0oHTT89(1072) + ex.Message);
			} catch (Exception ex2) {
				n2CkaPPuD7?.eVqTLFaUCo(111005, StringTable.StringTable.nnE0oHTT89(1072) + ex2.Message);
			}
			if (flag) {
				gZMgXxxEAl(StringTable.StringTable.nnE0oHTT89(29464));
			}
			return g6xk4bY5ue;
		}
		/// <summary>
		/// These overrides only delegate to the base implementation.
		/// </summary>
		internal override void ReadNodes(XmlNodeList globalActions) {
			base.ReadNodes(globalActions);
		}
		internal override void ReadChildNodes(XmlNodeList specificActions) {
			base.ReadChildNodes(specificActions);
		}
		internal override void ReadAttributes(XmlNodeList buttons) {
			base.ReadAttributes(buttons);
		}
		internal override void SetEnabled(bool morePages) {
			base.SetEnabled(morePages);
		}
		internal override List<string> GetKeys() {
			return base.GetKeys();
		}
		internal override void SendRequest(string cmd, List<Tuple<string, string>> pageParams, XmlNode node, List<Tuple<string, string>> fields, List<List<Tuple<string, string>>> @checked) {
			bool flag = true;
			try {
				if (a01gRZJ5R7(StringTable.StringTable.nnE0oHTT89(29480))) {
					RequestSender sender = new RequestSender((ExpanderContext)n2CkaPPuD7);
					// If reportContext is null the call throws, and the general catch below logs
					// it under code 104020.
					sender.mbX9WLPQi1((string)RhmkBh6vmI, cmd, pageParams, node, fields, @checked, null, ((ReportContext)reportContext).EELEfLgIMQ());
				}
			} catch (AbandonedMutexException ex) {
				n2CkaPPuD7?.eVqTLFaUCo(104019, StringTable.StringTable.nnE0oHTT89(1072) + ex.Message);
			} catch (Exception ex2) {
				n2CkaPPuD7?.eVqTLFaUCo(104020, StringTable.StringTable.nnE0oHTT89(1072) + ex2.Message);
			}
			if (flag) {
				gZMgXxxEAl(StringTable.StringTable.nnE0oHTT89(29496));
			}
		}
		internal static object GetLicencePath(object settings) {
			// Throws InvalidCastException when the argument is not a LicenceSettings.
			return ((LicenceSettings)settings).zQuKL5NhFr();
		}
	}
}

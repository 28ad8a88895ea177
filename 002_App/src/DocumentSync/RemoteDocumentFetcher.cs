/*
 * Sends one signed and encrypted XML request to a remote update service through the Codec object,
 * then handles the reply. SyncDocument makes the full round trip. It reads any download parameters
 * from the request, stamps the request through xmlPatcher with local and UTC times, signs, saves
 * and encrypts it, and sends the bytes. It then either decrypts and checks the reply (echoed
 * timestamp, clock skew, error list) or writes the raw reply bytes into a file as one block.
 * Failures inside its main try leave as a SyncException whose text JoinMessages builds, and a
 * message, usually the same text, is kept in errorMessage. PrepareRequest and TryLoadDocument run
 * the same send and receive steps separately, so a caller can move the bytes itself.
 */
namespace DocumentSync {
    using System;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Web.Services.Protocols;
    using System.Xml;
    using G9s5duIkNCVBgoQCLom;
    using oZPo8F0vf9JSdkslmx;
    using PKIfUF2knglW4nHkFJ;
    using Tv0Ae7IymKaw09Y3gY6;
    using aDbyMtIqlyZlNs8tJPR;
    using SignatureUtilities;
    using StringTable;
    using H0oTrBI4GheJLVmlriH;
    using gxl2bjowmBPHdmh7Tjd;
    using ykaxk5ogi8ZQm584ZqB;
    using qmH8tNo4JcjLMiBY95h;
    using DGaQi9s8GTPIO59taR;
    using XmlNames = UVDbUZo7W92gXdlktN1.bxYmXKoF9F4Y7uwX0xJ.XmlNames;
    using LicenseInfo = dSfaSvI7BPjkjVSjhfI.RCotjpIFiRLLdKYRODD;

    /// <summary>
    /// Holds the collaborators SyncDocument needs. The notifier's GChIKTOQcN member, cast to
    /// LicenseInfo, supplies both ActiveCode and the level that picks the TLS setting, and
    /// errorMessage keeps the last failure text after SyncDocument throws.
    /// </summary>
    internal class RemoteDocumentFetcher : DocumentSyncBase {
        private string errorMessage;
        /// <summary>
        /// Added as the last part of every message SyncDocument builds with JoinMessages.
        /// </summary>
        private string messageSuffix;
        private Notifier notifier;
        private Logger logger;
        /// <summary>
        /// Typed as object and cast to ICipher at each use, so whatever is assigned must implement
        /// ICipher. The cast before sending lies inside the main try, so a bad type there ends as
        /// the generic SyncException.
        /// </summary>
        internal object Codec;
        private XmlPatcher xmlPatcher;

        /// <summary>
        /// Forwards straight to SyncDocument, so both entry points behave the same.
        /// </summary>
        XmlDocument DocumentSyncBase.od59tfp9OM(XmlDocument request, string operation) {
            return SyncDocument(request, operation);
        }

        /// <summary>
        /// Appends resource text 31270 after every part, including the last. With 31270 written as
        /// T, the parts A and B give A+T+B+T, and an empty array gives an empty string.
        /// </summary>
        private string JoinMessages(string[] parts) {
            string text = "";
            for (int i = 0; i < parts.Length; i++) {
                text = text + parts[i];
                text = text + GetResourceText(31270);
            }
            return text;
        }

        /// <summary>
        /// Returns the decrypted, verified reply for ordinary operations and null for the download
        /// operation, whose reply bytes go to disk instead. The request is changed in place: the
        /// destination attribute is removed, and the patcher and signer rewrite it through ref.
        /// </summary>
        internal XmlDocument SyncDocument(XmlDocument request, string operation) {
            XmlDocument response = null;
            string targetPath = "";
            logger.OCX8NCdjlJ(1227, "");
            // Any exception from this ICipher call with the license's ActiveCode is swallowed, so
            // setup continues even when the call fails.
            try {
                ((ICipher)Codec).AAaOzLuA8B((string)((LicenseInfo)notifier.GChIKTOQcN).ActiveCode);
            }
            catch {
            }
            // Exceptions raised here, before the main try, are not turned into SyncException and
            // reach the caller unchanged.
            SecurityProtocols.LicenseLevel level = ((LicenseInfo)notifier.GChIKTOQcN).Fomg4gM86S;
            // ServicePointManager.SecurityProtocol is process-wide, so this choice applies to
            // every later connection in the process, not just this request. Level TLS12 allows
            // only TLS 1.2, and any other level allows TLS 1.0 through 1.2.
            if (level == SecurityProtocols.LicenseLevel.TLS12) {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }
            else {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            }
            try {
                int fileOffset = 0;
                int blockSize = 0;
                // A null operation throws NullReferenceException here, and the general catch turns
                // it into the generic SyncException.
                bool isDownload = operation.Equals(UpdateOperations.DLUpdate);
                if (isDownload) {
                    // The destination path is read and removed before stamping and signing, so it
                    // never goes into the signed, encrypted request. A missing attribute, or an
                    // offset or block size that is not an integer, throws and ends in the generic
                    // SyncException.
                    XmlAttribute attribute = request.DocumentElement.Attributes[XmlNames.UpdDLDestName];
                    targetPath = attribute.Value;
                    request.DocumentElement.Attributes.Remove(attribute);
                    attribute = request.DocumentElement.Attributes[XmlNames.UpdFileOffset];
                    fileOffset = int.Parse(attribute.Value);
                    attribute = request.DocumentElement.Attributes[XmlNames.UpdFileBlock];
                    blockSize = int.Parse(attribute.Value);
                }
                logger.OCX8NCdjlJ(1501, "");
                // One DateTime.Now reading feeds both strings and the later skew check. The echoed
                // stamp compared below must therefore match this exact localTime text, formatted
                // with InvariantCulture's default pattern.
                DateTime now = DateTime.Now;
                string localTime = now.ToString(CultureInfo.InvariantCulture);
                DateTime utcNow = now.ToUniversalTime();
                string utcTime = utcNow.ToString(CultureInfo.InvariantCulture);
                xmlPatcher.yw8b78C0SD(ref request, localTime, utcTime, operation);
                CryptoHelper.SignXml(ref request);
                logger.OCX8NCdjlJ(1519, "");
                // Patching and signing must come before Save, because the saved bytes are what get
                // encrypted and sent.
                MemoryStream requestStream = new MemoryStream();
                request.Save(requestStream);
                byte[] encryptedRequest = CryptoHelper.EncryptBytes(requestStream);
                logger.OCX8NCdjlJ(1502, "");
                // For downloads, these bytes are used as file content without decryption or a
                // signature check.
                byte[] rawResponse = (byte[])((ICipher)Codec).eedO5h3th4(encryptedRequest);
                logger.OCX8NCdjlJ(1503, "");
                if (!isDownload) {
                    logger.OCX8NCdjlJ(1520, "");
                    byte[] plainResponse = (byte[])CryptoHelper.DecryptBytes(rawResponse);
                    MemoryStream responseStream = new MemoryStream(plainResponse);
                    response = new XmlDocument();
                    response.Load(responseStream);
                    logger.OCX8NCdjlJ(1521, "");
                    CryptoHelper.VerifyXmlSignature(ref response);
                    logger.OCX8NCdjlJ(1522, "");
                    // The reply's TS attribute must equal, character for character, the localTime
                    // string sent with this request. A missing attribute counts as a mismatch, and
                    // a mismatch ends the call with a SyncException.
                    bool valid = false;
                    try {
                        string stamp = response.DocumentElement.Attributes[XmlNames.TS].Value;
                        valid = localTime.Equals(stamp);
                    }
                    catch {
                        valid = false;
                    }
                    logger.OCX8NCdjlJ(1504, "");
                    if (!valid) {
                        throw new SyncException(JoinMessages(new string[] { StringResolver.ReadStringEntry26(), messageSuffix }));
                    }
                    // Accepts the reply only when the client's UTC time lies within 25 hours
                    // either side of the server's UTC attribute. For example, a server time of
                    // 10:00 UTC accepts client times from 09:00 UTC the day before to 11:00 UTC
                    // the day after. A missing or unparsable attribute fails the check.
                    try {
                        string serverTime = response.DocumentElement.Attributes[XmlNames.UTC].Value;
                        HttpDateParser parser = new HttpDateParser();
                        DateTime serverUtc = parser.jLvSEqjcix(serverTime);
                        DateTime clientUtc = now.ToUniversalTime();
                        DateTime earliest = serverUtc.AddHours(-25d);
                        DateTime latest = serverUtc.AddHours(25d);
                        valid = earliest <= clientUtc && clientUtc <= latest;
                    }
                    catch {
                        valid = false;
                    }
                    logger.OCX8NCdjlJ(1505, "");
                    if (!valid) {
                        throw new SyncException(JoinMessages(new string[] { StringResolver.ReadStringEntry38(), messageSuffix }));
                    }
                    logger.OCX8NCdjlJ(1506, "");
                    // Any non-empty text from GetErrorMessages means the reply lists errors, and
                    // that combined text becomes the exception message.
                    string errors = GetErrorMessages(response);
                    if (errors.Length > 0) {
                        throw new SyncException(JoinMessages(new string[] { errors, messageSuffix }));
                    }
                }
                else {
                    bool failed = false;
                    string failure = "";
                    // A null reply, or one shorter than the requested block, fails at once. The
                    // file is not touched and no failure text is set.
                    if (rawResponse == null || rawResponse.Length < blockSize) {
                        failed = true;
                    }
                    else {
                        // Each file step gets up to 20 attempts with a 100 ms pause after each
                        // failure but the last, so a locked file is retried for about 1.9 seconds.
                        // After that the step gives up with the last exception's message.
                        int maxAttempts = 20;
                        int attempt = 0;
                        bool done = false;
                        while (!done) {
                            try {
                                FileStream stream = null;
                                try {
                                    logger.OCX8NCdjlJ(1517, "");
                                    // Offset zero creates or truncates the file. Any other offset
                                    // needs the file to exist already; if it does not, every
                                    // attempt throws and the block is reported as failed.
                                    if (fileOffset == 0) {
                                        stream = File.Open(targetPath, FileMode.Create, FileAccess.Write, FileShare.None);
                                    }
                                    else {
                                        stream = File.Open(targetPath, FileMode.Open, FileAccess.Write, FileShare.None);
                                    }
                                    logger.OCX8NCdjlJ(1517, string.Format(GetResourceText(31282), rawResponse.Length.ToString(), fileOffset.ToString(), targetPath));
                                    stream.Seek(fileOffset, SeekOrigin.Begin);
                                    stream.Write(rawResponse, 0, rawResponse.Length);
                                    done = true;
                                }
                                finally {
                                    // Closing on every attempt means a retry never finds the
                                    // handle from an earlier attempt still open.
                                    if (stream != null) {
                                        stream.Close();
                                    }
                                }
                            }
                            catch (Exception ex) {
                                if (++attempt < maxAttempts) {
                                    Thread.Sleep(100);
                                    logger.OCX8NCdjlJ(-1, GetResourceText(1072) + ex.Message + GetResourceText(31376));
                                }
                                else {
                                    failed = true;
                                    failure = ex.Message;
                                    done = true;
                                    logger.OCX8NCdjlJ(-1, GetResourceText(1072) + ex.Message + GetResourceText(31406));
                                }
                            }
                        }
                        // The file length is checked only after a successful write, and it must
                        // equal fileOffset plus blockSize. For example, offset 65536 with block
                        // 32768 needs exactly 98304 bytes, so a reply longer than the block, or a
                        // file already longer than that sum, fails here.
                        if (!failed) {
                            attempt = 0;
                            done = false;
                            while (!done) {
                                try {
                                    FileStream stream = null;
                                    try {
                                        logger.OCX8NCdjlJ(1518, "");
                                        stream = File.Open(targetPath, FileMode.Open, FileAccess.Read, FileShare.None);
                                        int expectedLength = fileOffset + blockSize;
                                        // A length mismatch is not an exception: it sets failed
                                        // with no failure text, and the loop still ends.
                                        if (stream.Length != expectedLength) {
                                            failed = true;
                                            logger.OCX8NCdjlJ(1518, string.Format(GetResourceText(31426), expectedLength.ToString(), stream.Length.ToString(), targetPath));
                                        }
                                        done = true;
                                    }
                                    finally {
                                        if (stream != null) {
                                            stream.Close();
                                        }
                                    }
                                }
                                catch (Exception ex) {
                                    if (++attempt < maxAttempts) {
                                        Thread.Sleep(100);
                                        logger.OCX8NCdjlJ(-1, GetResourceText(1072) + ex.Message + GetResourceText(31376));
                                    }
                                    else {
                                        failed = true;
                                        failure = ex.Message;
                                        done = true;
                                        logger.OCX8NCdjlJ(-1, GetResourceText(1072) + ex.Message + GetResourceText(31406));
                                    }
                                }
                            }
                        }
                    }
                    // failure holds an exception message only when the retries ran out. Otherwise
                    // the message starts with the fixed ReadStringEntry57 text.
                    if (failed) {
                        if (failure.Length > 0) {
                            errorMessage = JoinMessages(new string[] { failure, StringResolver.ReadStringEntry57(), messageSuffix });
                        }
                        else {
                            errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry57(), messageSuffix });
                        }
                        throw new SyncException(errorMessage);
                    }
                }
            }
            catch (WebException ex) {
                logger.OCX8NCdjlJ(-1, GetResourceText(1072) + ex.Message);
                DateTime now = DateTime.Now;
                DateTime utcNow = now.ToUniversalTime();
                // On Fridays between 13:00 and 13:59 UTC, any network error is reported with the
                // ReadStringEntry52 format instead of by status. The two hours filled in are the
                // current local hour and the local hour two hours later; at 13:20 UTC on a UTC+1
                // machine they are 14 and 16.
                bool maintenance = utcNow.DayOfWeek == DayOfWeek.Friday && utcNow.Hour == 13;
                if (maintenance) {
                    DateTime start = utcNow.ToLocalTime();
                    DateTime end = utcNow.AddHours(2d).ToLocalTime();
                    string format = StringResolver.ReadStringEntry52();
                    string text = string.Format(format, start.Hour.ToString(), end.Hour.ToString());
                    errorMessage = JoinMessages(new string[] { text, messageSuffix });
                }
                else {
                    // Outside that window, the status chooses which fixed texts come before
                    // messageSuffix, and any status not listed gets ReadStringEntry04 alone.
                    WebExceptionStatus status = ex.Status;
                    if (status == WebExceptionStatus.NameResolutionFailure) {
                        errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry04(), StringResolver.ReadStringEntry20(), StringResolver.ReadStringEntry02(), messageSuffix });
                    }
                    else if (status == WebExceptionStatus.ConnectFailure) {
                        errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry04(), StringResolver.ReadStringEntry02(), StringResolver.cL5tZctole(), messageSuffix });
                    }
                    else if (status == WebExceptionStatus.ProtocolError) {
                        // The response counts as HTTP only when its runtime type's full name
                        // equals resource text 31530. Only then is it cast to HttpWebResponse to
                        // read the status code.
                        bool isHttpResponse = ex.Response != null && ex.Response.GetType().FullName.Equals(GetResourceText(31530));
                        if (!isHttpResponse) {
                            errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry04(), messageSuffix });
                        }
                        else {
                            HttpStatusCode code = ((HttpWebResponse)ex.Response).StatusCode;
                            if (code == HttpStatusCode.Unauthorized) {
                                errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry04(), StringResolver.ReadStringEntry05(), messageSuffix });
                            }
                            else {
                                // Not found, proxy authentication and request timeout each add one
                                // specific text after ReadStringEntry04. Any other code gets the
                                // same two extra texts as a connect failure, in the other order.
                                switch (code) {
                                    case HttpStatusCode.NotFound:
                                        errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry04(), StringResolver.ReadStringEntry06(), messageSuffix });
                                        break;
                                    case HttpStatusCode.ProxyAuthenticationRequired:
                                        errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry04(), StringResolver.ReadStringEntry58(), messageSuffix });
                                        break;
                                    case HttpStatusCode.RequestTimeout:
                                        errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry04(), StringResolver.ReadStringEntry25(), messageSuffix });
                                        break;
                                    default:
                                        errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry04(), StringResolver.cL5tZctole(), StringResolver.ReadStringEntry02(), messageSuffix });
                                        break;
                                }
                            }
                        }
                    }
                    else if (status == WebExceptionStatus.Timeout) {
                        errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry04(), StringResolver.ReadStringEntry25(), StringResolver.ReadStringEntry02(), messageSuffix });
                    }
                    else {
                        errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry04(), messageSuffix });
                    }
                }
                throw new SyncException(errorMessage);
            }
            catch (SoapException ex) {
                // SOAP faults are rethrown as a SyncException that carries the fault's own
                // message.
                logger.OCX8NCdjlJ(-1, GetResourceText(1072) + ex.Message);
                errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry10(), messageSuffix });
                throw new SyncException(ex.Message);
            }
            catch (SyncException ex) {
                // SyncExceptions thrown by the checks above land here instead of in the general
                // catch, so their text is kept and the same exception is rethrown.
                logger.OCX8NCdjlJ(-1, GetResourceText(1072) + ex.Message);
                errorMessage = ex.Message;
                throw;
            }
            catch (CryptoException ex) {
                // A CryptoException from anywhere in the round trip is reported with the
                // ReadStringEntry12 text.
                logger.OCX8NCdjlJ(-1, GetResourceText(1072) + ex.Message);
                errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry12(), messageSuffix });
                throw new SyncException(errorMessage);
            }
            catch (Exception ex) {
                logger.OCX8NCdjlJ(-1, GetResourceText(1072) + ex.Message);
                errorMessage = JoinMessages(new string[] { StringResolver.ReadStringEntry04(), messageSuffix });
                throw new SyncException(errorMessage);
            }
            // This is null on the download path, because response is only assigned when the reply
            // is decrypted.
            return response;
        }

        /// <summary>
        /// Builds one text from the Msg children of the ErrorMsgs node, with resource text 706
        /// after each entry. For example, Msg Text "128" followed by Msg Text "7" with no Desc
        /// gives ReadStringEntry29, then 706, then ReadStringEntry28 formatted with "7", then 706.
        /// With no ErrorMsgs node the result is empty.
        /// </summary>
        private string GetErrorMessages(XmlDocument document) {
            string messages = "";
            XmlNode errorNode = document.DocumentElement.SelectSingleNode(SoapMessages.ErrorMsgs);
            if (errorNode == null) {
                return messages;
            }
            XmlNodeList nodes = errorNode.SelectNodes(SoapMessages.Msg);
            int code = 0;
            for (int i = 0; nodes != null && i < nodes.Count; i++) {
                try {
                    string text = nodes[i].Attributes[XmlNames.Text].Value;
                    // A missing or non-numeric Text attribute leaves code 0 for this entry.
                    code = int.Parse(text);
                }
                catch {
                    code = 0;
                }
                if (code == 128) {
                    messages = messages + StringResolver.ReadStringEntry29();
                }
                else {
                    string description = "";
                    try {
                        description = nodes[i].Attributes[XmlNames.Desc].Value;
                    }
                    catch {
                    }
                    // An entry with no Desc, or an empty one, falls back to the ReadStringEntry28
                    // format filled with its code.
                    if (description != null && description.Length > 0) {
                        messages = messages + description;
                    }
                    else {
                        messages += string.Format(StringResolver.ReadStringEntry28(), code.ToString());
                    }
                }
                messages = messages + GetResourceText(706);
            }
            // An empty result here mostly means ErrorMsgs had no Msg children, so code is still 0.
            // An empty ErrorMsgs element therefore still yields text formatted with 0.
            if (messages.Length == 0) {
                messages += string.Format(StringResolver.ReadStringEntry28(), code.ToString());
            }
            return messages;
        }

        /// <summary>
        /// Runs the stamp, sign and encrypt steps of SyncDocument without sending. Both times are
        /// formatted with the pattern in resource text 364 instead of the default one, so the
        /// caller must pass the same timestamp to TryLoadDocument for its echo check to match.
        /// </summary>
        internal byte[] PrepareRequest(XmlDocument request, DateTime timestamp, string operation) {
            string localTime = timestamp.ToString(GetResourceText(364), CultureInfo.InvariantCulture);
            DateTime utcTimestamp = timestamp.ToUniversalTime();
            string utcTime = utcTimestamp.ToString(GetResourceText(364), CultureInfo.InvariantCulture);
            xmlPatcher.yw8b78C0SD(ref request, localTime, utcTime, operation);
            CryptoHelper.SignXml(ref request);
            MemoryStream stream = new MemoryStream();
            request.Save(stream);
            return CryptoHelper.EncryptBytes(stream);
        }

        /// <summary>
        /// Decrypts, loads and verifies data into document, then returns true only if TS equals the
        /// timestamp formatted as in PrepareRequest. Errors from decryption, loading or
        /// verification are not caught here, and unlike SyncDocument there is no skew or error-list
        /// check.
        /// </summary>
        internal bool TryLoadDocument(byte[] data, DateTime timestamp, ref XmlDocument document) {
            byte[] plain = (byte[])CryptoHelper.DecryptBytes(data);
            MemoryStream stream = new MemoryStream(plain);
            document = new XmlDocument();
            document.Load(stream);
            CryptoHelper.VerifyXmlSignature(ref document);
            bool matches = false;
            try {
                string stamp = document.DocumentElement.Attributes[XmlNames.TS].Value;
                string expected = timestamp.ToString(GetResourceText(364), CultureInfo.InvariantCulture);
                matches = expected.Equals(stamp);
            }
            catch {
                matches = false;
            }
            return matches;
        }

        /// <summary>
        /// Looks up text by numeric id and casts the result to string, so a result that is not a
        /// string throws InvalidCastException.
        /// </summary>
        private static string GetResourceText(int id) {
            return (string)Resources.ResourceStrings.gheDKg0V85(id);
        }
    }
}

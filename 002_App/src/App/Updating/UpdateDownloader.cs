/*
 * Sends a request document to a server and returns its reply, or, for file downloads, writes the
 * returned block into a local file. DownloadUpdate stamps the request with local and UTC times
 * through AttributeWriter, signs and AES-encrypts it with CryptoHelper, and hands the bytes to the
 * client session's Transform. In download mode the reply bytes are written at the requested offset
 * and the file length is then checked. Otherwise the reply is decrypted, its signature verified,
 * its echoed timestamp and server clock compared with the client's, and any server error list
 * raised as an exception. SerializeWithTimestamp and TryLoadDocument split the same
 * stamp-sign-encrypt and decrypt-verify-match steps into two calls tied by one timestamp format.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;
using App.Configuration2;
using App.Cryptography;
using App.Licensing;
using App.Licensing2;
using Configuration.Xml;
using DateTimeParsing;
using Errors;
using Localization2;
using Logging;
using ResourceNamespace;
using SettingsSync;
using TlsProtocols;
using Transforming;
using WebClientSupport;
using XmlTransforms;

namespace App.Updating
{
    /// <summary>
    /// Turns an update request document into a signed, encrypted exchange with the server. Every
    /// failure is surfaced as a DeviceException, and its text is kept in lastError.
    /// </summary>
    internal class UpdateDownloader : IXmlTransform
    {
        /// <summary>
        /// Starts empty and is overwritten by each failing DownloadUpdate call; a successful call
        /// leaves the previous failure text in place.
        /// </summary>
        private string lastError;
        /// <summary>
        /// Built once in the constructor and always passed as the last part to JoinParts, so every
        /// error text built here ends with it.
        /// </summary>
        private string errorSuffix;
        /// <summary>
        /// Read on every DownloadUpdate call by casting IsEnabled to ServiceSettings, so changes to
        /// the key or TLS limit take effect on the next request.
        /// </summary>
        private AsyncInvoker config;
        private ILogger logger;
        /// <summary>
        /// Held as object and cast to ITransformer where used; the constructor fills it with a
        /// ProxiedWebSession built from the same settings and logger.
        /// </summary>
        internal object client;
        /// <summary>
        /// Writes the timestamp and request-type attributes that the signature must cover.
        /// </summary>
        private AttributeWriter attributeWriter;

        internal UpdateDownloader(ILogger logger, AsyncInvoker settings)
        {
            this.config = null;
            this.logger = null;
            this.client = null;
            this.attributeWriter = null;

            this.logger = logger;
            config = settings;
            // The writer and the session both receive the settings, so they share the
            // configuration this instance reads.
            attributeWriter = new AttributeWriter(settings);
            client = new ProxiedWebSession(config, this.logger);
            lastError = "";
            errorSuffix = Messages.hA9Yq1i7iE() + ResourceLookup.RVJCSRliqt(31250) + Messages.BqnYV5P8sN();
        }

        XmlDocument IXmlTransform.Transform(XmlDocument document, string requestType)
        {
            // Requests passed through the IXmlTransform interface get exactly the DownloadUpdate
            // behaviour, including its exceptions.
            return DownloadUpdate(document, requestType);
        }

        /// <summary>
        /// Each part is followed by the separator, so the result always ends with it: for two parts
        /// a and b the output is a, separator, b, separator; an empty array gives an empty string.
        /// </summary>
        private string JoinParts(string[] parts)
        {
            string text = "";

            for (int index = 0; index < parts.Length; index++)
            {
                text += parts[index];
                text += ResourceLookup.RVJCSRliqt(31270);
            }

            return text;
        }

        /// <summary>
        /// requestType equal to LicenseProvider.DLUpdate selects download mode, which writes to
        /// disk and returns null because response is never assigned; every other type returns the
        /// decrypted, verified reply document.
        /// </summary>
        internal XmlDocument DownloadUpdate(XmlDocument request, string requestType)
        {
            XmlDocument response = null;
            string destination = "";

            logger.LogMessage(1227, "");

            // A failure to read or apply the selected key is swallowed, so the request still goes
            // out with whatever key the session already holds.
            try
            {
                ((ITransformer)client).SetKey((string)((ServiceSettings)config.IsEnabled).SelectedValue);
            }
            catch
            {
            }

            // ServicePointManager.SecurityProtocol is process-wide, so this choice also applies to
            // other connections in the process: TLS 1.2 only when configured so, otherwise TLS 1.0
            // to 1.2.
            TlsVersion maxProtocol = ((ServiceSettings)config.IsEnabled).MaxProtocol;
            if (maxProtocol == TlsVersion.Tls12)
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }
            else
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            }

            //Build file download request
            try
            {
                int offset = 0;
                int blockSize = 0;
                // In download mode the request must carry destination, offset and block
                // attributes; a missing one makes attribute.Value throw, and the general handler
                // below turns that into a DeviceException.
                bool isDownload = requestType.Equals(LicenseProvider.DLUpdate);

                if (isDownload)
                {
                    // Prepare message for download file
                    XmlAttribute attribute = request.DocumentElement.Attributes[LicenceData.Attributes.AttributeNameTable.UpdDLDestName];
                    destination = attribute.Value;
                    // The destination attribute is removed before stamping and signing, so the
                    // local path is not part of the signed request.
                    request.DocumentElement.Attributes.Remove(attribute);

                    attribute = request.DocumentElement.Attributes[LicenceData.Attributes.AttributeNameTable.UpdFileOffset];
                    offset = int.Parse(attribute.Value);

                    attribute = request.DocumentElement.Attributes[LicenceData.Attributes.AttributeNameTable.UpdFileBlock];
                    blockSize = int.Parse(attribute.Value);
                }

                logger.LogMessage(1501, "");

                // One reading of the clock feeds both stamped strings and the later clock-window
                // check, so all three describe the same instant.
                DateTime now = DateTime.Now;
                // The invariant culture's default format is used, and the reply must echo this
                // exact text for the timestamp check to pass.
                string localTime = now.ToString(CultureInfo.InvariantCulture);
                string utcTime = now.ToUniversalTime().ToString(CultureInfo.InvariantCulture);

                // Stamping must precede signing; attributes added after SignXml would not be
                // covered by the signature.
                attributeWriter.WriteAttributes(ref request, localTime, utcTime, requestType);
                CryptoHelper.SignXml(ref request);
                logger.LogMessage(1519, "");

                MemoryStream requestStream = new MemoryStream();
                request.Save(requestStream);
                // The request is serialized to memory and encrypted as a whole; only these
                // encrypted bytes reach the session.
                byte[] encrypted = (byte[])CryptoHelper.EncryptAes(requestStream);

                logger.LogMessage(1502, "");
                // Network and SOAP failures raised here are mapped to localized messages by the
                // handlers below.
                byte[] reply = (byte[])((ITransformer)client).Transform(encrypted);
                logger.LogMessage(1503, "");

                if (isDownload)
                {
                    bool failed = false;
                    string failure = "";

                    // A missing reply or one shorter than the requested block fails with no
                    // failure text, so the error message uses the generic download wording.
                    if (reply == null || reply.Length < blockSize)
                    {
                        failed = true;
                    }
                    else
                    {
                        // Up to 20 attempts with a 100 ms pause between them, about two seconds in
                        // all, absorb transient errors such as the file being locked, since it is
                        // opened with FileShare.None.
                        int maxAttempts = 20;
                        int attempt = 0;
                        bool done = false;

                        while (!done)
                        {
                            try
                            {
                                FileStream file = null;
                                try
                                {
                                    logger.LogMessage(1517, "");

                                    // Offset 0 starts a fresh or truncated file; any later block
                                    // opens the existing file, so a missing file fails every
                                    // attempt with FileNotFoundException.
                                    if (offset == 0)
                                    {
                                        file = File.Open(destination, FileMode.Create, FileAccess.Write, FileShare.None);
                                    }
                                    else
                                    {
                                        file = File.Open(destination, FileMode.Open, FileAccess.Write, FileShare.None);
                                    }

                                    logger.LogMessage(1517, string.Format(ResourceLookup.RVJCSRliqt(31282), reply.Length.ToString(), offset.ToString(), destination));
                                    // The whole reply is written starting at offset, without
                                    // decryption.
                                    file.Seek((long)offset, SeekOrigin.Begin);
                                    file.Write(reply, 0, reply.Length);
                                    done = true;
                                }
                                finally
                                {
                                    if (file != null)
                                    {
                                        file.Close();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // The pre-increment makes the 20th failure give up: attempts 1 to
                                // 19 sleep and retry, and attempt 20 records the exception text
                                // and ends the loop.
                                if (++attempt < maxAttempts)
                                {
                                    Thread.Sleep(100);
                                    logger.LogMessage(-1, ResourceLookup.RVJCSRliqt(1072) + ex.Message + ResourceLookup.RVJCSRliqt(31376));
                                }
                                else
                                {
                                    failed = true;
                                    failure = ex.Message;
                                    done = true;
                                    logger.LogMessage(-1, ResourceLookup.RVJCSRliqt(1072) + ex.Message + ResourceLookup.RVJCSRliqt(31406));
                                }
                            }
                        }

                        if (!failed)
                        {
                            // The counter and flag are reset so the verification step gets its own
                            // 20 attempts.
                            attempt = 0;
                            done = false;

                            while (!done)
                            {
                                try
                                {
                                    FileStream file = null;
                                    try
                                    {
                                        logger.LogMessage(1518, "");
                                        file = File.Open(destination, FileMode.Open, FileAccess.Read, FileShare.None);

                                        // Computed in int: for offset 65536 and blockSize 32768
                                        // the file must be exactly 98304 bytes; a mismatch sets
                                        // failed but leaves failure empty.
                                        int expectedLength = offset + blockSize;
                                        if (file.Length != expectedLength)
                                        {
                                            failed = true;
                                            logger.LogMessage(1518, string.Format(ResourceLookup.RVJCSRliqt(31426), expectedLength.ToString(), file.Length.ToString(), destination));
                                        }

                                        done = true;
                                    }
                                    finally
                                    {
                                        if (file != null)
                                        {
                                            file.Close();
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (++attempt < maxAttempts)
                                    {
                                        Thread.Sleep(100);
                                        logger.LogMessage(-1, ResourceLookup.RVJCSRliqt(1072) + ex.Message + ResourceLookup.RVJCSRliqt(31376));
                                    }
                                    else
                                    {
                                        failed = true;
                                        failure = ex.Message;
                                        done = true;
                                        logger.LogMessage(-1, ResourceLookup.RVJCSRliqt(1072) + ex.Message + ResourceLookup.RVJCSRliqt(31406));
                                    }
                                }
                            }
                        }
                    }

                    if (failed)
                    {
                        // failure holds text only when retries ran out; a short reply or a length
                        // mismatch produces the message without an exception text.
                        if (failure.Length > 0)
                        {
                            lastError = JoinParts(new string[] { failure, Messages.swdOpIBOGx(), errorSuffix });
                        }
                        else
                        {
                            lastError = JoinParts(new string[] { Messages.swdOpIBOGx(), errorSuffix });
                        }

                        // This exception is caught by the DeviceException handler below, which
                        // logs it, stores its text and rethrows it.
                        throw new DeviceException(lastError);
                    }
                }
                else
                {
                    logger.LogMessage(1520, "");

                    byte[] plain = CryptoHelper.DecryptAes(reply);
                    MemoryStream responseStream = new MemoryStream(plain);
                    response = new XmlDocument();
                    // With no resolver, loading the server's reply resolves no external DTDs or
                    // entities.
                    response.XmlResolver = null;
                    response.Load(responseStream);
                    logger.LogMessage(1521, "");

                    // The signature is checked before any attribute of the reply is read.
                    CryptoHelper.VerifyXmlSignature(ref response);
                    logger.LogMessage(1522, "");

                    // Check that the reply echoes the request timestamp
                    bool valid = false;
                    try
                    {
                        string echoedTime = response.DocumentElement.Attributes[LicenceData.Attributes.AttributeNameTable.TS].Value;
                        // The reply is accepted only if its TS attribute matches the exact
                        // local-time string stamped into this request; a missing attribute counts
                        // as a mismatch.
                        valid = localTime.Equals(echoedTime);
                    }
                    catch
                    {
                        valid = false;
                    }

                    logger.LogMessage(1504, "");

                    if (!valid)
                    {
                        throw new DeviceException(JoinParts(new string[] { Messages.xF1YpODeUL(), errorSuffix }));
                    }

                    // Check that the client clock is within 25 hours of the server clock
                    try
                    {
                        string serverTimeText = response.DocumentElement.Attributes[LicenceData.Attributes.AttributeNameTable.UTC].Value;
                        DateParser parser = new DateParser();
                        DateTime serverTime = parser.ParseWithCustomFormat(serverTimeText);
                        // For a server time of 12:00 UTC, client UTC times from 11:00 on the
                        // previous day to 13:00 on the next day pass, bounds included; a missing
                        // or unparsable server time fails.
                        DateTime clientTime = now.ToUniversalTime();
                        DateTime earliest = serverTime.AddHours(-25);
                        DateTime latest = serverTime.AddHours(25);

                        valid = earliest <= clientTime && clientTime <= latest;
                    }
                    catch
                    {
                        valid = false;
                    }

                    logger.LogMessage(1505, "");

                    if (!valid)
                    {
                        throw new DeviceException(JoinParts(new string[] { Messages.Yo9Yn5R5qM(), errorSuffix }));
                    }

                    logger.LogMessage(1506, "");

                    // Any non-empty error list from the server becomes a DeviceException, even
                    // though decryption and both checks succeeded.
                    string serverErrors = BuildErrorText(response);
                    if (serverErrors.Length > 0)
                    {
                        throw new DeviceException(JoinParts(new string[] { serverErrors, errorSuffix }));
                    }
                }
            }
            catch (WebException webEx)
            {
                // The log gets the raw exception text, while lastError gets the localized wording
                // built below.
                logger.LogMessage(-1, ResourceLookup.RVJCSRliqt(1072) + webEx.Message);

                DateTime utcNow = DateTime.Now.ToUniversalTime();
                // From 13:00 to 13:59 UTC on Fridays this time-window notice replaces every
                // status-based message; it shows the local hour now and two hours later, so 13:20
                // UTC at UTC+1 gives 14 and 16.
                if (utcNow.DayOfWeek == DayOfWeek.Friday && utcNow.Hour == 13)
                {
                    DateTime start = utcNow.ToLocalTime();
                    DateTime end = utcNow.AddHours(2d).ToLocalTime();
                    string notice = string.Format(Messages.gD5Ob9w3tC(), start.Hour.ToString(), end.Hour.ToString());

                    lastError = JoinParts(new string[] { notice, errorSuffix });
                    throw new DeviceException(lastError);
                }

                WebExceptionStatus status = webEx.Status;

                if (status == WebExceptionStatus.NameResolutionFailure)
                {
                    lastError = JoinParts(new string[] { Messages.gxMog0H8wV(), Messages.m3dYlyb7d9(), Messages.LMyoBijr5U(), errorSuffix });
                }
                else if (status == WebExceptionStatus.ConnectFailure)
                {
                    lastError = JoinParts(new string[] { Messages.gxMog0H8wV(), Messages.LMyoBijr5U(), Messages.ktCOTggZXt(), errorSuffix });
                }
                else if (status == WebExceptionStatus.Timeout)
                {
                    lastError = JoinParts(new string[] { Messages.gxMog0H8wV(), Messages.OejY3bUL6J(), Messages.LMyoBijr5U(), errorSuffix });
                }
                else if (status == WebExceptionStatus.ProtocolError)
                {
                    // The response's runtime type name is compared with a resource string before
                    // the cast, so other response types get the generic message instead of an
                    // invalid cast.
                    if (webEx.Response != null && webEx.Response.GetType().FullName.Equals(ResourceLookup.RVJCSRliqt(31530)))
                    {
                        HttpStatusCode statusCode = ((HttpWebResponse)webEx.Response).StatusCode;

                        // Only 401, 404, 407 and 408 get specific wording; every other HTTP status
                        // shares the default text.
                        switch (statusCode)
                        {
                            case HttpStatusCode.Unauthorized:
                                lastError = JoinParts(new string[] { Messages.gxMog0H8wV(), Messages.oe6oQvoxNW(), errorSuffix });
                                break;
                            case HttpStatusCode.NotFound:
                                lastError = JoinParts(new string[] { Messages.gxMog0H8wV(), Messages.MXxoWB43o2(), errorSuffix });
                                break;
                            case HttpStatusCode.ProxyAuthenticationRequired:
                                lastError = JoinParts(new string[] { Messages.gxMog0H8wV(), Messages.A7XOA4EpOt(), errorSuffix });
                                break;
                            case HttpStatusCode.RequestTimeout:
                                lastError = JoinParts(new string[] { Messages.gxMog0H8wV(), Messages.OejY3bUL6J(), errorSuffix });
                                break;
                            default:
                                lastError = JoinParts(new string[] { Messages.gxMog0H8wV(), Messages.ktCOTggZXt(), Messages.LMyoBijr5U(), errorSuffix });
                                break;
                        }
                    }
                    else
                    {
                        lastError = JoinParts(new string[] { Messages.gxMog0H8wV(), errorSuffix });
                    }
                }
                else
                {
                    lastError = JoinParts(new string[] { Messages.gxMog0H8wV(), errorSuffix });
                }

                throw new DeviceException(lastError);
            }
            catch (SoapException ex)
            {
                // The thrown exception carries the SOAP message itself, while lastError holds the
                // localized text.
                logger.LogMessage(-1, ResourceLookup.RVJCSRliqt(1072) + ex.Message);
                lastError = JoinParts(new string[] { Messages.nNGomVW1QE(), errorSuffix });
                throw new DeviceException(ex.Message);
            }
            catch (DeviceException ex)
            {
                logger.LogMessage(-1, ResourceLookup.RVJCSRliqt(1072) + ex.Message);
                lastError = ex.Message;
                throw;
            }
            catch (CryptoErrors.CryptoException ex)
            {
                // Exceptions of this type from signing, encrypting, decrypting or verifying are
                // reported with one fixed message.
                logger.LogMessage(-1, ResourceLookup.RVJCSRliqt(1072) + ex.Message);
                lastError = JoinParts(new string[] { Messages.jPVYwttWKi(), errorSuffix });
                throw new DeviceException(lastError);
            }
            catch (Exception ex)
            {
                // Catches the rest, such as int.Parse FormatException, XmlException while loading,
                // or null references from missing attributes, under the generic message.
                logger.LogMessage(-1, ResourceLookup.RVJCSRliqt(1072) + ex.Message);
                lastError = JoinParts(new string[] { Messages.gxMog0H8wV(), errorSuffix });
                throw new DeviceException(lastError);
            }

            // Reached only without an exception; in download mode response is still null.
            return response;
        }

        /// <summary>
        /// Returns an empty string when the root has no error-message node; otherwise returns one
        /// text per message node, each followed by the separator string.
        /// </summary>
        private string BuildErrorText(XmlDocument document)
        {
            string text = "";

            XmlNode errorMessages = document.DocumentElement.SelectSingleNode(LicenceCatalog.ErrorMsgs);

            if (errorMessages == null)
            {
                return text;
            }

            XmlNodeList messageNodes = errorMessages.SelectNodes(LicenceCatalog.Msg);
            int code = 0;

            for (int index = 0; messageNodes != null && index < messageNodes.Count; index++)
            {
                try
                {
                    // A missing or non-numeric Text attribute yields code 0 instead of an
                    // exception.
                    code = int.Parse(messageNodes[index].Attributes[LicenceData.Attributes.AttributeNameTable.Text].Value);
                }
                catch
                {
                    code = 0;
                }

                // Code 128 always gets its fixed message, whatever description the node carries.
                if (code == 128)
                {
                    text += Messages.sx6YUMij5I();
                }
                else
                {
                    string description = "";

                    try
                    {
                        description = messageNodes[index].Attributes[LicenceData.Attributes.AttributeNameTable.Desc].Value;
                    }
                    catch
                    {
                    }

                    // A non-empty Desc attribute is preferred; otherwise the numeric code is
                    // formatted into a generic message.
                    if (description != null && description.Length > 0)
                    {
                        text += description;
                    }
                    else
                    {
                        text += string.Format(Messages.TLyY5exbVE(), code.ToString());
                    }
                }

                text += ResourceLookup.RVJCSRliqt(706);
            }

            // With an error-message node but no message children the loop never runs and code is
            // still 0, so the reply is still treated as an error with code 0.
            if (text.Length == 0)
            {
                text += string.Format(Messages.TLyY5exbVE(), code.ToString());
            }

            return text;
        }

        /// <summary>
        /// Performs the same stamp, sign and encrypt steps as DownloadUpdate, but with the caller's
        /// timestamp and an explicit format string; the caller must pass the same timestamp to
        /// TryLoadDocument to match the reply.
        /// </summary>
        internal byte[] SerializeWithTimestamp(XmlDocument document, DateTime timestamp, string requestType)
        {
            string localTime = timestamp.ToString(ResourceLookup.RVJCSRliqt(364), CultureInfo.InvariantCulture);

            DateTime utcTimestamp = timestamp.ToUniversalTime();

            string utcTime = utcTimestamp.ToString(ResourceLookup.RVJCSRliqt(364), CultureInfo.InvariantCulture);

            // The format is applied to both the local and the UTC string, so the stamped pair
            // stays consistent.
            attributeWriter.WriteAttributes(ref document, localTime, utcTime, requestType);

            CryptoHelper.SignXml(ref document);

            MemoryStream stream = new MemoryStream();

            document.Save(stream);

            return (byte[])CryptoHelper.EncryptAes(stream);
        }

        /// <summary>
        /// Decryption, loading and signature verification run outside the try, so their exceptions
        /// reach the caller; only a missing or mismatched TS attribute returns false. The document
        /// is assigned through ref even when the result is false, and no clock-window or error-list
        /// check is done here.
        /// </summary>
        internal bool TryLoadDocument(byte[] data, DateTime timestamp, ref XmlDocument document)
        {
            bool matches = false;

            byte[] plain = (byte[])CryptoHelper.DecryptAes(data);

            MemoryStream stream = new MemoryStream(plain);

            document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(stream);

            CryptoHelper.VerifyXmlSignature(ref document);

            try
            {
                string echoedTime = document.DocumentElement.Attributes[LicenceData.Attributes.AttributeNameTable.TS].Value;

                // The timestamp is formatted as SerializeWithTimestamp stamps the request.
                string expectedTime = timestamp.ToString(ResourceLookup.RVJCSRliqt(364), CultureInfo.InvariantCulture);

                // The comparison is ordinal and exact, so a timestamp differing only in a part the
                // format does not show would still match.
                matches = expectedTime.Equals(echoedTime);
            }
            catch
            {
                matches = false;
            }

            return matches;
        }
    }
}

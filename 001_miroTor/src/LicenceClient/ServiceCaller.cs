/*
 * Sends an XML document through RemoteXmlClient and returns the parsed reply, serialising calls on
 * LockObject and exposing a Busy or Ready status. Call wraps SendDocument, and both take the same
 * lock; C# monitors let the owning thread take a lock again, so Call does not block itself.
 */
using System;
using System.Xml;
using App.RemoteClient;

namespace LicenceClient
{
    internal partial class ServiceCaller
    {
        internal enum CallStatus { Ready, Busy, Processing }

        /// <summary>
        /// Internal, so other code can hold the same lock to keep service calls out while it runs.
        /// </summary>
        internal object LockObject;
        private CallStatus m_State;
        /// <summary>
        /// Read without taking the lock, so it is only a snapshot of the status.
        /// </summary>
        internal CallStatus State
        {
            get
            {
                return m_State;
            }
        }

        internal ServiceCaller()
        {
            m_State = CallStatus.Ready;
            LockObject = new object();
        }

        internal void RegisterCallback(talveNia.CallBackMethod e)
        {
            RemoteXmlClient.RegisterCallback(e);
        }

        internal XmlDocument Call(XmlDocument _callDoc)
        {
            XmlDocument oResponse = null;
            lock (LockObject)
            {
                try
                {
                    m_State = CallStatus.Busy;
                    oResponse = SendDocument(_callDoc);
                }
                catch (Exception ex5)
                {
                    m_State = CallStatus.Ready;
                    throw;
                }
                finally
                {
                    m_State = CallStatus.Ready;
                }

                return oResponse;
            }
        }

        internal XmlDocument SendDocument(XmlDocument e)
        {
            XmlDocument _Response = null;
            lock (LockObject)
            {
                try
                {
                    m_State = CallStatus.Busy;
                    System.IO.MemoryStream _iMS = new System.IO.MemoryStream();
                    e.Save(_iMS);
                    System.IO.MemoryStream _oMS = new System.IO.MemoryStream();
                    RemoteXmlClient.Call(_iMS, ref _oMS);
                    // A reply of zero or one byte is treated as no reply, and a reply that fails
                    // to load as XML also gives null, so callers get null rather than an exception
                    // in both cases.
                    if (_oMS.Length > 1L)
                    {
                        _Response = new XmlDocument();
                        try
                        {
                            _Response.Load(_oMS);
                        }
                        catch (Exception ex11)
                        {
                            _Response = null;
                        }
                    }
                }
                catch (Exception ex12)
                {
                    throw;
                }
                finally
                {
                    // Status returns to Ready whether the call succeeds or throws; exceptions from
                    // saving or from the remote call reach the caller.
                    m_State = CallStatus.Ready;
                }

                return _Response;
            }
        }
    }
}

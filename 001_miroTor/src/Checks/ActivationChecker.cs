/*
 * Implements the ILifecycle checks for licensing. IsActive asks the licence service for a status,
 * IsEnabled probes write access to the licences folder, and Reset sends a licence update request.
 * Both service calls build their request with LicenceXmlBuilder.CreateLicenceRequest and send it
 * through the SOAP client from Startup2.
 */
using System;
using LicenceXml;
using LicensingCore;
using Lifecycle;
using Launcher;

namespace Checks
{
    internal class ActivationChecker : ILifecycle
    {
        bool ILifecycle.IsActive()
        {
            bool _AdminOK = true;
            LicenceXmlBuilder _Q = new LicenceXmlBuilder(Startup2.GetLogger());
            System.Xml.XmlDocument _OutDoc = _Q.CreateLicenceRequest(LicenseSettings.ResourceText19());
            System.Xml.XmlDocument _ResponseDoc = Startup2.GetSoapClient().Call(_OutDoc);
            System.Xml.XmlNode _Node = _ResponseDoc.DocumentElement.SelectSingleNode(LicenseSettings.EndPoint());
            // A reply without the operation node or its status attribute counts as active, so
            // false comes only from a present attribute that is not exactly "OK".
            if (_Node != null &&
                _Node.Attributes != null &&
                _Node.Attributes[LicenseSettings.ResourceText35()] != null)
            {
                _AdminOK = _Node.Attributes[LicenseSettings.ResourceText35()].Value.ToString() == "OK";
            }

            return _AdminOK;
        }

        bool ILifecycle.IsEnabled()
        {
            bool _CFW = false;
            // File.Create overwrites any file already at this path before it is deleted, and any
            // exception, such as denied access, yields false.
            System.String _Path = Startup2.GetConfigProvider().Licences + "\\123.data";
            try
            {
                System.IO.FileStream _FS = System.IO.File.Create(_Path);
                if (_FS != null)
                {
                    _FS.Close();
                }

                System.IO.File.Delete(_Path);
                _CFW = true;
            }
            catch (System.Exception ex)
            {
                _CFW = false;
            }

            return _CFW;
        }

        void ILifecycle.Reset()
        {
            LicenceXmlBuilder _Q = new LicenceXmlBuilder(Startup2.GetLogger());
            System.Xml.XmlDocument _OutDoc = _Q.CreateLicenceRequest(LicenseSettings.FctUpdLic);
            // The reply is not read.
            Startup2.GetSoapClient().Call(_OutDoc);
        }
    }
}

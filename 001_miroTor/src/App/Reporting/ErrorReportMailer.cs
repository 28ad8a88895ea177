/*
 * Gathers the fields of an error report. SMTP settings and user contact details are loaded from
 * LicenceStorage under a single section when the object is constructed, and SaveSettings writes
 * the same nine values back. HasRequiredFields checks them; the constructor stores its result once
 * in IsComplete, so any later edit to a field needs a fresh call. BuildReportBody should run only
 * once the fields are final, because it assembles ReportBody from their current values and from
 * the activation state reported by miroTorMainFrame.
 */
using miroTor;
using miroTor.Properties;
using LicenceStore;
using ResourceStrings;
using Startup;
using System.Collections.Generic;

namespace App.Reporting
{
    internal partial class ErrorReportMailer
    {
        /// <summary>
        /// This enum has a single member, so State can only ever hold None, the default the
        /// constructor assigns.
        /// </summary>
        internal enum SendStatus { None }

        public string ReportBody;

        public string Title;

        public string Comment;

        public string Notes;

        public string Description;

        public string AppVersion;

        public string SmtpHost;

        public string SmtpPort;

        public string SmtpUser;

        public string ProductCode;

        public string UserName;

        public string UserEmail;

        public string UserPhone;

        public string Feedback;

        public string RecipientAddress;

        /// <summary>
        /// A snapshot of HasRequiredFields taken in the constructor; it is not refreshed when
        /// fields change.
        /// </summary>
        public bool IsComplete;

        public bool IsSent;

        public SendStatus State;

        /// <summary>
        /// Starts as SendingMessage followed by a table suffix.
        /// </summary>
        public string StatusText;

        public string SendingMessage;

        /// <summary>
        /// Each key property below is looked up inside a one-element path list holding this section
        /// name, so every stored value sits in the same storage section.
        /// </summary>
        private static string SettingsSection
        {
            get { return StringTable.Cjvtf0fWIq(36284); }
        }

        private static string SmtpUserKey
        {
            get { return StringTable.Cjvtf0fWIq(36300); }
        }

        private static string SmtpHostKey
        {
            get { return StringTable.Cjvtf0fWIq(36316); }
        }

        private static string SmtpPortKey
        {
            get { return StringTable.Cjvtf0fWIq(36328); }
        }

        private static string ProductCodeKey
        {
            get { return StringTable.Cjvtf0fWIq(2690); }
        }

        private static string UserNameKey
        {
            get { return StringTable.Cjvtf0fWIq(36336); }
        }

        private static string UserEmailKey
        {
            get { return StringTable.Cjvtf0fWIq(36346); }
        }

        private static string UserPhoneKey
        {
            get { return StringTable.Cjvtf0fWIq(36356); }
        }

        private static string FeedbackKey
        {
            get { return StringTable.Cjvtf0fWIq(2822); }
        }

        private static string RecipientKey
        {
            get { return StringTable.Cjvtf0fWIq(1200); }
        }

        private static string DefaultSmtpPort
        {
            get { return StringTable.Cjvtf0fWIq(36366); }
        }

        public ErrorReportMailer()
        {
            AppBootstrap.Initialize();
            Title = "";
            Comment = "";
            Notes = "";
            Description = "";
            AppVersion = StringTable.Cjvtf0fWIq(36412);
            // The path list holds the single settings section that each of the following lookups
            // uses.
            List<string> section = new List<string>();
            section.Add(SettingsSection);
            SmtpHost = LicenceStorage.GetAttributeValue(section, SmtpHostKey);
            SmtpPort = LicenceStorage.GetAttributeValue(section, SmtpPortKey);
            // An empty stored port is replaced by the default, so a later SaveSettings persists
            // that default. The Length checks here and in HasRequiredFields throw if a lookup
            // yields null.
            if (SmtpPort.Length == 0)
            {
                SmtpPort = DefaultSmtpPort;
            }
            SmtpUser = LicenceStorage.GetAttributeValue(section, SmtpUserKey);
            ProductCode = LicenceStorage.GetAttributeValue(section, ProductCodeKey);
            UserName = LicenceStorage.GetAttributeValue(section, UserNameKey);
            UserEmail = LicenceStorage.GetAttributeValue(section, UserEmailKey);
            UserPhone = LicenceStorage.GetAttributeValue(section, UserPhoneKey);
            Feedback = LicenceStorage.GetAttributeValue(section, FeedbackKey);
            RecipientAddress = LicenceStorage.GetAttributeValue(section, RecipientKey);
            // Evaluated only after all nine stored values are loaded, because it checks them.
            IsComplete = HasRequiredFields();
            IsSent = false;
            SendingMessage = Resources.MsgText_SendingEmail;
            StatusText = SendingMessage + StringTable.Cjvtf0fWIq(36452);
            State = default(SendStatus);
        }

        public void BuildReportBody()
        {
            // ReportBody is rebuilt from scratch on each call, so calling twice does not duplicate
            // lines. Each of the five lines ends with the same terminator string, except the
            // activation line, which uses its own.
            ReportBody = "";
            ReportBody = ReportBody + StringTable.Cjvtf0fWIq(36462) + AppVersion + StringTable.Cjvtf0fWIq(62);
            // Name, email and phone share one line, joined by a single separator string.
            ReportBody = ReportBody + StringTable.Cjvtf0fWIq(36484) + UserName + StringTable.Cjvtf0fWIq(28238) + UserEmail + StringTable.Cjvtf0fWIq(28238) + UserPhone + StringTable.Cjvtf0fWIq(62);
            ReportBody = ReportBody + StringTable.Cjvtf0fWIq(36518) + ProductCode + StringTable.Cjvtf0fWIq(62);
            ReportBody = ReportBody + StringTable.Cjvtf0fWIq(36546) + miroTorMainFrame.GetActivationState() + StringTable.Cjvtf0fWIq(36578);
            ReportBody = ReportBody + StringTable.Cjvtf0fWIq(36588) + Feedback + StringTable.Cjvtf0fWIq(62);
        }

        public bool HasRequiredFields()
        {
            // The contact fields need at least five characters each, so a four-character phone
            // such as "1234" fails. The others only need to be non-empty, and any null field
            // throws instead of returning false.
            return UserName.Length >= 5
                && UserEmail.Length >= 5
                && UserPhone.Length >= 5
                && ProductCode.Length != 0
                && SmtpHost.Length != 0
                && SmtpPort.Length != 0
                && SmtpUser.Length != 0
                && AppVersion.Length != 0
                && RecipientAddress.Length != 0;
        }

        /// <summary>
        /// Writes back the same nine values the constructor reads. AppVersion, Title, Comment,
        /// Notes and Description are not persisted.
        /// </summary>
        public void SaveSettings()
        {
            List<string> section = new List<string>();
            section.Add(SettingsSection);
            LicenceStorage.SetAttributeValue(section, ProductCodeKey, ProductCode);
            LicenceStorage.SetAttributeValue(section, SmtpHostKey, SmtpHost);
            LicenceStorage.SetAttributeValue(section, SmtpPortKey, SmtpPort);
            LicenceStorage.SetAttributeValue(section, SmtpUserKey, SmtpUser);
            LicenceStorage.SetAttributeValue(section, UserNameKey, UserName);
            LicenceStorage.SetAttributeValue(section, UserEmailKey, UserEmail);
            LicenceStorage.SetAttributeValue(section, UserPhoneKey, UserPhone);
            LicenceStorage.SetAttributeValue(section, FeedbackKey, Feedback);
            LicenceStorage.SetAttributeValue(section, RecipientKey, RecipientAddress);
        }
    }
}

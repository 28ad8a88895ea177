using System;
using System.IO;
using System.Runtime.Serialization;
using LicenceActivation;
using Xunit;
using Kind = LicenceActivation.LicenceActivator.ActivationKind;
using Result = LicenceActivation.LicenceActivator.KeyValidationResult;

namespace miroTor.Tests
{
    public class ActivationTests
    {
        // The activator's constructor asks the licensing library for the dongles, a request
        // that stops at the hidden XML version; the rules below do not depend on it.
        private static LicenceActivator Activator(string name, string company, string email, Kind kind, string key)
        {
            // No constructor or field initialiser runs, so only the members set below hold values;
            // everything else keeps its default.
            LicenceActivator a = (LicenceActivator)FormatterServices.GetUninitializedObject(typeof(LicenceActivator));
            a.UserName = name;
            a.UserCompany = company;
            a.UserEmail = email;
            a.ActivationType = kind;
            a.ProductKey = key;
            return a;
        }

        [Fact]
        public void CustomerDataAndKeyRules()
        {
            // Checks run in the order name, company, email. Each case fills the earlier fields, so
            // the result is the first one missing.
            Assert.Equal(Result.MissingUserName, Activator("", "c", "m", Kind.Full, "").ValidateProductKey());
            Assert.Equal(Result.MissingCompany, Activator("n", "", "m", Kind.Full, "").ValidateProductKey());
            Assert.Equal(Result.InvalidEmail, Activator("n", "c", "", Kind.Full, "").ValidateProductKey());
            // The address must contain both hidden marker strings (stood in for by their ids).
            Assert.Equal(Result.InvalidEmail, Activator("n", "c", "user-28238", Kind.Full, "").ValidateProductKey());

            LicenceActivator full = Activator("n", "c", "user36694host28238", Kind.Full, "1234567890123456");
            Assert.Equal(Result.Valid, full.ValidateProductKey());
            Assert.True(full.IsKeyValid);
            // A 16-digit key passes validation but leaves IsProductKeyValid false; the 17-digit
            // key below sets it.
            Assert.False(full.IsProductKeyValid);
            full.ProductKey = "12345678901234567";
            full.ValidateProductKey();
            Assert.True(full.IsProductKeyValid);

            // A demo activation needs no key.
            LicenceActivator demo = Activator("n", "c", "user36694host28238", Kind.Demo, "");
            demo.ValidateProductKey();
            Assert.True(demo.IsProductKeyValid);
        }

        [Fact]
        public void ActivationFileWithoutVerifiableSignatureIsRefused()
        {
            string path = Path.GetTempFileName();
            // The file carries only a timestamp and no signature, so it must be refused with the
            // import-key message.
            File.WriteAllText(path, "<Licences TS=\"01/01/2030 00:00:00\"/>");
            LicenceActivator a = Activator("n", "c", "m", Kind.Full, "");
            Exception refused = Assert.Throws<Exception>(() => a.ValidateLicenceFile(path));
            Assert.Equal(Properties.Resources.ErrMsg_ImportKey, refused.Message);
            File.Delete(path);
        }
    }
}

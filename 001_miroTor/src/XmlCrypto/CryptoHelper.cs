using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Data;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using CodecErrors;
using ResourceStrings;

namespace XmlCrypto
{
    class CryptoHelper
    {
        //RSA 필요
        static private byte[] IvA = new byte[16];	// placeholder
        static private byte[] KeyA = new byte[16];	// placeholder

        static private byte[] IvB = new byte[16];	// placeholder
        static private byte[] KeyB = new byte[16];	// placeholder

        static byte[] SigningKeyBlob = new byte[0];//RSA개인키 (placeholder)

        static byte[] VerifyKeyBlob = new byte[0];//RSA공개키 (placeholder)

        internal static void VerifyXmlSignature(ref XmlDocument e)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            try
            {
                rsa.ImportCspBlob(VerifyKeyBlob);
            }
            catch (Exception ex)
            {
                throw new CodecException(CodecException.ErrorKind.KeyImportFailed, ex.Message);
            }
            SignedXml signedXml = null;
            XmlNodeList nodes = null;
            try
            {
                signedXml = new SignedXml(e);
                nodes = e.GetElementsByTagName(StringTable.GetString(0x0046));
                signedXml.LoadXml((XmlElement)nodes[0]);
            }
            catch (Exception ex)
            {
                throw new CodecException(CodecException.ErrorKind.SignatureLoadFailed, ex.Message);
            }

            if (!signedXml.CheckSignature(rsa))
            {
                throw new CodecException(CodecException.ErrorKind.SignatureInvalid, StringTable.GetString(0x005C));
            }

        }

        internal static void SignXml(ref XmlDocument e)
        {
            try
            {
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                rsa.ImportCspBlob(SigningKeyBlob);

                SignedXml signedXml = new SignedXml(e);
                signedXml.SigningKey = rsa;

                Reference reference = new Reference();
                reference.Uri = "";
                XmlDsigEnvelopedSignatureTransform transform = new XmlDsigEnvelopedSignatureTransform();
                reference.AddTransform(transform);
                signedXml.AddReference(reference);
                signedXml.ComputeSignature();
                XmlElement signatureElement = signedXml.GetXml();
                e.DocumentElement.AppendChild(e.ImportNode(signatureElement, true));
            }
            catch (Exception ex)
            {
                throw new CodecException(CodecException.ErrorKind.SigningFailed, ex.Message);
            }
        }


        //AES128 암호화
        internal static byte[] EncryptWithKeyA(MemoryStream e)
        {
            MemoryStream output = null;
            MemoryStream padded = null;
            AesCryptoServiceProvider aes = null;
            ICryptoTransform encryptor = null;
            CryptoStream cryptoStream = null;
            try
            {
                aes = new AesCryptoServiceProvider();
                aes.KeySize = 128;
                output = new MemoryStream();
                padded = new MemoryStream();
                encryptor = aes.CreateEncryptor(KeyA, IvA);
                long paddedLength = e.Length + (encryptor.InputBlockSize - ((e.Length + encryptor.InputBlockSize) % encryptor.InputBlockSize));
                padded.Write(e.ToArray(), 0, (int)e.Length);
                for (long i = e.Length; i < paddedLength; i++)
                    padded.WriteByte(0x00);
                padded.Seek(0, SeekOrigin.Begin);
                cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write);
                cryptoStream.Write(padded.ToArray(), 0, (int)padded.Length);
            }
            catch (Exception ex)
            {
                throw new CodecException(CodecException.ErrorKind.EncryptionFailed, ex.Message);
            }
            finally
            {
                if (aes != null) aes.Clear();
                if (cryptoStream != null) cryptoStream.Close();
                if (padded != null) padded.Close();
            }
            return (output == null) ? null : output.ToArray();
        }

        internal static byte[] DecryptWithKeyA(byte[] e)
        {
            MemoryStream input = null;
            CryptoStream cryptoStream = null;
            AesCryptoServiceProvider aes = null;
            byte[] result = new byte[1];
            try
            {
                aes = new AesCryptoServiceProvider();
                aes.KeySize = 128;
                ICryptoTransform decryptor = aes.CreateDecryptor(KeyA, IvA);
                input = new MemoryStream();
                input.Write(e, 0, e.Length);
                for (int i = 0; i < decryptor.InputBlockSize; i++ )
                    input.WriteByte(0x00);
                input.Seek(0, SeekOrigin.Begin);
                cryptoStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read);
                result = new byte[e.Length];
                cryptoStream.Read(result, 0, result.Length);
            }
            catch (Exception ex)
            {
                throw new CodecException(CodecException.ErrorKind.DecryptionFailed, ex.Message);
            }
            finally
            {
                if (aes != null) aes.Clear();
                try { if (cryptoStream != null) {cryptoStream.Close();} } catch { }
                if (input != null) input.Close();
            }

            return result;
        }

        internal static byte[] EncryptWithKeyB(MemoryStream e)
        {
            MemoryStream output = null;
            MemoryStream padded = null;
            AesCryptoServiceProvider aes = null;
            ICryptoTransform encryptor = null;
            CryptoStream cryptoStream = null;
            try
            {
                aes = new AesCryptoServiceProvider();
                aes.KeySize = 128;
                output = new MemoryStream();
                padded = new MemoryStream();
                encryptor = aes.CreateEncryptor(KeyB, IvB);
                long paddedLength = e.Length + (encryptor.InputBlockSize - ((e.Length + encryptor.InputBlockSize) % encryptor.InputBlockSize));
                padded.Write(e.ToArray(), 0, (int)e.Length);
                for (long i = e.Length; i < paddedLength; i++)
                    padded.WriteByte(0x00);
                padded.Seek(0, SeekOrigin.Begin);
                cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write);
                cryptoStream.Write(padded.ToArray(), 0, (int)padded.Length);
            }
            catch (Exception ex)
            {
                throw new CodecException(CodecException.ErrorKind.EncryptionFailed, ex.Message);
            }
            finally
            {
                if (aes != null) aes.Clear();
                if (cryptoStream != null) cryptoStream.Close();
                if (padded != null) padded.Close();
            }
            return (output == null) ? null : output.ToArray();
        }
    }
}

/*
 * Signs and verifies XML documents with RSA keys loaded from CSP blobs, and encrypts or decrypts
 * byte data with AES using key and IV pairs kept in static fields. SignXml and VerifyXmlSignature
 * form one pair that share the enveloped-signature layout. EncryptAes and DecryptAes share aesKey
 * and aesIv, while EncryptAesFixedKey uses the separate fixed pair. Each failure is rethrown as a
 * CryptoException whose error code names the step that failed and whose text is the inner message.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using CryptoErrors;

namespace App.Cryptography {
   internal class CryptoHelper {
      private static byte[] aesIv;
      private static byte[] aesKey;
      private static byte[] fixedAesIv;
      private static byte[] fixedAesKey;
      /// <summary>
      /// CSP blob imported by SignXml, which needs the private key.
      /// </summary>
      private static byte[] signingKeyBlob;
      /// <summary>
      /// CSP blob imported by VerifyXmlSignature to check signatures.
      /// </summary>
      private static byte[] verificationKeyBlob;

      internal CryptoHelper() {
      }

      /// <summary>
      /// Each step that fails is wrapped in its own error code. If the document has no matching
      /// element, the cast yields null and LoadXml throws, which surfaces as LoadXmlToDigi. Only
      /// the first matching element is checked.
      /// </summary>
      internal static void VerifyXmlSignature(ref XmlDocument document) {
         RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
         try {
            rsa.ImportCspBlob(verificationKeyBlob);
         } catch (Exception ex) {
            throw new CryptoException(CryptoException.CryptoErrorCode.LoadKey, ex.Message);
         }
         SignedXml signedXml = null;
         XmlNodeList signatureNodes = null;
         try {
            signedXml = new SignedXml(document);
            signatureNodes = document.GetElementsByTagName((string)Localization2.ResourceLookup.RVJCSRliqt(714));
            signedXml.LoadXml((XmlElement)signatureNodes[0]);
         } catch (Exception ex) {
            throw new CryptoException(CryptoException.CryptoErrorCode.LoadXmlToDigi, ex.Message);
         }
         // A signature that fails the check raises the Sign error code, so a normal return means
         // the signature verified.
         bool invalid = !signedXml.CheckSignature(rsa);
         if (invalid) {
            throw new CryptoException(CryptoException.CryptoErrorCode.Sign, Localization2.ResourceLookup.RVJCSRliqt(736));
         }
      }

      /// <summary>
      /// An empty Uri covers the whole document. The enveloped transform leaves the signature
      /// element out of the digest, so appending it as the last child of the root afterwards does
      /// not break it.
      /// </summary>
      internal static void SignXml(ref XmlDocument document) {
         try {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportCspBlob(signingKeyBlob);
            SignedXml signedXml = new SignedXml(document);
            signedXml.SigningKey = rsa;
            Reference reference = new Reference();
            reference.Uri = "";
            XmlDsigEnvelopedSignatureTransform transform = new XmlDsigEnvelopedSignatureTransform();
            reference.AddTransform(transform);
            signedXml.AddReference(reference);
            signedXml.ComputeSignature();
            XmlElement signature = signedXml.GetXml();
            // ImportNode makes a deep copy of the signature that is owned by this document, so it
            // can be appended to the root.
            document.DocumentElement.AppendChild(document.ImportNode(signature, true));
         } catch (Exception ex) {
            throw new CryptoException(CryptoException.CryptoErrorCode.SignForDigi, ex.Message);
         }
      }

      /// <summary>
      /// The data must be a MemoryStream, because it is cast to Stream for its length and to
      /// MemoryStream for its bytes. Any other type fails the cast and surfaces as the Compress
      /// error code.
      /// </summary>
      internal static byte[] EncryptAes(object data) {
         MemoryStream output = null;
         MemoryStream padded = null;
         AesCryptoServiceProvider aes = null;
         ICryptoTransform encryptor = null;
         CryptoStream cryptoStream = null;
         try {
            aes = new AesCryptoServiceProvider();
            aes.KeySize = 128;
            output = new MemoryStream();
            padded = new MemoryStream();
            encryptor = aes.CreateEncryptor(aesKey, aesIv);
            long inputLength = ((Stream)data).Length;
            // Rounds up to the next block boundary and always adds at least one byte. With a
            // 16-byte block, 20 bytes give 20 + 16 - 4 = 32, and 32 bytes give 32 + 16 - 0 = 48.
            long paddedLength = inputLength + encryptor.InputBlockSize - (inputLength + encryptor.InputBlockSize) % encryptor.InputBlockSize;
            padded.Write(((MemoryStream)data).ToArray(), 0, (int)inputLength);
            for (long position = inputLength; position < paddedLength; position++) {
               padded.WriteByte(0);
            }
            padded.Seek(0, SeekOrigin.Begin);
            cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(padded.ToArray(), 0, (int)padded.Length);
         } catch (Exception ex) {
            throw new CryptoException(CryptoException.CryptoErrorCode.Compress, ex.Message);
         } finally {
            if (aes != null) {
               aes.Clear();
            }
            if (cryptoStream != null) {
               // Closing the CryptoStream writes the final block into output. This must happen
               // before output.ToArray below, which still works on the closed MemoryStream.
               cryptoStream.Close();
            }
            if (padded != null) {
               padded.Close();
            }
         }
         return output != null ? output.ToArray() : null;
      }

      /// <summary>
      /// Takes the ciphertext as a byte array. One extra block of zero bytes is written after the
      /// ciphertext before it is read back through the decryptor.
      /// </summary>
      internal static byte[] DecryptAes(object data) {
         MemoryStream buffer = null;
         CryptoStream cryptoStream = null;
         byte[] result = new byte[1];
         AesCryptoServiceProvider aes = null;
         try {
            aes = new AesCryptoServiceProvider();
            aes.KeySize = 128;
            ICryptoTransform decryptor = aes.CreateDecryptor(aesKey, aesIv);
            buffer = new MemoryStream();
            byte[] input = (byte[])data;
            buffer.Write(input, 0, input.Length);
            for (int count = 0; count < decryptor.InputBlockSize; count++) {
               buffer.WriteByte(0);
            }
            buffer.Seek(0, SeekOrigin.Begin);
            cryptoStream = new CryptoStream(buffer, decryptor, CryptoStreamMode.Read);
            // The result is sized to the ciphertext length and filled by a single Read. Any bytes
            // that Read does not fill stay zero, and the zero padding added during encryption
            // remains in the result.
            result = new byte[input.Length];
            cryptoStream.Read(result, 0, result.Length);
         } catch (Exception ex) {
            throw new CryptoException(CryptoException.CryptoErrorCode.DeCompress, ex.Message);
         } finally {
            if (aes != null) {
               aes.Clear();
            }
            try {
               if (cryptoStream != null) {
                  cryptoStream.Close();
               }
            } catch {
            }
            if (buffer != null) {
               buffer.Close();
            }
         }
         return result;
      }

      /// <summary>
      /// Works like EncryptAes, but with fixedAesKey and fixedAesIv in place of the shared key
      /// pair.
      /// </summary>
      internal static byte[] EncryptAesFixedKey(object data) {
         MemoryStream output = null;
         MemoryStream padded = null;
         AesCryptoServiceProvider aes = null;
         ICryptoTransform encryptor = null;
         CryptoStream cryptoStream = null;
         try {
            aes = new AesCryptoServiceProvider();
            aes.KeySize = 128;
            output = new MemoryStream();
            padded = new MemoryStream();
            encryptor = aes.CreateEncryptor(fixedAesKey, fixedAesIv);
            long inputLength = ((Stream)data).Length;
            long paddedLength = inputLength + encryptor.InputBlockSize - (inputLength + encryptor.InputBlockSize) % encryptor.InputBlockSize;
            padded.Write(((MemoryStream)data).ToArray(), 0, (int)inputLength);
            for (long position = inputLength; position < paddedLength; position++) {
               padded.WriteByte(0);
            }
            padded.Seek(0, SeekOrigin.Begin);
            cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(padded.ToArray(), 0, (int)padded.Length);
         } catch (Exception ex) {
            throw new CryptoException(CryptoException.CryptoErrorCode.Compress, ex.Message);
         } finally {
            if (aes != null) {
               aes.Clear();
            }
            if (cryptoStream != null) {
               cryptoStream.Close();
            }
            if (padded != null) {
               padded.Close();
            }
         }
         return output != null ? output.ToArray() : null;
      }
   }
}

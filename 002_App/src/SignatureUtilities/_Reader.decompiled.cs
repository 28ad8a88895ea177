/*
 * Signs and verifies XML documents with RSA key blobs held in static fields, and encrypts or
 * decrypts byte buffers with AES under two separate key and IV pairs. Signing adds an enveloped
 * signature over the whole document to the root element. Verification loads the first element
 * whose tag comes from a resource string and checks it against the public blob. Both encryptors
 * zero-pad the input up to a block boundary before encrypting. The decryptor uses the same key
 * fields as the first encryptor only. Failures in the main steps are rethrown as CryptoException,
 * with a kind naming the step.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Bootstrap;
using DGaQi9s8GTPIO59taR;
using Resources;

namespace SignatureUtilities
{
	internal class CryptoHelper
	{
		/// <summary>
		/// None of the six key and IV fields is assigned in this class, and each is cast to byte[]
		/// where it is used.
		/// </summary>
		private static object EncryptionIv;

		private static object EncryptionKey;

		private static object StreamIv;

		private static object StreamKey;

		/// <summary>
		/// PrivateKeyBlob feeds SignXml and PublicKeyBlob feeds VerifyXmlSignature, both as CSP
		/// blobs imported into RSACryptoServiceProvider.
		/// </summary>
		private static object PrivateKeyBlob;

		private static object PublicKeyBlob;

		/// <summary>
		/// Only instance construction runs the bootstrap step; the static methods below can be
		/// called without it.
		/// </summary>
		internal CryptoHelper()
		{
			InitializeDependencies();
		}

		/// <summary>
		/// Returns normally only when the signature checks out. A failed key import, a failed
		/// signature load or a false check each throws a CryptoException of a different kind.
		/// </summary>
		internal static void VerifyXmlSignature(ref XmlDocument e)
		{
			RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider();
			try
			{
				ImportRsaKeyBlob(rSACryptoServiceProvider, PublicKeyBlob);
			}
			catch (Exception ex2)
			{
				throw new CryptoException(CryptoException.CryptoErrorKind.KeyImportFailed, ex2.Message);
			}
			SignedXml signedXml = null;
			XmlNodeList xmlNodeList = null;
			try
			{
				signedXml = new SignedXml(e);
				// Only the first matching element is loaded. If there is none, the indexer yields
				// null, LoadXml throws, and the error becomes SignatureLoadFailed.
				xmlNodeList = (XmlNodeList)SelectElementsByTag(e, ResourceStrings.gheDKg0V85(714));
				LoadSignedXml(signedXml, (XmlElement)xmlNodeList[0]);
			}
			catch (Exception ex)
			{
				throw new CryptoException(CryptoException.CryptoErrorKind.SignatureLoadFailed, (string)GetExceptionMessage(ex));
			}
			// Exceptions raised by CheckSignature itself are outside any try block and propagate
			// unchanged; only a false result becomes SignatureInvalid.
			bool flag3 = !CheckXmlSignature(signedXml, rSACryptoServiceProvider);
			if (flag3)
			{
				throw new CryptoException(CryptoException.CryptoErrorKind.SignatureInvalid, ResourceStrings.gheDKg0V85(736));
			}
		}

		/// <summary>
		/// Modifies the passed document in place by appending a Signature element, and wraps any
		/// failure as SigningFailed.
		/// </summary>
		internal static void SignXml(ref XmlDocument e)
		{
			try
			{
				RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider();
				ImportRsaKeyBlob(rSACryptoServiceProvider, PrivateKeyBlob);
				SignedXml signedXml = new SignedXml(e);
				SetSigningKey(signedXml, rSACryptoServiceProvider);
				Reference reference = new Reference();
				// An empty Uri makes the reference cover the whole document. The enveloped
				// transform leaves the Signature element out of the digest, so appending it
				// afterwards does not break verification.
				SetReferenceUri(reference, "");
				XmlDsigEnvelopedSignatureTransform transform = new XmlDsigEnvelopedSignatureTransform();
				reference.AddTransform(transform);
				AddSignatureReference(signedXml, reference);
				signedXml.ComputeSignature();
				XmlElement xmlElement = (XmlElement)GetSignatureXml(signedXml);
				// The signature is deep-imported into the document and becomes the last child of
				// the root element.
				AppendXmlNode(GetDocumentElement(e), ImportXmlNode(e, xmlElement, true));
			}
			catch (Exception ex)
			{
				throw new CryptoException(CryptoException.CryptoErrorKind.SigningFailed, (string)GetExceptionMessage(ex));
			}
		}

		/// <summary>
		/// The input is cast both to Stream and, through ToByteArray, to MemoryStream, so it must
		/// be a MemoryStream.
		/// </summary>
		internal static byte[] EncryptBytes(object e)
		{
			MemoryStream memoryStream = null;
			MemoryStream memoryStream2 = null;
			AesCryptoServiceProvider aesCryptoServiceProvider = null;
			ICryptoTransform cryptoTransform = null;
			CryptoStream cryptoStream = null;
			try
			{
				try
				{
					aesCryptoServiceProvider = new AesCryptoServiceProvider();
					SetKeySize(aesCryptoServiceProvider, 128);
					memoryStream = new MemoryStream();
					memoryStream2 = new MemoryStream();
					cryptoTransform = aesCryptoServiceProvider.CreateEncryptor((byte[])EncryptionKey, (byte[])EncryptionIv);
					// Rounds the length up to the next multiple of the block size, adding a full
					// block when the length is already aligned. With 16-byte blocks, 20 gives 36 -
					// 4 = 32, 32 gives 48 - 0 = 48, and 0 gives 16.
					long num = GetStreamLength(e) + GetInputBlockSize(cryptoTransform) - (((Stream)e).Length + GetInputBlockSize(cryptoTransform)) % GetInputBlockSize(cryptoTransform);
					WriteBytes(memoryStream2, ToByteArray(e), 0, (int)((Stream)e).Length);
					for (long num2 = ((Stream)e).Length; num2 < num; num2++)
					{
						WriteByteToStream(memoryStream2, 0);
					}
					SeekStream(memoryStream2, 0L, SeekOrigin.Begin);
					cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
					WriteBytes(cryptoStream, ToByteArray(memoryStream2), 0, (int)GetStreamLength(memoryStream2));
				}
				catch (Exception ex)
				{
					throw new CryptoException(CryptoException.CryptoErrorKind.EncryptionFailed, ex.Message);
				}
			}
			finally
			{
				if (aesCryptoServiceProvider != null)
				{
					aesCryptoServiceProvider.Clear();
				}
				// Closing the crypto stream here flushes its final block into memoryStream before
				// ToByteArray reads it below. MemoryStream.ToArray still works after the stream is
				// closed.
				if (cryptoStream != null)
				{
					cryptoStream.Close();
				}
				if (memoryStream2 != null)
				{
					CloseStream(memoryStream2);
				}
			}
			if (memoryStream == null)
			{
				return null;
			}
			return (byte[])ToByteArray(memoryStream);
		}

		/// <summary>
		/// Reverses EncryptBytes, since both use EncryptionKey and EncryptionIv. The result always
		/// has the ciphertext's length, so the encryptor's zero padding stays in the output and
		/// callers must strip it.
		/// </summary>
		internal static byte[] DecryptBytes(object e)
		{
			MemoryStream memoryStream = null;
			CryptoStream cryptoStream = null;
			AesCryptoServiceProvider aesCryptoServiceProvider = null;
			byte[] array = new byte[1];
			try
			{
				try
				{
					aesCryptoServiceProvider = new AesCryptoServiceProvider();
					SetKeySize(aesCryptoServiceProvider, 128);
					ICryptoTransform cryptoTransform = (ICryptoTransform)CreateDecryptorTransform(aesCryptoServiceProvider, EncryptionKey, EncryptionIv);
					memoryStream = new MemoryStream();
					WriteBytes(memoryStream, e, 0, ((Array)e).Length);
					// Appends one block of zero bytes after the ciphertext. The read below asks
					// for only the original ciphertext length.
					for (int num = 0; num < GetInputBlockSize(cryptoTransform); num++)
					{
						WriteByteToStream(memoryStream, 0);
					}
					memoryStream.Seek(0L, SeekOrigin.Begin);
					cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read);
					array = new byte[((Array)e).Length];
					ReadBytes(cryptoStream, array, 0, array.Length);
				}
				catch (Exception ex)
				{
					throw new CryptoException(CryptoException.CryptoErrorKind.DecryptionFailed, ex.Message);
				}
			}
			finally
			{
				if (aesCryptoServiceProvider != null)
				{
					aesCryptoServiceProvider.Clear();
				}
				// Any error raised while closing the crypto stream is discarded. Errors from the
				// read itself are still reported as DecryptionFailed.
				try
				{
					if (cryptoStream != null)
					{
						CloseStream(cryptoStream);
					}
				}
				catch
				{
				}
				if (memoryStream != null)
				{
					CloseStream(memoryStream);
				}
			}
			return array;
		}

		/// <summary>
		/// Follows the same steps and padding as EncryptBytes but uses StreamKey and StreamIv,
		/// which no decryptor in this class uses.
		/// </summary>
		internal static byte[] EncryptStreamPadded(object e)
		{
			MemoryStream memoryStream = null;
			MemoryStream memoryStream2 = null;
			AesCryptoServiceProvider aesCryptoServiceProvider = null;
			ICryptoTransform cryptoTransform = null;
			CryptoStream cryptoStream = null;
			try
			{
				try
				{
					aesCryptoServiceProvider = new AesCryptoServiceProvider();
					SetKeySize(aesCryptoServiceProvider, 128);
					memoryStream = new MemoryStream();
					memoryStream2 = new MemoryStream();
					cryptoTransform = (ICryptoTransform)CreateEncryptorTransform(aesCryptoServiceProvider, StreamKey, StreamIv);
					// Uses the same round-up as EncryptBytes: a 20-byte stream with 16-byte blocks
					// is padded to 32 bytes.
					long num = GetStreamLength(e) + cryptoTransform.InputBlockSize - (GetStreamLength(e) + GetInputBlockSize(cryptoTransform)) % cryptoTransform.InputBlockSize;
					WriteBytes(memoryStream2, ToByteArray(e), 0, (int)GetStreamLength(e));
					for (long num2 = GetStreamLength(e); num2 < num; num2++)
					{
						memoryStream2.WriteByte(0);
					}
					SeekStream(memoryStream2, 0L, SeekOrigin.Begin);
					cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
					WriteBytes(cryptoStream, ToByteArray(memoryStream2), 0, (int)GetStreamLength(memoryStream2));
				}
				catch (Exception ex)
				{
					throw new CryptoException(CryptoException.CryptoErrorKind.EncryptionFailed, ex.Message);
				}
			}
			finally
			{
				if (aesCryptoServiceProvider != null)
				{
					ClearAlgorithm(aesCryptoServiceProvider);
				}
				if (cryptoStream != null)
				{
					cryptoStream.Close();
				}
				if (memoryStream2 != null)
				{
					CloseStream(memoryStream2);
				}
			}
			if (memoryStream == null)
			{
				return null;
			}
			return (byte[])ToByteArray(memoryStream);
		}

		internal static void InitializeDependencies()
		{
			Startup.AppBootstrap.Initialize();
		}

		/// <summary>
		/// Each helper from here on casts its object arguments to the expected framework type and
		/// forwards a single call. A mismatched type throws InvalidCastException, which most
		/// callers wrap as a CryptoException.
		/// </summary>
		internal static void ImportRsaKeyBlob(object A_0, object A_1)
		{
			((RSACryptoServiceProvider)A_0).ImportCspBlob((byte[])A_1);
		}

		internal static object SelectElementsByTag(object A_0, object A_1)
		{
			return ((XmlDocument)A_0).GetElementsByTagName((string)A_1);
		}

		internal static void LoadSignedXml(object A_0, object A_1)
		{
			((SignedXml)A_0).LoadXml((XmlElement)A_1);
		}

		internal static object GetExceptionMessage(object A_0)
		{
			return ((Exception)A_0).Message;
		}

		internal static bool CheckXmlSignature(object A_0, object A_1)
		{
			return ((SignedXml)A_0).CheckSignature((AsymmetricAlgorithm)A_1);
		}

		internal static void SetSigningKey(object A_0, object A_1)
		{
			((SignedXml)A_0).SigningKey = (AsymmetricAlgorithm)A_1;
		}

		internal static void SetReferenceUri(object A_0, object A_1)
		{
			((Reference)A_0).Uri = (string)A_1;
		}

		internal static void AddSignatureReference(object A_0, object A_1)
		{
			((SignedXml)A_0).AddReference((Reference)A_1);
		}

		internal static object GetSignatureXml(object A_0)
		{
			return ((SignedXml)A_0).GetXml();
		}

		internal static object GetDocumentElement(object A_0)
		{
			return ((XmlDocument)A_0).DocumentElement;
		}

		internal static object ImportXmlNode(object A_0, object A_1, bool A_2)
		{
			return ((XmlDocument)A_0).ImportNode((XmlNode)A_1, A_2);
		}

		internal static object AppendXmlNode(object A_0, object A_1)
		{
			return ((XmlNode)A_0).AppendChild((XmlNode)A_1);
		}

		internal static void SetKeySize(object A_0, int A_1)
		{
			((SymmetricAlgorithm)A_0).KeySize = A_1;
		}

		internal static long GetStreamLength(object A_0)
		{
			return ((Stream)A_0).Length;
		}

		internal static int GetInputBlockSize(object A_0)
		{
			return ((ICryptoTransform)A_0).InputBlockSize;
		}

		internal static object ToByteArray(object A_0)
		{
			return ((MemoryStream)A_0).ToArray();
		}

		internal static void WriteBytes(object A_0, object A_1, int A_2, int A_3)
		{
			((Stream)A_0).Write((byte[])A_1, A_2, A_3);
		}

		internal static void WriteByteToStream(object A_0, byte A_1)
		{
			((Stream)A_0).WriteByte(A_1);
		}

		internal static long SeekStream(object A_0, long A_1, SeekOrigin A_2)
		{
			return ((Stream)A_0).Seek(A_1, A_2);
		}

		internal static void CloseStream(object A_0)
		{
			((Stream)A_0).Close();
		}

		internal static object CreateDecryptorTransform(object A_0, object A_1, object A_2)
		{
			return ((SymmetricAlgorithm)A_0).CreateDecryptor((byte[])A_1, (byte[])A_2);
		}

		internal static int ReadBytes(object A_0, object A_1, int A_2, int A_3)
		{
			return ((Stream)A_0).Read((byte[])A_1, A_2, A_3);
		}

		internal static object CreateEncryptorTransform(object A_0, object A_1, object A_2)
		{
			return ((SymmetricAlgorithm)A_0).CreateEncryptor((byte[])A_1, (byte[])A_2);
		}

		internal static void ClearAlgorithm(object A_0)
		{
			((SymmetricAlgorithm)A_0).Clear();
		}
	}
}

/*
 * Computes an XOR checksum over bytes read as little-endian 32-bit words, and offers static
 * wrappers that take and return object for array setup, identity, resource lookup and string
 * operations. A static field may hold a shared instance, which IsStateUnset tests before
 * GetSharedInstance casts it back.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Principal;

namespace App.Checksums
{
	internal class ChecksumCalculator
	{
		internal static object SharedState;

		internal ChecksumCalculator()
		{
			InitializeDependencies();
		}

		internal int XorWordChecksum(byte[] data)
		{
			int checksum = 0;
			// Bytes past the end count as zero, so {1,2,3,4,5} gives 0x04030201 ^ 0x00000005 =
			// 0x04030204. An empty array returns 0.
			for (int offset = 0; offset < data.Length; offset += 4)
			{
				int word = data[offset];
				word += offset + 1 < data.Length ? data[offset + 1] << 8 : 0;
				word += offset + 2 < data.Length ? data[offset + 2] << 16 : 0;
				word += offset + 3 < data.Length ? data[offset + 3] << 24 : 0;
				checksum ^= word;
			}
			return checksum;
		}

		internal static void InitializeDependencies()
		{
			Startup.AppBootstrap.Initialize();
		}

		internal static bool IsStateUnset()
		{
			return ChecksumCalculator.SharedState == null;
		}

		/// <summary>
		/// Returns null while SharedState is unset; a value of another type throws
		/// InvalidCastException.
		/// </summary>
		internal static ChecksumCalculator GetSharedInstance()
		{
			return (ChecksumCalculator)ChecksumCalculator.SharedState;
		}

		internal static void FillArrayFromHandle(object array, RuntimeFieldHandle fieldHandle)
		{
			RuntimeHelpers.InitializeArray((Array)array, fieldHandle);
		}

		internal static object ResolveById(int id)
		{
			return Localization2.ResourceLookup.RVJCSRliqt(id);
		}

		internal static object GetCurrentIdentity()
		{
			return WindowsIdentity.GetCurrent();
		}

		/// <summary>
		/// Arguments that are not strings throw on the cast; null strings concatenate as empty.
		/// </summary>
		internal static object ConcatStrings(object first, object second)
		{
			return (string)first + (string)second;
		}

		internal static object ConcatFourStrings(object first, object second, object third, object fourth)
		{
			return (string)first + (string)second + (string)third + (string)fourth;
		}

		internal static object GetExceptionMessage(object exception)
		{
			return ((Exception)exception).Message;
		}
	}
}

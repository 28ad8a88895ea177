/*
 * Enumerates tokens through the native library and keeps each one that passes an inherited check.
 * CollectTokens calls S4Enum twice: first with no buffer to learn the byte size, then with an
 * array sized from that result. Only status 17 on the first call and 0 on the second let it
 * continue. Each handle gets its own TokenSession, which is added to the caller's list when
 * djYEdiMhdW accepts it. The overrides pass their arguments straight to the matching native entry
 * and return its status unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SecureTokens
{
    class TokenSession : lBXLhrRR0xsWifZmVh.TokenDriverBase
    {
        [DllImport("zalveroLMsupenky2.dll", EntryPoint = "S4Enum")]
        internal static extern UInt32 S4Enum
                ([Out, MarshalAs(UnmanagedType.LPArray)]TokenHandle[] p0,
                ref UInt32 p1                           /*uint32_t*/);

        [DllImport("zalveroLMsupenky2.dll", EntryPoint = "S4Open")]
        internal static extern UInt32 S4Open(
                ref TokenHandle p0,
                Byte[] p1                               /*cbyte_t[]*/);

        [DllImport("zalveroLMsupenky2.dll", EntryPoint = "S4Close")]
        internal static extern UInt32 S4Close(
                ref TokenHandle p0);

        [DllImport("zalveroLMsupenky2.dll", EntryPoint = "S4ChangeDir")]
        internal static extern UInt32 S4ChangeDir(
                ref TokenHandle p0,
                String p1                               /*cstring_t*/);

        [DllImport("zalveroLMsupenky2.dll", EntryPoint = "S4VerifyPin")]
        internal static extern UInt32 S4VerifyPin(
                ref TokenHandle p0,
                Byte[] p1                               /*cbyte_t[]*/,
                UInt32 p2                               /*uint32_t*/,
                UInt32 p3                               /*uint32_t*/);

        [DllImport("zalveroLMsupenky2.dll", EntryPoint = "S4Control")]
        internal static extern UInt32 S4Control(
                ref TokenHandle p0,
                UInt32 p1                               /*uint32_t*/,
                Byte[] p2                               /*cbyte_t[]*/,
                UInt32 p3                               /*uint32_t*/,
                Byte[] p4                               /*cbyte_t[]*/,
                UInt32 p5                               /*uint32_t*/,
                ref UInt32 p6                           /*uint32_t*/);

        [DllImport("zalveroLMsupenky2.dll", EntryPoint = "S4Execute")]
        internal static extern UInt32 S4Execute(
                ref TokenHandle p0,
                String p1                               /*cstring_t*/,
                Byte[] p2                               /*cbyte_t[]*/,
                UInt32 p3                               /*uint32_t*/,
                Byte[] p4                               /*cbyte_t[]*/,
                UInt32 p5                               /*uint32_t*/,
                ref UInt32 p6                           /*uint32_t*/);



        internal TokenSession(Runtime2.ExpanderContext context) : base(context)
        {
            Runtime3.Bootstrap2.Xbm4NnKzK1UWI();
        }
        internal static void CollectTokens(object context,List<vLHZgDfsB2m0vKydB2.DeviceInfo> list)
        {
            UInt32 status = 0;
            UInt32 size = 0;
            UInt32 count = 0;
            TokenHandle[] handles = null;

            // Any exception, including a failure to load the native library, is swallowed, so the
            // caller sees only a possibly shorter list.
            try
            {
                // The first call passes a null array and receives in size the number of bytes
                // needed for all handles.
                status = S4Enum(null, ref size);
                // Any other status ends the method with nothing added.
                if (status == 17)
                {
                    // Turns the byte size into a handle count. A size of three times the marshaled
                    // TokenHandle size gives 3, and any remainder is dropped by integer division.
                    count = size / (UInt32)(Marshal.SizeOf(typeof(TokenHandle)));
                    handles = new TokenHandle[count];
                    // The second call fills the array; size is passed by reference again and may
                    // change, but the loop uses the count from the first call.
                    status = S4Enum(handles, ref size);
                    
                    if (status == 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            TokenSession session = new TokenSession((Runtime2.ExpanderContext)context);
                            // djYEdiMhdW decides for each handle; a rejected session is simply
                            // dropped and the loop goes on.
                            if (session.djYEdiMhdW(handles[i])) { list.Add(session); }
                        }
                    }
                }
            }
            catch { }
        }
        internal override UInt32 Open(ref TokenHandle handle, Byte[] data)
        {
            // The data argument is not used; S4Open receives the bytes returned by iAyEBkTxV1
            // instead.
            UInt32 result = S4Open(ref handle, iAyEBkTxV1());

            return result;
        }
        /// <summary>
        /// Like the other overrides below, this only forwards to the native entry, so status codes
        /// come straight from the library.
        /// </summary>
        internal override UInt32 Close(ref TokenHandle handle)
        {
            UInt32 result = S4Close(ref handle);

            return result;
        }
        internal override UInt32 ChangeDirectory(ref TokenHandle handle, String path)
        {
            UInt32 result = S4ChangeDir(ref handle, path);

            return result;
        }
        internal override UInt32 VerifyPin(ref TokenHandle handle, Byte[] pin, UInt32 pinLength, UInt32 pinType)
        {
            UInt32 result = S4VerifyPin(ref handle, pin, pinLength, pinType);

            return result;
        }
        /// <summary>
        /// returned is passed by reference, so whatever the native call writes there reaches the
        /// caller.
        /// </summary>
        internal override UInt32 Control(ref TokenHandle handle, UInt32 code, Byte[] input, UInt32 inputLength, Byte[] output, UInt32 outputSize, ref UInt32 returned)
        {
            UInt32 result = S4Control(ref handle, code, input, inputLength, output, outputSize, ref returned);

            return result;
        }
        internal override UInt32 Execute(ref TokenHandle handle, String fileId, Byte[] input, UInt32 inputLength, Byte[] output, UInt32 outputSize, ref UInt32 returned)
        {
            UInt32 result = S4Execute(ref handle, fileId, input, inputLength, output, outputSize, ref returned);

            return result;
        }
    }
}

/*
 * Declares C runtime and WinINet imports that Inet calls for string length, letter tests and
 * connection checks.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace SMTPHelper
{
    [SuppressUnmanagedCodeSecurity]
    internal static class Module
    {
        /// <summary>
        /// The string must be zero-terminated, since strlen counts bytes until the first zero.
        /// </summary>
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe uint strlen(sbyte* str);

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int isalpha(int c);

        /// <summary>
        /// Returns nonzero when connected; the reserved argument must be zero.
        /// </summary>
        [DllImport("wininet.dll")]
        public static extern unsafe int InternetGetConnectedState(uint* flags, uint reserved);
    }
}

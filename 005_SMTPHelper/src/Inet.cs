namespace SMTPHelper
{
    public class Inet
    {
        public static unsafe bool InetAvailable()
        {
            // Null skips the connection flags output; the reserved second argument must be zero.
            return Module.InternetGetConnectedState(null, 0u) != 0;
        }

        /// <summary>
        /// Any zero-terminated string without letters counts as numeric, so an empty string also
        /// returns true.
        /// </summary>
        private unsafe bool IsIp(sbyte* addr)
        {
            int i = 0;
            uint length = Module.strlen(addr);

            // Search the address for the presence of a-z, A-Z
            while (i < length)
            {
                if (Module.isalpha(addr[i]) != 0)
                {
                    return false;
                }

                i++;
            }

            // If we're here then we didn't find either a-z or A-Z so we
            // have an ip
            return true;
        }
    }
}

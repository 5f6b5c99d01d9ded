/* Stand-in for Windows' wininet.dll: only InternetGetConnectedState, which answers 1 when a
   network interface other than loopback is up. Built into libwininet.so beside the program. */
#include <ifaddrs.h>
#include <net/if.h>
#include <stddef.h>

int InternetGetConnectedState(unsigned int *flags, unsigned int reserved)
{
	struct ifaddrs *list, *i;
	int up = 0;
	if (flags) *flags = 0;
	if (getifaddrs(&list) != 0) return 0;
	for (i = list; i != NULL; i = i->ifa_next)
		if ((i->ifa_flags & IFF_UP) && !(i->ifa_flags & IFF_LOOPBACK)) up = 1;
	freeifaddrs(list);
	return up;
}

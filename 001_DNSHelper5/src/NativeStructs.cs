// The native structures Module's declarations name (iphlpapi's adapter list, dnsapi's server
// array and record). No code reads their fields, so they are declared without them.
internal struct _IP_ADAPTER_INFO
{
}

internal struct _IP4_ARRAY
{
}

internal struct _DnsRecord
{
}

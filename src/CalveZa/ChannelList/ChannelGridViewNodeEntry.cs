/*
 * Wraps a device status so it can be shown as a channel grid node. It also turns IPv4 address text
 * into a numeric key for comparison.
 */
using System;
using System.Net;

using Calderix.Communication;

namespace CalveZa.ChannelList
{
    class ChannelGridViewNodeEntry
    {
        ComDeviceStatus status;

        public ChannelGridViewNodeEntry( ComDeviceStatus status )
        {
            this.status = status;
        }

        override public string ToString()
        {
            string result = status.NodeName;
            if ( result.EndsWith( ":2101" ) ) result = result.Remove( result.IndexOf( ':' ) );
            return result;
        }

        static public long IpCompareFromString( string ip )
        {
            // Any port is stripped first. Text that does not parse as an address, or is not 4
            // bytes long, returns 0.
            if ( ip.Contains( ":" ) ) ip = ip.Remove( ip.IndexOf( ':' ) );
            IPAddress addr;
            if ( !IPAddress.TryParse( ip, out addr ) ) return 0;
            byte[] fourAdr = addr.GetAddressBytes();
            if ( fourAdr.Length != 4 ) return 0;
            long result = (long)fourAdr[ 3 ] << 24 | (long)fourAdr[ 2 ] << 16 | (long)fourAdr[ 1 ] << 8 | fourAdr[ 0 ];
            return result;
        }
    }
}

/*
 * Pairs a UdpClient with an IPEndPoint, both set once in the constructor and exposed as read-only
 * properties.
 */
using System.Net;
using System.Net.Sockets;

namespace Calderix.Communication
{
	internal class WutDiscoveryClient
	{
		private IPEndPoint ipEndPoint;
		private UdpClient udpClient;
		
		public WutDiscoveryClient(UdpClient udpClient, IPEndPoint ipEndPoint)
		{
			this.udpClient = udpClient;
			this.ipEndPoint = ipEndPoint;
		}
		
		public IPEndPoint IpEndPoint
		{
			get { return ipEndPoint; }
		}
		
		public UdpClient UdpClient
		{
			get { return udpClient; }
		}
	}
}

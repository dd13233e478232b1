/*
 * Keeps a TCP connection to a configured remote host for this communication node. A timer retries
 * the connection every ten seconds while the node is enabled. Received bytes are fed into an Fdcp
 * decoder. A decoded acknowledgement from the device the current package was sent to completes
 * that package and wakes a thread waiting on lockObject. tcpLock guards the tcp field across open,
 * close and transmit.
 */
using System;
using System.Threading;

namespace Calderix.Communication
{
	internal class TcpComNode : ComNode
	{
		private Timer reconnectTimer;
		private TcpComNodeInfo info;
		private Tcp tcp;
		private object tcpLock = new object();
		private Fdcp fdcp = new Fdcp();
		
		public TcpComNode(IComProvider provider, TcpComNodeInfo info)
			: base(provider, info)
		{
			this.info = info;
			info.Ready();
			info.StatusChanged += info_StatusChanged;
			// Due time 0 runs the first reconnect attempt at once on a thread-pool thread, then
			// every 10000 ms after that.
			reconnectTimer = new Timer(reconnect, null, 0, 10000);
			fdcp.OnAcknowledge += fdcp_OnAcknowledge;
			base.startThread();
		}
		
		private void reconnect(object state)
		{
			if (info.Enabled && info.GlobalEnabled)
			{
				if (tcp == null)
				{
					open();
				}
				else
				{
					// An existing Tcp whose Run flag is false is detached from tcp_DataReceived
					// and closed before being replaced; any exception from that close is swallowed
					// so open still runs.
					if (!tcp.Run)
					{
						try
						{
							tcp.DataReceived -= tcp_DataReceived;
							tcp.Close();
						}
						catch
						{
						}
						open();
					}
				}
			}
		}
		
		private void info_StatusChanged(object sender, EventArgs e)
		{
			if (info.Enabled && info.GlobalEnabled)
			{
				reconnect(null);
			}
			else
			{
				close();
			}
		}
		
		private void open()
		{
			lock (tcpLock)
			{
				tcp = new Tcp(info.RemoteHost, info.RemotePort);
				tcp.TcpConnectionEstablished += tcp_TcpConnectionEstablished;
				tcp.DataReceived += tcp_DataReceived;
				tcp.Connect();
			}
		}
		
		private void tcp_TcpConnectionEstablished(object sender, EventArgs e)
		{
			// Unsubscribing around SetAvailable keeps a StatusChanged raised by it from
			// re-entering info_StatusChanged, which would reconnect or close.
			info.StatusChanged -= info_StatusChanged;
			info.SetAvailable(tcp.Active);
			info.StatusChanged += info_StatusChanged;
		}
		
		private void close()
		{
			lock (tcpLock)
			{
				if (tcp != null)
				{
					tcp.DataReceived -= tcp_DataReceived;
					tcp.TcpConnectionEstablished -= tcp_TcpConnectionEstablished;
					tcp.Close();
				}
			}
		}
		
		private void fdcp_OnAcknowledge(object sender, FdcpAcknowledgeEventArgs e)
		{
			DataPackage dp = currentPackage;
			if (dp == null)
			{
				// no command running
				return;
			}
			if (dp.DeviceAddr != e.RemoteAddr)
			{
				// not the response desired
				return;
			}
			// The decoder is reset and the stopwatch stopped before the reply is handed on; the
			// elapsed time is logged and passed to acknowledge as the response time.
			fdcp.Reset();
			time.Stop();
			idle = false;
			int responseTime = (int)time.ElapsedMilliseconds;
			SystemLog.Instance.WriteLine(String.Format("{6} {0} {1} received {2} bytes from id {3} RXDATA {4} ({5}ms)", Info.Plugin, Info.Name, e.ReceivedBytes.Length, e.RemoteAddr, SystemLog.GetHexString(e.ReceivedBytes), responseTime, dp.SendId));
			acknowledge(dp, e.ReceivedBytes, responseTime);
			// Pulse wakes one thread waiting on lockObject for this reply.
			lock (lockObject)
			{
				Monitor.Pulse(lockObject);
			}
		}
		
		private void tcp_DataReceived(object sender, TcpDataReceivedEventArgs e)
		{
			fdcp.Feed(e.Buffer);
		}

		protected override bool transmit(DataPackage package)
		{
			SystemLog.Instance.WriteLine(String.Format("{0} {1} sending command {2} to id {3} MSB {4} LSB {5} TXDATA {6}", Info.Plugin, Info.Name, package.Command, package.DeviceAddr, package.Addr_msb, package.Addr_lsb, SystemLog.GetHexString(package.Data)));
			bool success = false;
			lock (tcpLock)
			{
				if (tcp != null && tcp.Active)
				{
					tcp.Send(fdcp.Send(package.DeviceAddr, package.Data.Length, package.Command, package.Addr_msb, package.Addr_lsb, package.Data));
					success = true;
				}
			}
			#region mark unavailable if send fails
			// With no active connection nothing is sent, the node is flagged unavailable, and
			// false is returned.
			if (!success)
			{
				TcpComNodeInfo tcpInfo = comNodeInfo as TcpComNodeInfo;
				if (tcpInfo != null)
				{
					tcpInfo.SetAvailable(false);
				}
			}
			#endregion
			return success;
		}

		/// <summary>
		/// Only clears GlobalEnabled, which reconnect checks before it opens a connection.
		/// </summary>
		public override void Close()
		{
			((TcpComNodeInfo)comNodeInfo).GlobalEnabled = false;
		}

		/// <summary>
		/// Only sets GlobalEnabled, so reconnect may open a connection on its next run.
		/// </summary>
		public override void Open()
		{
			((TcpComNodeInfo)comNodeInfo).GlobalEnabled = true;
		}
	}
}

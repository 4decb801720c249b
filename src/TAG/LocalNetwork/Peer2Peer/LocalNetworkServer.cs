/*
 * Plain data holders: UdpState pairs a UDP client with an endpoint, and Server records a peer's
 * name, address and port.
 */
using System.Net;
using System.Net.Sockets;

namespace TAG.LocalNetwork.Peer2Peer
{
	public class UdpState
		{
			public IPEndPoint e;
			public UdpClient u;
		}


	public class Server
		{
			public Server(string n, string a, int p)
			{
				this.name = n;
				this.address = a;
				this.port = p;
			}

			public string name { get; set; }
			public string address { get; set; }
			public int port { get; set; }
		}

}

/*
 * Callback signatures: one receives a client's text, one a listener's client.
 */
using System.Net.Sockets;

namespace TalleNor.Net
{
    public delegate void DataReadHandler(SimpleTCPClient client, string data);
    public delegate void SimpleTCPClientHandler(SimpleTCPListener sender, SimpleTCPClient client);
}

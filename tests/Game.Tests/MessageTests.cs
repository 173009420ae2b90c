/*
 * Opens a connected socket pair on a free loopback port, writes one JSON message with Cyrillic
 * text through Message.WriteToStream, and checks that Message.ReadFromStream on the other end
 * gives back the same content.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class MessageTests
{
	[Fact]
	public void LineWrittenToSocketComesBack()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		using var client = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
		using var server = listener.AcceptTcpClient();
		var writer = new StreamWriter(client.GetStream());
		new Message("{\"msgid\":\"ping\",\"text\":\"Привет\"}").WriteToStream(writer);
		writer.Flush();
		var read = Message.ReadFromStream(new StreamReader(server.GetStream()));
		Assert.Equal("{\"msgid\":\"ping\",\"text\":\"Привет\"}", read.content);
		listener.Stop();
	}
}

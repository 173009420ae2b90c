/*
 * Holds one TCP connection to a game server. Connect opens the socket with a reader and writer on
 * its stream. A background thread reads messages into a locked queue, and readSocket takes one
 * message per call. send writes and flushes on the caller's thread. closeSocket closes everything
 * and resets the fields so Connect can run again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.IO;
using System.Threading;

public class TCPConnection : MonoBehaviour
{
	public bool socketReady;

	private TcpClient client;
	private StreamReader reader;
	private StreamWriter writer;

	public string conHost = "203.0.113.10";

	public int conPort = 25555;
	Thread networkThread;

	Stream stream;
	private Queue<Message> messageQueue = new Queue<Message>();
	void Awake()
	{
		if (GUIManager.testVersion)
		{
			// Test builds use a different port.
			conPort = 25550;
		}
	}

	public void addItemToQueue(Message item)
	{
		// The queue is shared between the reader thread and callers of readSocket, so every access
		// locks it.
		lock (messageQueue)
		{
			messageQueue.Enqueue(item);
		}
	}

	private Message getItemFromQueue()
	{
		lock (messageQueue)
		{
			if (messageQueue.Count > 0)
			{
				return messageQueue.Dequeue();
			}
			else
			{
				// A null result means the queue is empty, and readSocket turns it into an empty
				// string.
				return null;
			}
		}
	}

	public void setupSocket()
	{
		Debug.Log("setupSocket -> " + networkThread);
		// Only one reader thread runs at a time. The thread clears networkThread when its loop
		// ends, and closeSocket clears it too.
		if (networkThread == null)
		{
			networkThread = new Thread(() =>
		                           {                                                       
				try
				{
				// The thread can start before Connect, because it polls every 500 ms until a
				// reader exists.
				while (reader == null)
				{
					System.Threading.Thread.Sleep(500);
				}
				// Reading stops when closeSocket sets reader to null or when a read throws into
				// the catch below.
				while (reader != null)
				{
					Message message = Message.ReadFromStream(reader);
					addItemToQueue(message);
				}
				lock (networkThread)
				{
					networkThread = null;
				}
				}
				catch (Exception e)
				{
					// A closed connection ends the reader thread.
					Debug.Log("network thread: " + e.Message);
				}
			});
					networkThread.Start();
				}
	}

	public void Connect()
	{
		if (client == null)
		{
			// The TcpClient constructor connects at once and blocks until it succeeds or throws.
			client = new TcpClient(conHost, conPort);
			if (GUIManager.testVersion)
				Debug.Log("connected: " + client.Connected);
			stream = client.GetStream();
			reader = new StreamReader(stream);
			writer = new StreamWriter(stream);
			socketReady = true;
			if (GUIManager.testVersion)
				Debug.Log("client.GetStream() -> " + reader);
		}
	}
	/// <summary>
	/// Прочитать сообщение от сервера.
	/// </summary>
	/// <returns>Вернёт String.</returns>
	public string readSocket()
	{
		// Before Connect or after closeSocket, this returns an empty string without touching the
		// queue.
		if (!socketReady)
		{
			return string.Empty;
		}
		Message message = getItemFromQueue();
		if (message != null)
		{
			return message.content;
		}
		else
		{
			return string.Empty;
		}

	}


	public void closeSocket()
	{
		if (!socketReady)
			return;
		try
		{
			// All three objects share one network stream.
			writer.Close();
			reader.Close();
			client.Close();
		}
		catch (IOException e)
		{
			Debug.LogError("message: " + e.Message);
			Debug.LogError("source: " + e.Source);
			Debug.LogError("stack: " + e.StackTrace);
		}


		// The fields are reset even if closing threw, so a later Connect builds a new client.
		writer = null;
		reader = null;
		client = null;
		networkThread = null;

		socketReady = false;
		if (GUIManager.testVersion)
			Debug.Log("closeSocket");
	}

	// The connection closes with the scene that holds it.
	void OnDestroy()
	{
		closeSocket();
	}

	public void maintainConnection()
	{
		// This needs Connect first, since stream is only set there. If the stream cannot be read,
		// it starts a reader thread when none is running.
		if (!stream.CanRead)
		{
			setupSocket();
		}
	}

	/// <summary>
	/// Отправка сообщения сервера.
	/// </summary>
	/// <param name="msg">Сообщение.</param>
	public void send(Message msg)
	{
		// This needs Connect first, since writer is only set there. Flushing sends the message at
		// once.
		msg.WriteToStream(writer);
		writer.Flush();
	}

}

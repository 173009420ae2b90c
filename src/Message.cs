/*
 * Wraps one line of text and moves it through a stream reader or writer, one message per line.
 */
using UnityEngine;
using System.Text;
using System.IO;

public class Message
{
    
    public Message(string data)
    {
        content = data;
    }

    public string content { get; set; }

    public static Message ReadFromStream(StreamReader reader)
    {
        // ReadLine strips the line terminator, so content never holds it, and at end of stream
        // ReadLine returns null, which GetBytes rejects.
        byte[] bytesContent = Encoding.Unicode.GetBytes(reader.ReadLine());//ReadLine
        return new Message(Encoding.Unicode.GetString(bytesContent));
    }

    public void WriteToStream(StreamWriter writer)
    {

        // Appends CRLF so the reader on the other side gets exactly one line per message.
        byte[] bytesContent = Encoding.Unicode.GetBytes(content + "\r\n");//add /r/n in end
        writer.Write(Encoding.Unicode.GetString(bytesContent));
    }
}

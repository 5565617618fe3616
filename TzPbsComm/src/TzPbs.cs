/*
 * Frames messages for a TCP link and rebuilds them on arrival. Send<T> serializes to XML or JSON,
 * then writes a header block of exactly BufferSize bytes, made of zero-padded ASCII "Key: value"
 * lines, followed by the body. A receiver calls ReadHeader for the length, name, version and
 * format, then ReadBody, then the matching deserializer. Both deserializers rewind the stream
 * themselves.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace TzPbsComm
{
    public class TzPbs
    {

        /// <summary>
        /// Returns null for a null value. Otherwise it writes UTF-16 little-endian XML with no byte
        /// order mark, then rewinds the stream so Send reads it from the start.
        /// </summary>
        public static MemoryStream SerializeXML<T>(T value)
        {
            if (value == null)
            {
                return null;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UnicodeEncoding(false, false); // no BOM in a .NET string
            settings.Indent = true;
            settings.NewLineHandling = System.Xml.NewLineHandling.Entitize;
            settings.OmitXmlDeclaration = false;
            MemoryStream res = new MemoryStream();

            using (XmlWriter writer = XmlWriter.Create(res, settings))
            {
                serializer.Serialize(writer, value);
            }

            res.Position = 0;
            return res;
        }

        public static T DeserializeXML<T>(MemoryStream stream)
        {
            // Rewinding first lets the stream returned by ReadBody, which is left at its end, be
            // read from the beginning.
            stream.Position = 0;
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            XmlReader reader = System.Xml.XmlReader.Create(stream, settings);

            return (T)serializer.Deserialize(reader);
        }

        /// <summary>
        /// Returns null for a null value. The writer is flushed but not disposed, so the
        /// MemoryStream stays open and can be rewound.
        /// </summary>
        public static MemoryStream SerializeJson<T>(T value)
        {
            if (value == null)
            {
                return null;
            }

            // Auto writes $type where the runtime type differs from the declared one, so
            // DeserializeJson needs the same setting.
            string jsonValue = JsonConvert.SerializeObject(value, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
            MemoryStream res = new MemoryStream();

            var writer = new StreamWriter(res);
            writer.Write(jsonValue);
            writer.Flush();

            res.Position = 0;
            return res;
        }

        public static T DeserializeJson<T>(MemoryStream stream)
        {
            // Disposing the reader also closes the stream, so the stream cannot be read again
            // afterwards.
            stream.Position = 0;
            JsonSerializer serializer = new JsonSerializer { TypeNameHandling = TypeNameHandling.Auto };
            using (StreamReader sr = new StreamReader(stream))
            using (JsonTextReader reader = new JsonTextReader(sr))
            {
                return serializer.Deserialize<T>(reader);
            }
        }

        /// <summary>
        /// T must be the message's concrete type because of the cast. Errors before writing, such
        /// as a bad cast or a null body, go to onSerializationError, while errors while writing go
        /// to onSendError. With no handler, the exception is rethrown.
        /// </summary>
        public static void Send<T>(TcpClient client, TzPbsMessage message, String type, Action<Exception> onSerializationError = null, Action<Exception> onSendError = null)
        {
            bool sending = false;
            try
            {
                MemoryStream body = null;
                if (type == "xml")
                {
                    body = SerializeXML((T)message);
                }
                else
                {
                    body = SerializeJson((T)message);
                }
                byte[] b = null;
                byte[] buffer = null;

                // Example: a 250-byte body for RequestEditTube gives "Content-length:
                // 250\r\nMessage: RequestEditTube\r\nVersion: 1\r\nType: json\r\n" in a
                // zero-filled 1024-byte block, so 1274 bytes are sent. Any type except "xml" is
                // labelled json.
                string protocolHeader = "Content-length: " + body.Length.ToString() + "\r\nMessage: " + message.Name + "\r\nVersion: " + message.Version.ToString() + "\r\nType: " + (type == "xml" ? type : "json") + "\r\n";
                buffer = new byte[TzPbsCommSettings.BufferSize];
                Array.Copy(Encoding.ASCII.GetBytes(protocolHeader), buffer, Encoding.ASCII.GetBytes(protocolHeader).Length);
                try
                {
                    sending = true;
                    client.GetStream().Write(buffer, 0, buffer.Length);
                    b = new byte[body.Length];
                    body.Read(b, 0, (int)body.Length);
                    client.GetStream().Write(b, 0, b.Length);
                    client.GetStream().Flush();
                }
                catch (Exception e)
                {
                    if (onSendError != null)
                    {
                        onSendError(e);
                    }
                    else
                    {
                        throw;
                    }
                }
                
            }
            catch (Exception e) when (!sending)
            {
                if (onSerializationError != null)
                {
                    onSerializationError(e);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads up to contentLength bytes in chunks of at most BufferSize, for example 2500 as
        /// 1024, 1024 and 452. If the stream ends first, it returns what has been read so far. The
        /// result is left positioned at its end.
        /// </summary>
        public static MemoryStream ReadBody(int contentLength, NetworkStream ns)
        {
            byte[] b;
            MemoryStream ms = new MemoryStream();

            while (contentLength > 0)
            {
                b = new byte[TzPbsCommSettings.BufferSize];

                bool dataAvailable = ns.DataAvailable;
                int readed = ns.Read(b, 0, Math.Min(b.Length, contentLength));
                if (readed <= 0)
                {
                    break;
                }
                ms.Write(b, 0, readed);
                contentLength -= readed;
            }

            return ms;
        }


        /// <summary>
        /// With nothing waiting, returns at once with length 0, an empty command, version 0 and
        /// type xml. Otherwise it reads one whole BufferSize block, matching what Send writes.
        /// </summary>
        public static void ReadHeader(NetworkStream ns,out int contentLength, out string command, out int version, out string type)
        {
            version = 0;
            contentLength = 0;
            command = "";
            type = "xml";
            try
            {
                if (ns.DataAvailable) // Header
                {
                    byte[] buffer = null;
                    buffer = new byte[TzPbsCommSettings.BufferSize];
                    int readed = 0, n;
                    while (readed < buffer.Length && (n = ns.Read(buffer, readed, buffer.Length - readed)) > 0)
                    {
                        readed += n;
                    }
                    // Lines are split at their first colon, so the zero padding, which has no
                    // colon, is skipped. Leading spaces in values are tolerated by Convert.ToInt32
                    // and removed by Trim. A repeated key makes Add throw.
                    string[] lines = Encoding.ASCII.GetString(buffer).Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    Dictionary<string, string> header = new Dictionary<string, string>();
                    foreach (string line in lines)
                    {
                        if (line.Contains(":"))
                        {
                            header.Add(line.Substring(0, line.IndexOf(":")), line.Substring(line.IndexOf(":") + 1));
                        }
                    }

                    // Keys are case sensitive, and a missing Content-length, Message or Version
                    // throws. A missing Type keeps xml.
                    contentLength = Convert.ToInt32(header["Content-length"]);
                    command = header["Message"].Trim();
                    version = Convert.ToInt32(header["Version"]);
                    if (header.ContainsKey("Type"))
                    {
                        type = header["Type"].Trim();
                    }
                }

            }
            catch (Exception e)
            {
                
                Console.WriteLine(e);
                
                throw;
            }
        }
    }
}

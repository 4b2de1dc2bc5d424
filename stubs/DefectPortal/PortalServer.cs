// Stand-in for the defect portal that ErrorReporter posts to, which no machine here reaches. It is
// an HTTP proxy-style server on the loopback address: ErrorReporter's requests reach it when
// http_proxy (or WebRequest.DefaultWebProxy) points here, so their request lines carry the full
// portal URL. It answers every GET with 200, and keeps each form POST it receives: the decoded
// fields go to standard output and to a file report-N.txt in the reports folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DefectPortal
{
    public class PortalServer
    {
        private readonly TcpListener m_listener;
        private readonly string m_reportFolder;
        private int m_reportCount;

        public PortalServer(int port, string reportFolder)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_reportFolder = reportFolder;
            Directory.CreateDirectory(reportFolder);
        }

        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: DefectPortal.exe PORT REPORT_FOLDER");
                Environment.Exit(2);
            }
            PortalServer server = new PortalServer(int.Parse(args[0]), args[1]);
            server.Start();
            Console.WriteLine("Defect portal stand-in listening on 127.0.0.1:{0}", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            m_listener.Start();
            Thread thread = new Thread(AcceptLoop);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            m_listener.Stop();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = m_listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                using (client)
                {
                    try
                    {
                        Serve(client.GetStream());
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        private void Serve(NetworkStream stream)
        {
            string requestLine = ReadLine(stream);
            if (string.IsNullOrEmpty(requestLine))
            {
                return;
            }
            int contentLength = 0;
            bool expectContinue = false;
            for (string header = ReadLine(stream); !string.IsNullOrEmpty(header); header = ReadLine(stream))
            {
                int colon = header.IndexOf(':');
                string name = colon < 0 ? header : header.Substring(0, colon).Trim();
                string value = colon < 0 ? "" : header.Substring(colon + 1).Trim();
                if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                {
                    contentLength = int.Parse(value);
                }
                else if (name.Equals("Expect", StringComparison.OrdinalIgnoreCase) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                {
                    expectContinue = true;
                }
            }

            if (requestLine.StartsWith("POST ", StringComparison.Ordinal))
            {
                if (expectContinue)
                {
                    Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                }
                byte[] body = new byte[contentLength];
                for (int read = 0; read < contentLength; )
                {
                    int n = stream.Read(body, read, contentLength - read);
                    if (n <= 0)
                    {
                        throw new IOException("request body ended early");
                    }
                    read += n;
                }
                KeepReport(requestLine, Encoding.ASCII.GetString(body));
            }
            Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: 2\r\nConnection: close\r\n\r\nOK");
        }

        private void KeepReport(string requestLine, string form)
        {
            StringBuilder report = new StringBuilder();
            report.AppendFormat("{0}\n", requestLine);
            foreach (KeyValuePair<string, string> field in DecodeForm(form))
            {
                report.AppendFormat("--- {0}\n{1}\n", field.Key, field.Value);
            }
            int number = Interlocked.Increment(ref m_reportCount);
            File.WriteAllText(Path.Combine(m_reportFolder, "report-" + number + ".txt"), report.ToString());
            Console.Write(report.ToString());
        }

        private static List<KeyValuePair<string, string>> DecodeForm(string form)
        {
            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
            foreach (string pair in form.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? "" : pair.Substring(equals + 1);
                fields.Add(new KeyValuePair<string, string>(Decode(name), Decode(value)));
            }
            return fields;
        }

        private static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            for (int b = stream.ReadByte(); b != -1 && b != '\n'; b = stream.ReadByte())
            {
                if (b != '\r')
                {
                    line.Append((char)b);
                }
            }
            return line.ToString();
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}

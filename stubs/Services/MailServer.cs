// Stand-in for the mail server, which can't be had here: an SMTP receiver on 127.0.0.1 that accepts
// each message and shows it on the output (from, to, subject and body, its transfer encoding undone).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Services
{
    public sealed class MailServer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public MailServer()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(Serve);
        }

        public int Port { get; }

        public void Dispose() => listener.Stop();

        private async Task Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Session(client));
            }
        }

        private static void Session(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 127.0.0.1 ESMTP mail server stand-in");
                string from = null;
                var to = new List<string>();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    switch (line.Split(' ')[0].ToUpperInvariant())
                    {
                        case "EHLO":
                        case "HELO":
                            writer.WriteLine("250 127.0.0.1");
                            break;
                        case "MAIL":
                            from = Regex.Match(line, "<(.*)>").Groups[1].Value;
                            writer.WriteLine("250 OK");
                            break;
                        case "RCPT":
                            // Every recipient gets 250 without being checked, whereas a real SMTP
                            // server can refuse recipients it does not know.
                            to.Add(Regex.Match(line, "<(.*)>").Groups[1].Value);
                            writer.WriteLine("250 OK");
                            break;
                        // DATA is accepted even when no MAIL or RCPT came first, whereas a
                        // standard SMTP server answers 503 to that order.
                        case "DATA":
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            var message = new List<string>();
                            while ((line = reader.ReadLine()) != null && line != ".")
                                message.Add(line.StartsWith("..") ? line.Substring(1) : line);
                            Show(from, to, message);
                            writer.WriteLine("250 OK: queued");
                            to.Clear();
                            break;
                        case "RSET":
                            // RSET clears only the recipients and keeps the sender, whereas SMTP's
                            // RSET resets the sender too.
                            to.Clear();
                            writer.WriteLine("250 OK");
                            break;
                        case "NOOP":
                            writer.WriteLine("250 OK");
                            break;
                        case "QUIT":
                            writer.WriteLine("221 Bye");
                            return;
                        default:
                            writer.WriteLine("502 Command not implemented");
                            break;
                    }
                }
            }
        }

        private static void Show(string from, List<string> to, List<string> message)
        {
            int blank = message.IndexOf("");
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string last = null;
            foreach (string header in message.Take(blank < 0 ? message.Count : blank))
            {
                if (char.IsWhiteSpace(header[0]) && last != null)
                    headers[last] += " " + header.Trim();
                else if (header.Contains(':'))
                    headers[last = header.Substring(0, header.IndexOf(':'))] = header.Substring(header.IndexOf(':') + 1).Trim();
            }
            var bodyLines = blank < 0 ? new List<string>() : message.Skip(blank + 1).ToList();
            headers.TryGetValue("Content-Transfer-Encoding", out string encoding);
            string body;
            switch (encoding?.ToLowerInvariant())
            {
                case "base64":
                    body = Encoding.UTF8.GetString(Convert.FromBase64String(string.Concat(bodyLines)));
                    break;
                case "quoted-printable":
                    body = QuotedPrintable(string.Join("\r\n", bodyLines));
                    break;
                default:
                    body = string.Join("\n", bodyLines);
                    break;
            }
            headers.TryGetValue("Subject", out string subject);
            Console.WriteLine($"[mail server] mail from {from} to {string.Join(", ", to)}\n  subject: {subject}\n  body: {body}");
        }

        private static string QuotedPrintable(string text)
        {
            text = text.Replace("=\r\n", "");
            var bytes = new List<byte>();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '=' && i + 2 < text.Length)
                {
                    bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                {
                    bytes.AddRange(Encoding.UTF8.GetBytes(text[i].ToString()));
                }
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }
    }
}

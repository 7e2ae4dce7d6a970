// Stands in for a mail server: accepts SMTP on one address and keeps each message as a file in a folder
// (NNNN.eml: the envelope as "X-Envelope-From:" / "X-Envelope-To:" lines, then the message as received).
// Start: mono SmtpSink.exe [host] [port] [folder]   (defaults 127.0.0.1 2525 /tmp/dms-mail), or in-process:
// new SmtpReceiver("127.0.0.1", 2525, sFolder).Start().
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpSink
{
    public sealed class SmtpReceiver : IDisposable
    {
        private readonly TcpListener oListener;
        private int iCount;
        public readonly string Folder;

        public SmtpReceiver(string sHost, int iPort, string sFolder)
        {
            Folder = sFolder;
            Directory.CreateDirectory(sFolder);
            oListener = new TcpListener(IPAddress.Parse(sHost), iPort);
        }

        public SmtpReceiver Start()
        {
            oListener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose()
        {
            try { oListener.Stop(); } catch { }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient oClient;
                try { oClient = oListener.AcceptTcpClient(); }
                catch { return; }
                // A session that fails (its client gone, the folder removed once the receiver is disposed) ends alone.
                new Thread(() => { try { Serve(oClient); } catch { } }) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient oClient)
        {
            using (oClient)
            using (NetworkStream oStream = oClient.GetStream())
            using (StreamReader oIn = new StreamReader(oStream, Encoding.ASCII))
            using (StreamWriter oOut = new StreamWriter(oStream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                string sFrom = null;
                List<string> lsTo = new List<string>();
                oOut.WriteLine("220 localhost SMTP ready");
                string sLine;
                while ((sLine = oIn.ReadLine()) != null)
                {
                    string sCmd = sLine.Length >= 4 ? sLine.Substring(0, 4).ToUpperInvariant() : sLine.ToUpperInvariant();
                    if (sCmd == "EHLO" || sCmd == "HELO") oOut.WriteLine("250 localhost");
                    else if (sCmd == "MAIL") { sFrom = Address(sLine); lsTo.Clear(); oOut.WriteLine("250 OK"); }
                    else if (sCmd == "RCPT") { lsTo.Add(Address(sLine)); oOut.WriteLine("250 OK"); }
                    else if (sCmd == "DATA")
                    {
                        // DATA is accepted even when no MAIL or RCPT came first, so the stored
                        // envelope may show an empty sender and no recipients, whereas an SMTP
                        // server following RFC 5321 replies 503 to that bad sequence.
                        oOut.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        StringBuilder oMsg = new StringBuilder();
                        while ((sLine = oIn.ReadLine()) != null && sLine != ".")
                            oMsg.Append(sLine.StartsWith("..") ? sLine.Substring(1) : sLine).Append("\r\n");
                        Store(sFrom, lsTo, oMsg.ToString());
                        oOut.WriteLine("250 OK");
                    }
                    else if (sCmd == "RSET") { sFrom = null; lsTo.Clear(); oOut.WriteLine("250 OK"); }
                    else if (sCmd == "NOOP") oOut.WriteLine("250 OK");
                    else if (sCmd == "QUIT") { oOut.WriteLine("221 Bye"); return; }
                    else oOut.WriteLine("502 Command not implemented");
                }
            }
        }

        private static string Address(string sLine)
        {
            // Any address text is taken as it stands. A line with no angle brackets and no colon
            // is kept whole, because IndexOf gives -1 and Substring then starts at 0. An SMTP
            // server would reject such a malformed argument with 501.
            int i = sLine.IndexOf('<'), j = sLine.IndexOf('>');
            return i >= 0 && j > i ? sLine.Substring(i + 1, j - i - 1) : sLine.Substring(sLine.IndexOf(':') + 1).Trim();
        }

        private void Store(string sFrom, List<string> lsTo, string sMessage)
        {
            int iNo = Interlocked.Increment(ref iCount);
            string sName = DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + iNo.ToString("0000") + ".eml";
            string sEnvelope = "X-Envelope-From: " + sFrom + "\r\nX-Envelope-To: " + string.Join(", ", lsTo.ToArray()) + "\r\n";
            string sTemp = Path.Combine(Folder, sName + ".part");
            File.WriteAllText(sTemp, sEnvelope + sMessage, Encoding.ASCII);
            File.Move(sTemp, Path.Combine(Folder, sName));
        }

        public static void Main(string[] args)
        {
            string sHost = args.Length > 0 ? args[0] : "127.0.0.1";
            int iPort = args.Length > 1 ? int.Parse(args[1]) : 2525;
            string sFolder = args.Length > 2 ? args[2] : "/tmp/dms-mail";
            using (new SmtpReceiver(sHost, iPort, sFolder).Start())
            {
                Console.WriteLine("SMTP on " + sHost + ":" + iPort + ", messages in " + sFolder);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}

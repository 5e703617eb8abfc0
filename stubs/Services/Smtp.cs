// Stand-in for the mail server that Utils.Email (System.Net.Mail.SmtpClient) sends through: SMTP on 127.0.0.1:2525.
// EHLO/HELO, AUTH LOGIN or PLAIN (any user and password), MAIL FROM, RCPT TO, DATA, RSET, NOOP, QUIT; STARTTLS is not offered and is
// refused (454). Each mail is written to <folder>/mail/<time>-<n>.eml and kept as kind "mail" {from, to, subject, user, file, raw}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace ObroLor.Stubs
{
    public static class Smtp
    {
        static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
        static int contador;

        public static void Run()
        {
            var listener = new TcpListener(IPAddress.Loopback, 2525);
            listener.Start();
            while (true)
            {
                TcpClient c = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { Sessao(c); }
                    catch (Exception ex) { Console.WriteLine("smtp: " + ex.Message); }
                });
            }
        }

        static void Sessao(TcpClient c)
        {
            using (c)
            using (NetworkStream s = c.GetStream())
            {
                var rd = new StreamReader(s, Latin1);
                var wr = new StreamWriter(s, Latin1) { NewLine = "\r\n", AutoFlush = true };
                wr.WriteLine("220 127.0.0.1 ObroLor stand-in ESMTP");
                string linha, from = null, user = null;
                var to = new List<string>();
                while ((linha = rd.ReadLine()) != null)
                {
                    string up = linha.ToUpperInvariant();
                    if (up.StartsWith("EHLO")) { wr.WriteLine("250-127.0.0.1"); wr.WriteLine("250-AUTH LOGIN PLAIN"); wr.WriteLine("250 8BITMIME"); }
                    else if (up.StartsWith("HELO")) wr.WriteLine("250 127.0.0.1");
                    else if (up.StartsWith("STARTTLS")) wr.WriteLine("454 4.7.0 TLS not available");
                    else if (up.StartsWith("AUTH PLAIN"))
                    {
                        string arg = linha.Substring(10).Trim();
                        if (arg == "") { wr.WriteLine("334 "); arg = rd.ReadLine(); }
                        // Base64 turns malformed input into an empty string, so a bad AUTH PLAIN
                        // argument still gets 235 with user null. An RFC 4954 server rejects a
                        // response that is not valid base64 with 501.
                        string[] partes = Base64(arg).Split('\0');
                        user = partes.Length > 1 ? partes[1] : null;
                        wr.WriteLine("235 2.7.0 Authentication successful");
                    }
                    else if (up.StartsWith("AUTH LOGIN"))
                    {
                        string arg = linha.Substring(10).Trim();
                        if (arg == "") { wr.WriteLine("334 VXNlcm5hbWU6"); arg = rd.ReadLine(); }
                        user = Base64(arg);
                        wr.WriteLine("334 UGFzc3dvcmQ6");
                        // The password line is read and dropped without being decoded, so even a
                        // malformed reply is answered 235.
                        rd.ReadLine();
                        wr.WriteLine("235 2.7.0 Authentication successful");
                    }
                    else if (up.StartsWith("MAIL FROM:")) { from = Endereco(linha.Substring(10)); to.Clear(); wr.WriteLine("250 2.1.0 OK"); }
                    else if (up.StartsWith("RCPT TO:"))
                    {
                        if (from == null) { wr.WriteLine("503 5.5.1 MAIL first"); continue; }
                        to.Add(Endereco(linha.Substring(8)));
                        wr.WriteLine("250 2.1.5 OK");
                    }
                    else if (up == "DATA")
                    {
                        if (to.Count == 0) { wr.WriteLine("503 5.5.1 RCPT first"); continue; }
                        wr.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var raw = new StringBuilder();
                        while ((linha = rd.ReadLine()) != null && linha != ".")
                            raw.Append(linha.StartsWith(".") ? linha.Substring(1) : linha).Append("\r\n");
                        Guardar(from, to.ToArray(), user, raw.ToString());
                        from = null;
                        to.Clear();
                        wr.WriteLine("250 2.0.0 OK queued");
                    }
                    else if (up == "RSET") { from = null; to.Clear(); wr.WriteLine("250 2.0.0 OK"); }
                    else if (up == "NOOP") wr.WriteLine("250 2.0.0 OK");
                    else if (up == "QUIT") { wr.WriteLine("221 2.0.0 Bye"); break; }
                    else wr.WriteLine("502 5.5.2 Command not recognized");
                }
            }
        }

        static void Guardar(string from, string[] to, string user, string raw)
        {
            string pasta = Path.Combine(Store.Folder, "mail");
            Directory.CreateDirectory(pasta);
            string file = Path.Combine(pasta, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Interlocked.Increment(ref contador) + ".eml");
            File.WriteAllBytes(file, Latin1.GetBytes(raw));
            Store.Keep("mail", new { from, to, subject = Assunto(raw), user, file, raw });
        }

        // The Subject header, unfolded, with its RFC 2047 encoded words (=?charset?B|Q?...?=) decoded.
        static string Assunto(string raw)
        {
            int fim = raw.IndexOf("\r\n\r\n");
            string cabecalho = Regex.Replace(fim < 0 ? raw : raw.Substring(0, fim), "\r\n([ \t])", "$1");
            Match m = Regex.Match(cabecalho, @"^Subject:[ \t]*(.*)$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            if (!m.Success) return null;
            string valor = Regex.Replace(m.Groups[1].Value.TrimEnd('\r'), @"\?=\s+=\?", "?==?");
            return Regex.Replace(valor, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", w =>
            {
                Encoding enc = Encoding.GetEncoding(w.Groups[1].Value);
                if (w.Groups[2].Value.ToUpperInvariant() == "B") return enc.GetString(Convert.FromBase64String(w.Groups[3].Value));
                var bytes = new List<byte>();
                string q = w.Groups[3].Value;
                for (int i = 0; i < q.Length; i++)
                {
                    if (q[i] == '=' && i + 2 < q.Length) { bytes.Add(Convert.ToByte(q.Substring(i + 1, 2), 16)); i += 2; }
                    else bytes.Add((byte)(q[i] == '_' ? ' ' : q[i]));
                }
                return enc.GetString(bytes.ToArray());
            });
        }

        static string Endereco(string s)
        {
            s = s.Trim();
            int a = s.IndexOf('<'), b = s.IndexOf('>');
            return a >= 0 && b > a ? s.Substring(a + 1, b - a - 1) : s.Split(' ')[0];
        }

        static string Base64(string s)
        {
            try { return Encoding.UTF8.GetString(Convert.FromBase64String(s ?? "")); }
            catch (FormatException) { return ""; }
        }
    }
}

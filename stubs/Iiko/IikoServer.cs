// Stand-in for the iiko server that src/ApiClient.cs talks to over HTTP, for machines where none can
// be had. It answers only the three calls ApiClient makes (sign-in, invoice lookup by number and
// sign-out), on localhost, from the users and invoices its caller hands it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Iiko
{
    public class Invoice
    {
        public Invoice(string number, DateTime date, string incomingDocumentNumber)
        {
            Number = number;
            Date = date;
            IncomingDocumentNumber = incomingDocumentNumber;
        }

        public string Number { get; }
        public DateTime Date { get; }
        public string IncomingDocumentNumber { get; }
    }

    public class IikoServer : IDisposable
    {
        private readonly IDictionary<string, string> _passwords;
        private readonly List<Invoice> _invoices;
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly HttpListener _listener = new HttpListener();

        /// <param name="passwords">Each user's login and plain password.</param>
        public IikoServer(IDictionary<string, string> passwords, IEnumerable<Invoice> invoices)
        {
            _passwords = passwords;
            _invoices = invoices.ToList();

            var freePort = new TcpListener(IPAddress.Loopback, 0);
            freePort.Start();
            var port = ((IPEndPoint)freePort.LocalEndpoint).Port;
            freePort.Stop();

            Url = $"http://localhost:{port}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        public string Url { get; }

        public void Dispose()
        {
            _listener.Close();
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException)
            {
                return;
            }

            var query = context.Request.QueryString;
            var status = 200;
            var body = string.Empty;

            lock (_tokens)
            {
                switch (context.Request.Url.AbsolutePath)
                {
                    case "/resto/api/auth":
                        if (_passwords.TryGetValue(query["login"] ?? string.Empty, out var password)
                            && string.Equals(Sha1(password), query["pass"], StringComparison.OrdinalIgnoreCase))
                        {
                            body = Guid.NewGuid().ToString();
                            _tokens.Add(body);
                        }
                        else
                        {
                            status = 401;
                        }
                        break;
                    case "/resto/api/logout":
                        _tokens.Remove(query["key"] ?? string.Empty);
                        break;
                    case "/resto/api/documents/export/incomingInvoice/byNumber":
                        if (_tokens.Contains(query["key"] ?? string.Empty))
                        {
                            body = FindInvoice(query["number"], ParseDate(query["from"]), ParseDate(query["to"]));
                        }
                        else
                        {
                            status = 401;
                        }
                        break;
                    default:
                        status = 404;
                        break;
                }
            }

            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string FindInvoice(string number, DateTime from, DateTime to)
        {
            var invoice = _invoices.FirstOrDefault(i => i.Number == number && i.Date.Date >= from && i.Date.Date <= to);
            var root = new XElement("incomingInvoiceDtoes");
            if (invoice != null)
            {
                root.Add(new XElement("document", new XElement("incomingDocumentNumber", invoice.IncomingDocumentNumber)));
            }

            return root.ToString();
        }

        private static DateTime ParseDate(string value)
        {
            return DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private static string Sha1(string text)
        {
            using (var sha1 = SHA1.Create())
            {
                return string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }
    }
}

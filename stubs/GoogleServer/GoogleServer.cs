// Stands in for Google's ClientLogin and the Contacts API's groups and contacts feeds: a small HTTP
// server on loopback whose accounts, groups and contacts come from accounts.xml beside it.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace GoogleServer
{
    public class GoogleServer
    {
        static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        static readonly XNamespace Gd = "http://schemas.google.com/g/2005";
        static readonly XNamespace GContact = "http://schemas.google.com/contact/2008";

        readonly HttpListener listener = new HttpListener();
        readonly XElement accounts;
        readonly ConcurrentDictionary<string, XElement> tokens = new ConcurrentDictionary<string, XElement>();

        public GoogleServer(string address, string dataFile)
        {
            listener.Prefixes.Add(address.TrimEnd('/') + "/");
            accounts = XElement.Load(dataFile);
            listener.Start();
        }

        public static void Main(string[] args)
        {
            var server = new GoogleServer(args[0], Path.Combine(AppContext.BaseDirectory, "accounts.xml"));
            Console.Error.WriteLine("stand-in Google server on " + args[0]);
            server.Run();
        }

        /// <summary>Answers requests until the process ends.</summary>
        public void Run()
        {
            while (true)
            {
                var context = listener.GetContext();
                var (status, body) = Answer(context.Request);
                var bytes = Encoding.UTF8.GetBytes(body);
                try
                {
                    context.Response.StatusCode = status;
                    context.Response.ContentType = body.StartsWith("<") ? "application/atom+xml; charset=UTF-8" : "text/plain";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (ObjectDisposedException)
                {
                    // the listener has already answered this request itself (411 for a POST without a length)
                }
            }
        }

        (int, string) Answer(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath;
            if (request.HttpMethod == "POST" && path == "/accounts/ClientLogin")
            {
                // Email and Passwd are read only from the query string, and accountType and
                // service are ignored. Google's ClientLogin reads them from a form-encoded POST
                // body.
                var account = accounts.Elements("account").FirstOrDefault(a =>
                    (string)a.Attribute("email") == request.QueryString["Email"] && (string)a.Attribute("password") == request.QueryString["Passwd"]);
                if (account == null) return (403, "Error=BadAuthentication\n");
                var token = Guid.NewGuid().ToString("N");
                tokens[token] = account;
                return (200, "SID=" + Guid.NewGuid().ToString("N") + "\nLSID=" + Guid.NewGuid().ToString("N") + "\nAuth=" + token + "\n");
            }
            if (request.HttpMethod != "GET" || !(path == "/m8/feeds/groups/default/full" || path == "/m8/feeds/contacts/default/full")) return (404, "Not found\n");
            var header = request.Headers["Authorization"] ?? "";
            const string scheme = "GoogleLogin Auth=";
            if (!header.StartsWith(scheme) || !tokens.TryGetValue(header.Substring(scheme.Length).Trim(), out var owner)) return (401, "Token invalid\n");
            var email = (string)owner.Attribute("email");
            var site = request.Url.GetLeftPart(UriPartial.Authority);
            Func<string, string> groupId = id => site + "/m8/feeds/groups/" + Uri.EscapeDataString(email) + "/base/" + id;
            var feed = new XElement(Atom + "feed",
                new XAttribute(XNamespace.Xmlns + "gd", Gd), new XAttribute(XNamespace.Xmlns + "gContact", GContact),
                new XElement(Atom + "id", email), new XElement(Atom + "title", path.Contains("groups") ? email + "'s Contact Groups" : email + "'s Contacts"));
            if (path.Contains("groups"))
            {
                foreach (var group in owner.Elements("group"))
                    feed.Add(new XElement(Atom + "entry", new XElement(Atom + "id", groupId((string)group.Attribute("id"))), new XElement(Atom + "title", (string)group.Attribute("title"))));
                return (200, feed.ToString());
            }
            // Only max-results is read here. start-index and the other feed parameters are
            // ignored, and no next link or total is written, so there is no paging as in Google's
            // feeds.
            int max = int.TryParse(request.QueryString["max-results"], out var n) ? n : 25;
            int number = 0;
            foreach (var contact in owner.Elements("contact").Take(max))
            {
                // Contact ids are the 1-based position among the account's contacts, where Google
                // gives opaque ids.
                var entry = new XElement(Atom + "entry", new XElement(Atom + "id", site + "/m8/feeds/contacts/" + Uri.EscapeDataString(email) + "/base/" + ++number),
                    new XElement(Atom + "title", (string)contact.Attribute("name")));
                if (contact.Attribute("email") != null) entry.Add(new XElement(Gd + "email", new XAttribute("rel", "http://schemas.google.com/g/2005#other"), new XAttribute("address", (string)contact.Attribute("email"))));
                if (contact.Attribute("phone") != null) entry.Add(new XElement(Gd + "phoneNumber", new XAttribute("rel", "http://schemas.google.com/g/2005#mobile"), (string)contact.Attribute("phone")));
                foreach (var group in ((string)contact.Attribute("group") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    entry.Add(new XElement(GContact + "groupMembershipInfo", new XAttribute("deleted", "false"), new XAttribute("href", groupId(group))));
                feed.Add(entry);
            }
            return (200, feed.ToString());
        }
    }
}

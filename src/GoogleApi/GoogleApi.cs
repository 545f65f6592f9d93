/*
 * Signs in to Google's ClientLogin endpoint, downloads the Contacts and Groups Atom feeds, and
 * turns those feeds into app data. The three request methods are Login, GetAllContacts(String,
 * callback) and GetGroups, and they share one pattern. Each starts an asynchronous request,
 * returns at once, and later reports to the callback with a null sender and a GroupEventArgs. That
 * argument holds either the raw response body in Response or the failure in Error, ErrorMessage
 * and IsError. The static parsers take such bodies: GetAllGroups maps entry id to title,
 * GetAllContacts(string) lists people, and getGroupPeople buckets people by group link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Text;
using System.Xml.Linq;
using PeopleGroup.Model;
using PeopleGroup.Event;

namespace PeopleGroup.GoogleApi
{
    /// <summary>
    /// Has only static members, so the mutable Server field is shared state: changing it moves
    /// every later request to another host.
    /// </summary>
    public class GoogleApi
    {
        /// <summary>
        /// The address of the server that the three requests go to.
        /// </summary>
        public static String Server = "https://www.google.com";

        /// <summary>
        /// Sends the account fields to /accounts/ClientLogin and passes the reply body as a string
        /// to the callback without parsing it.
        /// </summary>
        public static void Login(String Email, String Password, EventHandler<GroupEventArgs> callback)
        {
            var builder = new StringBuilder();
            // count tracks the position so "&" goes only between pairs: the four fields give
            // "Email=..&Passwd=..&service=cp&source=..", with three separators and none trailing.
            var count = 0;
            var fields = new Dictionary<string, string>();
            fields.Add("Email", Email);
            fields.Add("Passwd", Password);
            fields.Add("service", "cp");
            fields.Add("source", "zenvatro-PeopleGroup-1");
            foreach (var item in fields)
            {
                builder.AppendFormat("{0}={1}", item.Key, Uri.EscapeDataString(item.Value ?? ""));
                if (count < fields.Count - 1) builder.Append("&");
                count++;
            }

            // The encoded fields go in the query string.
            var request = WebRequest.Create(Server + "/accounts/ClientLogin?" + builder);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";

            // The delegate runs when the response arrives, on the thread that completes the
            // request and not necessarily the UI thread, so a handler that touches controls must
            // marshal back itself.
            request.BeginGetResponse(delegate(IAsyncResult asyncRes)
            {
                HttpWebResponse response = null;
                try
                {
                    // EndGetResponse throws WebException for HTTP error statuses and for network
                    // failures, and those go to the first catch.
                    response = (HttpWebResponse)request.EndGetResponse(asyncRes);
                    // Only a 200 OK status hands the body to the callback.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var responseReader = new StreamReader(response.GetResponseStream()))
                        {
                            // The callback runs inside the using block, so the reader and stream
                            // stay open until the handler returns.
                            callback(null, new GroupEventArgs { Response = responseReader.ReadToEnd() });
                        }
                    }
                }
                catch (WebException e)
                {
                    // When the server sent an error response, its body becomes ErrorMessage. When
                    // no response exists, for example after a name lookup or connection failure,
                    // the exception's own message is used instead.
                    var errorMessage = e.Response != null ? new StreamReader(e.Response.GetResponseStream()).ReadToEnd() : e.Message;
                    if (e.Response != null) e.Response.Close();
                    callback(null, new GroupEventArgs { Error = e, ErrorMessage = errorMessage, IsError = true });
                }
                catch (Exception e)
                {
                    // This also catches an exception thrown by the callback during the success
                    // call above; the callback is then called a second time with IsError set.
                    callback(null, new GroupEventArgs { Error = e, ErrorMessage = e.Message, IsError = true });
                }
                finally
                {
                    // response is still null when EndGetResponse threw, so the close here only
                    // applies to a response that was obtained.
                    if (response != null)
                    {
                        response.Close();
                    }
                }
            }, null);
        }


        /// <summary>
        /// Issues a GET (the default method) for the contacts feed. max-results=10000 asks for up
        /// to 10000 entries in one response, and no further pages are requested.
        /// </summary>
        public static void GetAllContacts(String auth, EventHandler<GroupEventArgs> callback)
        {
            var request = WebRequest.Create(Server + "/m8/feeds/contacts/default/full?max-results=10000");
            // The auth argument is sent verbatim after "GoogleLogin ", so it must already be the
            // token value alone.
            request.Headers["Authorization"] = "GoogleLogin " + auth;
            request.BeginGetResponse(delegate(IAsyncResult asyncRes)
            {
                HttpWebResponse response = null;
                try
                {
                    response = (HttpWebResponse)request.EndGetResponse(asyncRes);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var responseReader = new StreamReader(response.GetResponseStream()))
                        {
                            callback(null, new GroupEventArgs { Response = responseReader.ReadToEnd() });
                        }
                    }
                }
                catch (WebException e)
                {
                    var errorMessage = e.Response != null ? new StreamReader(e.Response.GetResponseStream()).ReadToEnd() : e.Message;
                    if (e.Response != null) e.Response.Close();
                    callback(null, new GroupEventArgs { Error = e, ErrorMessage = errorMessage, IsError = true });
                }
                catch (Exception e)
                {
                    callback(null, new GroupEventArgs { Error = e, ErrorMessage = e.Message, IsError = true });
                }
                finally
                {
                    if (response != null)
                    {
                        response.Close();
                    }
                }
            }, null);
        }

        /// <summary>
        /// Same flow as the contacts request, except the groups request also sends a GData-Version
        /// of 3.0.
        /// </summary>
        public static void GetGroups(String auth, EventHandler<GroupEventArgs> callback)
        {
            var request = WebRequest.Create(Server + "/m8/feeds/groups/default/full");
            request.Headers["Authorization"] = "GoogleLogin " + auth;
            request.Headers["GData-Version"] = "3.0";
            request.BeginGetResponse(delegate(IAsyncResult asyncRes)
            {
                HttpWebResponse response = null;
                try
                {
                    response = (HttpWebResponse)request.EndGetResponse(asyncRes);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var responseReader = new StreamReader(response.GetResponseStream()))
                        {
                            callback(null, new GroupEventArgs { Response = responseReader.ReadToEnd() });
                        }
                    }
                }
                catch (WebException e)
                {
                    var errorMessage = e.Response != null ? new StreamReader(e.Response.GetResponseStream()).ReadToEnd() : e.Message;
                    if (e.Response != null) e.Response.Close();
                    callback(null, new GroupEventArgs { Error = e, ErrorMessage = errorMessage, IsError = true });
                }
                catch (Exception e)
                {
                    callback(null, new GroupEventArgs { Error = e, ErrorMessage = e.Message, IsError = true });
                }
                finally
                {
                    if (response != null)
                    {
                        response.Close();
                    }
                }
            }, null);
        }

        //获取组信息
        public static Dictionary<string, string> GetAllGroups(string groupstring)
        {
            // Feed elements are namespace-qualified, so every lookup must combine this namespace
            // with the local name or it matches nothing.
            XNamespace atom = "http://www.w3.org/2005/Atom";
            var xroot = XElement.Parse(groupstring);
            // Descendants finds entry elements at any depth under the root, not only its direct
            // children.
            var entries = from entry in xroot.Descendants(atom + "entry")
                          select entry;
            var dic = new Dictionary<string, string>();
            foreach (var entry in entries)
            {
                // Entries with no title or an empty title are skipped entirely.
                if (entry.Element(atom + "title") != null && entry.Element(atom + "title").Value != String.Empty)
                {
                    // The prefix is removed and the rest trimmed, so "System Group: Friends"
                    // becomes "Friends".
                    var title = entry.Element(atom + "title").Value.Replace("System Group:", "").Trim();
                    // An entry without an id element makes .Value throw, and a repeated id makes
                    // dic.Add throw ArgumentException.
                    var id = entry.Element(atom + "id").Value;
                    dic.Add(id, title);
                }
            }
            return dic;
        }

        /// <summary>
        /// This overload parses a feed string; it is told apart from the request method of the same
        /// name by its parameter count.
        /// </summary>
        public static List<People> GetAllContacts(string contactString)
        {
            XNamespace atom = "http://www.w3.org/2005/Atom";
            XNamespace gd = "http://schemas.google.com/g/2005";
            var xroot = XElement.Parse(contactString);
            var entries = from entry in xroot.Descendants(atom + "entry")
                          select entry;
            List<People> peoples = new List<People>();
            foreach (var entry in entries)
            {
                if (entry.Element(atom + "title") != null && entry.Element(atom + "title").Value != String.Empty)
                {
                    var p = new People();
                    p.Name = entry.Element(atom + "title").Value;
                    // Email and Phone start as empty strings, so people from this parser never
                    // carry null in either field.
                    p.Email = "";
                    p.Phone = "";
                    if (entry.Element(gd + "email") != null)
                    {
                        // Only the first gd:email element is read. Its address attribute must
                        // exist, or .Value throws.
                        p.Email = entry.Element(gd + "email").Attribute("address").Value;
                    }
                    if (entry.Element(gd + "phoneNumber") != null)
                    {
                        // Takes the text of the first gd:phoneNumber only; further numbers are
                        // ignored.
                        p.Phone = entry.Element(gd + "phoneNumber").Value;
                    }
                    peoples.Add(p);
                }
            }
            return peoples;
        }

        /// <summary>
        /// Parses the contacts feed like GetAllContacts(string), but returns the people grouped by
        /// each membership's href value instead of as a flat list.
        /// </summary>
        public static Dictionary<string, List<People>> getGroupPeople(string contactString)
        {
            XNamespace atom = "http://www.w3.org/2005/Atom";
            XNamespace contact = "http://schemas.google.com/contact/2008";
            XNamespace gd = "http://schemas.google.com/g/2005";
            var xroot = XElement.Parse(contactString);
            var entries = from entry in xroot.Descendants(atom + "entry")
                          select entry;
            var dic = new Dictionary<string, List<People>>();
            foreach (var entry in entries)
            {
                if (entry.Element(atom + "title") != null && entry.Element(atom + "title").Value != String.Empty)
                {
                    var p = new People();
                    p.Name = entry.Element(atom + "title").Value;
                    p.Email = "";
                    p.Phone = "";
                    if (entry.Element(gd + "email") != null)
                    {
                        p.Email = entry.Element(gd + "email").Attribute("address").Value;
                    }
                    if (entry.Element(gd + "phoneNumber") != null)
                    {
                        p.Phone = entry.Element(gd + "phoneNumber").Value;
                    }
                    // Contacts with no group membership are collected under the key "none"; a
                    // contact in several groups is put under each of them.
                    foreach (string groupstr in entry.Elements(contact + "groupMembershipInfo").Select(m => m.Attribute("href").Value).DefaultIfEmpty("none"))
                    {
                        // A list is created the first time a key appears. A contact in groups A
                        // and B is added as the same People instance to both lists, so a change
                        // made through one list shows in the other.
                        if (!dic.ContainsKey(groupstr))
                        {
                            dic[groupstr] = new List<People>();
                        }
                        dic[groupstr].Add(p);
                    }
                }
            }
            return dic;
        }
    }
}

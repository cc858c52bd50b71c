// Stands in for the click-to-call telephony API of 006's Exotel class (/v1/Accounts/{sid}/...:
// Numbers/{no}, CustomerWhitelist/{no}, CustomerWhitelist/, Calls/connect), answering in its XML
// TwilioResponse: numbers on the DND list given at start, numbers white-listed by earlier calls,
// calls to a DND number not white-listed refused. Asks for basic credentials of the account.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;

namespace SmsGateway
{
    public partial class Gateway
    {
        readonly HashSet<string> _whitelist = new HashSet<string>();

        /// <summary>Numbers on the do-not-disturb list (set before Start).</summary>
        public HashSet<string> Dnd { get; set; } = new HashSet<string>();

        // A number as the last 10 digits; null when it is not a phone number.
        static string Number(string no)
        {
            Match m = Regex.Match(no ?? "", @"^(\+91|0)?(\d{10})$");
            return m.Success ? m.Groups[2].Value : null;
        }

        bool OnDnd(string no)
        {
            return Dnd.Select(Number).Contains(no);
        }

        static string Twilio(params XElement[] content)
        {
            return new XElement("TwilioResponse", content).ToString();
        }

        string Telephony(GatewayRequest request, HttpListenerContext context)
        {
            string[] path = request.Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string sid = path[2];
            string auth = context.Request.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("Basic ") || !Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))).StartsWith(sid + ":"))
            {
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"" + sid + "\"");
                return Twilio(new XElement("RestException", new XElement("Status", 401), new XElement("Message", "Authenticate")));
            }
            var form = HttpUtility.ParseQueryString(request.Body);
            string what = path[3] + (request.Method == "POST" ? "/" : "");
            string no = path.Length > 4 ? Number(path[4]) : null;
            lock (_whitelist)
            {
                switch (what)
                {
                    case "Numbers":
                        return Twilio(new XElement("Numbers", new XElement("PhoneNumber", no == null ? path[4] : "0" + no),
                            new XElement("Type", no == null ? "" : "Mobile"), new XElement("DND", no == null ? "" : OnDnd(no) ? "Yes" : "No")));
                    case "CustomerWhitelist":
                        return Twilio(new XElement("Result", new XElement("Status", no != null && _whitelist.Contains(no) ? "Whitelist" : "Neutral"), new XElement("Type", "API")));
                    case "CustomerWhitelist/":
                        string add = Number(form["Number[]"]);
                        bool redundant = add != null && _whitelist.Contains(add);
                        bool failed = add == null || Number(form["VirtualNumber"]) == null;
                        if (!failed) _whitelist.Add(add);
                        return Twilio(new XElement("Result", new XElement("Succeeded", failed || redundant ? 0 : 1),
                            new XElement("Redundant", redundant ? 1 : 0), new XElement("Failed", failed ? 1 : 0), new XElement("Processed", 1), new XElement("Total", 1)));
                    case "Calls/":
                        string from = Number(form["From"]), to = Number(form["To"]);
                        string refused = from == null || to == null ? "Invalid number" :
                            new[] { from, to }.Where(n => OnDnd(n) && !_whitelist.Contains(n)).Select(n => n + " is on DND and not white-listed").FirstOrDefault();
                        if (refused != null)
                        {
                            context.Response.StatusCode = 403;
                            return Twilio(new XElement("RestException", new XElement("Status", 403), new XElement("Message", refused)));
                        }
                        return Twilio(new XElement("Call", new XElement("Sid", "C" + request.Id), new XElement("AccountSid", sid),
                            new XElement("From", "0" + from), new XElement("To", "0" + to), new XElement("PhoneNumberSid", form["CallerID"]),
                            new XElement("Status", "in-progress"), new XElement("Direction", "outbound-api")));
                }
            }
            context.Response.StatusCode = 404;
            return Twilio(new XElement("RestException", new XElement("Status", 404), new XElement("Message", "Not found")));
        }
    }
}

// Stands in for the JSON SMS API of 006's MiddleSendSmsBLL (/Developer/api/SendSMS/SingleSMS and
// CustomSMS, /Developer/api/Credits/GetBalance and Transfer): keeps each sub-account's credit, which
// a transfer adds to and each message (one credit a number) uses up; answers Status/Data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace SmsGateway
{
    public partial class Gateway
    {
        readonly Dictionary<string, decimal> _credits = new Dictionary<string, decimal>();
        readonly Dictionary<string, decimal> _used = new Dictionary<string, decimal>();
        static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        /// <summary>Credit left on a sub-account (null: no such account).</summary>
        public decimal? Credit(string subAccount)
        {
            lock (_credits) return _credits.ContainsKey(subAccount) ? _credits[subAccount] : (decimal?)null;
        }

        static object Error(string description)
        {
            return new { Status = "Error", ErrorDescription = description };
        }

        string SmsApi(GatewayRequest request)
        {
            string user = request.Query["Username"] ?? "";
            Dictionary<string, object> body = request.Body.Length > 0 ? Json.Deserialize<Dictionary<string, object>>(request.Body) : null;
            lock (_credits)
            {
                switch (request.Path.Substring("/Developer/api/".Length).ToLowerInvariant())
                {
                    case "credits/transfer":
                        string sub = Convert.ToString(body["UserName"]);
                        decimal amount;
                        if (!decimal.TryParse(Convert.ToString(body["Amount"]), NumberStyles.Number, CultureInfo.InvariantCulture, out amount) || amount <= 0)
                            return Json.Serialize(Error("Invalid amount"));
                        _credits[sub] = (Credit(sub) ?? 0) + amount;
                        if (!_used.ContainsKey(sub)) _used[sub] = 0;
                        return Json.Serialize(new { Status = "OK", Data = new { TransactionID = "T" + request.Id } });
                    case "credits/getbalance":
                        string account = request.Query["SubAccountUserName"] ?? "";
                        if (Credit(account) == null) return Json.Serialize(Error("Sub account " + account + " not found"));
                        return Json.Serialize(new { Status = "OK", Data = new { Balance = _credits[account].ToString(CultureInfo.InvariantCulture), TotalUsed = _used[account].ToString(CultureInfo.InvariantCulture), UserId = account } });
                    case "sendsms/singlesms":
                        if (Credit(user) == null) return Json.Serialize(Error("Invalid username " + user));
                        return Json.Serialize(new { Status = "OK", Data = new[] { Send(user, request.Id.ToString(), Convert.ToString(body["MobileNumbers"])) } });
                    case "sendsms/customsms":
                        if (Credit(user) == null) return Json.Serialize(Error("Invalid username " + user));
                        var messages = ((System.Collections.IEnumerable)body["MessageDetails"]).Cast<Dictionary<string, object>>().ToList();
                        if (messages.Count > _credits[user])
                            return Json.Serialize(new { Status = "OK", Data = new[] { new { status = "Error", details = "Insufficient credits", bulkId = "0" } } });
                        var each = messages.Select((m, i) => Send(user, request.Id + "-" + (i + 1), Convert.ToString(m["To"]))).ToArray();
                        return Json.Serialize(new { Status = "OK", Data = new[] { new { status = "OK", details = "", bulkId = "B" + request.Id, IndividualResponse = each } } });
                }
            }
            return Json.Serialize(Error("Unknown method " + request.Path));
        }

        // One message to one number: a credit used, or refused for an invalid number or no credit left.
        object Send(string user, string msgId, string mobileNo)
        {
            string details = !Regex.IsMatch(mobileNo ?? "", @"^\+?\d{8,15}$") ? "Invalid mobile number" : _credits[user] < 1 ? "Insufficient credits" : "";
            if (details == "")
            {
                _credits[user] -= 1;
                _used[user] += 1;
            }
            return new { mobileNo, status = details == "" ? "OK" : "Error", details, creditsUsed = details == "" ? "1" : "0", msgId = details == "" ? "M" + msgId : "0" };
        }
    }
}

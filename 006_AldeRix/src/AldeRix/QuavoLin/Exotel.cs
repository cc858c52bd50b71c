/*
 * Places calls and screens phone numbers through a remote telephony HTTP API. The base address
 * comes from the ExotelUrl app setting, with a built-in fallback. ConnectCustomertoAgent
 * form-encodes the call parameters and passes them through Connecttocall to makehttprequest, which
 * every remote call here uses with the given username and password and which returns the raw
 * response body. checkdndstatus looks up each number. For a number flagged DND it reads the
 * whitelist status through checkwhitelistnumber and, when that status is neutral, registers the
 * number through Makewhitlistforcall. The outcome is mapped to marker strings, and no state is
 * kept between calls.
 */
using System;
using System.IO;
using System.Net;
using System.Xml; 
using System.Web;
using System.Collections.Generic;

namespace AldeRix.QuavoLin
{
public class Exotel
{
	/// <summary>
	/// From, To, CallerID and CallType are always sent. TimeLimit, TimeOut and StatusCallback are
	/// sent only when they are not null.
	/// </summary>
	public static string ConnectCustomertoAgent(string PriclientNo, string PristaffNo, string PriCallerID, string PriCallType, string PriTimelimit, string PriTimeOut, string PristatusCallback, string PriCustomfield, string PriuserName, string PriPassword)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		
		dictionary.Add("From", PriclientNo);
		dictionary.Add("To", PristaffNo);
		dictionary.Add("CallerID", PriCallerID);
		dictionary.Add("CallType", PriCallType);

		// The check is for null, not empty, so an empty string is still sent as a key with an
		// empty value, such as "TimeLimit=".
		if (PriTimelimit != null)
		{
			dictionary.Add("TimeLimit", PriTimelimit);
		}

		if (PriTimeOut != null)
		{
			dictionary.Add("TimeOut", PriTimeOut);
		}

		if (PristatusCallback != null)
		{
		    dictionary.Add("StatusCallback", PristatusCallback);
		}
		string callData = "";
		
		foreach (KeyValuePair<string, string> keyValuePair in dictionary)
		{
			// Keys are written raw and only values are URL-encoded, so a value such as "a b&c"
			// becomes "a+b%26c" and cannot split the body.
			callData = callData + keyValuePair.Key + "=" + HttpUtility.UrlEncode(keyValuePair.Value) + "&";
		}
		
		// Every pair is followed by '&', so trimming removes exactly the one after the last pair.
		callData = callData.TrimEnd(new char[]
		{
			'&'
		});

		return Exotel.Connecttocall(callData, PriuserName, PriPassword);
	}

	public static string Connecttocall(string PriCallData, string Exusername, string expasssword)
	{
		string response = string.Empty;
		// The account username appears both in the URL path and as the request credential.
		string url = (System.Configuration.ConfigurationManager.AppSettings["ExotelUrl"] ?? "https://twilix.exotel.in") + "/v1/Accounts/" + Exusername + "/Calls/connect";
		response = Exotel.makehttprequest("POST", Exusername, expasssword, PriCallData, url);
		return response;
	}

	/// <summary>
	/// When both numbers are given, the staff check runs second only if the client outcome is
	/// empty or the call marker; any other client outcome is returned as is. Returns an empty
	/// string when neither number is given.
	/// </summary>
	public static string checkdndstatus(string clientno, string staffno, string dndusername, string dndPriPassword, string PriCallerid)
	{
		string response = string.Empty;
		string url = "";
		string result = "";
		string dnd = "";
		string whitelistResponse = "";
		string whitelistStatus = "";
		string numberType = string.Empty;
		// The client number is checked first; an empty client number skips straight to the staff
		// check.
		if (!string.IsNullOrEmpty(clientno))
		{
			url = (System.Configuration.ConfigurationManager.AppSettings["ExotelUrl"] ?? "https://twilix.exotel.in") + "/v1/Accounts/" + dndusername + "/Numbers/" + clientno + "";
			response = Exotel.makehttprequest("GET", dndusername, dndPriPassword, null, url);
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(response);
			// Only the first Numbers element of the lookup response is read.
			XmlNodeList xmlNodeList = xmlDocument.DocumentElement.SelectNodes("/TwilioResponse/Numbers");
			string phoneNumber = xmlNodeList[0].SelectSingleNode("PhoneNumber").InnerText;
			// An empty PhoneNumber leaves result empty, so the staff check below still runs.
			if (!string.IsNullOrEmpty(phoneNumber))
			{
				numberType = xmlNodeList[0].SelectSingleNode("Type").InnerText;
				// An empty Type sets "InValid Number", which also stops the staff check from
				// running.
				if (!string.IsNullOrEmpty(numberType))
				{
					dnd = xmlNodeList[0].SelectSingleNode("DND").InnerText;
					if (!string.IsNullOrEmpty(dnd))
					{
						// The comparison ignores case. Any DND value other than "yes", such as
						// "No", allows the call without any whitelist lookup.
						if (dnd.ToLower() == "yes")
						{
							whitelistStatus = Exotel.checkwhitelistnumber(dndusername, dndPriPassword, phoneNumber);
							if (whitelistStatus.Trim().ToLower() == "neutral")
							{
								whitelistResponse = Exotel.Makewhitlistforcall(dndusername, dndPriPassword, clientno, PriCallerid);
								XmlDocument xmlDocument2 = new XmlDocument();
								xmlDocument2.LoadXml(whitelistResponse);
								XmlNodeList xmlNodeList2 = xmlDocument2.DocumentElement.SelectNodes("/TwilioResponse/Result");
								string succeeded = xmlNodeList2[0].SelectSingleNode("Succeeded").InnerText;
								string redundant = xmlNodeList2[0].SelectSingleNode("Redundant").InnerText;
								string failed = xmlNodeList2[0].SelectSingleNode("Failed").InnerText;
								// If neither Succeeded nor Redundant nor Failed is "1", result
								// keeps its earlier value, which here is empty.
								if (succeeded == "1" || redundant == "1")
								{
									result = "##@call@##";
								}
								else if (failed == "1")
								{
									result = "##@failed@##";
								}
							}
							else if (whitelistStatus.Trim().ToLower() == "whitelist")
							{
								result = "##@call@##";
							}
							else if (whitelistStatus.Trim().ToLower() == "blacklist")
							{
								// The status text is returned as the service sent it, without
								// trimming or lowercasing.
								result = whitelistStatus;
							}
							else
							{
								// Any status other than neutral, whitelist or blacklist maps to
								// the empty marker.
								result = "##@@##";
							}
						}
						else
						{
							result = "##@call@##";
						}
					}
				}
				else
				{
					result = "InValid Number";
				}
			}
		}
		// The staff outcome overwrites the client one. For example, a client with DND "no" gives
		// the call marker, then a blacklisted staff number returns its blacklist status instead.
		if (!string.IsNullOrEmpty(staffno) && (result == "" || result == "##@call@##"))
		{
			url = (System.Configuration.ConfigurationManager.AppSettings["ExotelUrl"] ?? "https://twilix.exotel.in") + "/v1/Accounts/" + dndusername + "/Numbers/" + staffno + "";
			response = Exotel.makehttprequest("GET", dndusername, dndPriPassword, null, url);
			XmlDocument xmlDocument3 = new XmlDocument();
			xmlDocument3.LoadXml(response);
			XmlNodeList xmlNodeList3 = xmlDocument3.DocumentElement.SelectNodes("/TwilioResponse/Numbers");
			string staffPhoneNumber = xmlNodeList3[0].SelectSingleNode("PhoneNumber").InnerText;
			// An empty staff PhoneNumber keeps the client result unchanged.
			if (!string.IsNullOrEmpty(staffPhoneNumber))
			{
				numberType = xmlNodeList3[0].SelectSingleNode("Type").InnerText;
				if (!string.IsNullOrEmpty(numberType))
				{
					dnd = xmlNodeList3[0].SelectSingleNode("DND").InnerText;
					if (!string.IsNullOrEmpty(dnd))
					{
						if (dnd.ToLower() == "yes")
						{
							whitelistStatus = Exotel.checkwhitelistnumber(dndusername, dndPriPassword, staffPhoneNumber);
							if (whitelistStatus.Trim().ToLower() == "neutral")
							{
								whitelistResponse = Exotel.Makewhitlistforcall(dndusername, dndPriPassword, staffno, PriCallerid);
								XmlDocument xmlDocument4 = new XmlDocument();
								xmlDocument4.LoadXml(whitelistResponse);
								XmlNodeList xmlNodeList4 = xmlDocument4.DocumentElement.SelectNodes("/TwilioResponse/Result");
								string succeeded = xmlNodeList4[0].SelectSingleNode("Succeeded").InnerText;
								string redundant = xmlNodeList4[0].SelectSingleNode("Redundant").InnerText;
								string failed = xmlNodeList4[0].SelectSingleNode("Failed").InnerText;
								// When no count is "1", result keeps whatever the client check
								// produced, which may be the call marker.
								if (succeeded == "1" || redundant == "1")
								{
									result = "##@call@##";
								}
								else if (failed == "1")
								{
									result = "##@failed@##";
								}
							}
							else if (whitelistStatus.Trim().ToLower() == "whitelist")
							{
								result = "##@call@##";
							}
							else if (whitelistStatus.Trim().ToLower() == "blacklist")
							{
								result = whitelistStatus;
							}
							else
							{
								result = "##@@##";
							}
						}
						else
						{
							result = "##@call@##";
						}
					}
				}
				else
				{
					result = "InValid Number";
				}
			}
		}
		return result;
	}

	public static string makehttprequest(string posttype, string username, string PriPassword, string poststring, string url)
	{
		HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
		httpWebRequest.Credentials = new NetworkCredential(username, PriPassword);
		httpWebRequest.Method = posttype;
		// For POST the body must not be null, because its length is read. ContentLength counts
		// characters, which equals the bytes written only for ASCII bodies.
		if (posttype == "POST")
		{
			httpWebRequest.ContentLength = poststring.Length;
		}
		// The form content type is set on GET requests as well.
		httpWebRequest.ContentType = "application/x-www-form-urlencoded";

		if (posttype == "POST")
		{
			StreamWriter streamWriter = null;

			streamWriter = new StreamWriter(httpWebRequest.GetRequestStream());
			streamWriter.Write(poststring);
			// Closing the writer closes the request stream, which must happen before GetResponse
			// is called.
			streamWriter.Close();
		}
		// A non-success HTTP status makes GetResponse throw a WebException, so callers get an
		// exception rather than an error body.
		HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
		string result = null;
		using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
		{
			result = streamReader.ReadToEnd();
			streamReader.Close();
		}
		return result;
	}

	/// <summary>
	/// Registers a number on the account's customer whitelist, using the caller ID as the virtual
	/// number. It returns the raw XML that checkdndstatus reads for Succeeded, Redundant and
	/// Failed.
	/// </summary>
	public static string Makewhitlistforcall(string username, string password, string clientno, string callerid)
	{
		string url = (System.Configuration.ConfigurationManager.AppSettings["ExotelUrl"] ?? "https://twilix.exotel.in") + "/v1/Accounts/" + username + "/CustomerWhitelist/";
		// Neither value is URL-encoded here, unlike the call body built in ConnectCustomertoAgent.
		string poststring = "VirtualNumber=" + callerid + "&Number[]=" + clientno + "";
		string result = "";
		try 
        {
			result = Exotel.makehttprequest("POST", username, password, poststring, url);
		}
		catch (Exception e) 
        {
			throw e;
		}
		return result;
	}
	
	/// <summary>
	/// Returns the Status text of the first Result element without trimming. checkdndstatus trims
	/// and lowercases it before comparing.
	/// </summary>
	public static string checkwhitelistnumber(string username, string password, string Contactnumber)
	{
		string status = "";
		string url = (System.Configuration.ConfigurationManager.AppSettings["ExotelUrl"] ?? "https://twilix.exotel.in") + "/v1/Accounts/" + username + "/CustomerWhitelist/" + Contactnumber + "";
		string response = "";
		try
		{
			response = Exotel.makehttprequest("GET", username, password, null, url);
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(response);
			XmlNodeList xmlNodeList = xmlDocument.DocumentElement.SelectNodes("/TwilioResponse/Result");
			string innerText = xmlNodeList[0].SelectSingleNode("Status").InnerText;
			status = innerText;
		}
		catch (Exception e)
		{
			throw e;
		}
		return status;
	}
}
}

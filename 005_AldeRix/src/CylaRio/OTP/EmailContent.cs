/*
 * Defines the JSON and data contract shapes used to send email and read back send results, plus a
 * few helpers. Recipient, RecipientReturn, Attachments, SearchReturn and SearchReturn's nested
 * event, metadata, open and click records use DataContract and DataMember, so data contract
 * serializers read and write them under their property names. senddata wraps a messagecontent,
 * which holds arrays of to, global_merge_vars, merge_vars, recipient_metadata and attachment
 * objects, all named for JSON through Json.NET JsonProperty attributes. Get_NonEditableTemplate
 * exposes integer template ids read from application settings. Parse_JSON turns a JSON string into
 * a urlshortener, and sendgridmessage is a further JSON shape built from string arrays and
 * dictionaries.
 */
using CylaRio;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.Serialization;

namespace CylaRio.OTP
{
    /// <summary>
    /// No Name is given on these attributes, so the serialized keys are the lowercase property
    /// names exactly as written.
    /// </summary>
    [DataContract()]
    public class Recipient
    {
        [DataMember()]
        public string email { get; set; }

        [DataMember()]
        public string name { get; set; }
    }

    [DataContract()]
    public class RecipientReturn
    {
        [DataMember()]
        public string email { get; set; }

        [DataMember()]
        public string status { get; set; }

        /// <summary>
        /// The leading underscore is part of the wire name, because DataMember supplies no other
        /// name.
        /// </summary>
        [DataMember()]
        public string _id { get; set; }
    }

    [DataContract()]
    public class Attachments
    {
        [DataMember()]
        public string type { get; set; }

        [DataMember()]
        public string name { get; set; }

        [DataMember()]
        public string content { get; set; }
    }

    /// <summary>
    /// The list members stay null unless they are assigned or read from input, so code iterating
    /// them must check first. opens and clicks are counts held apart from opens_detail and
    /// clicks_detail, and nothing here keeps them equal to the list lengths.
    /// </summary>
    [DataContract()]
    public class SearchReturn
    {
        [DataMember()]
        public string _id { get; set; }

        [DataMember()]
        public int ts { get; set; }

        [DataMember()]
        public string sender { get; set; }

        [DataMember()]
        public string subject { get; set; }

        [DataMember()]
        public string bounce_description { get; set; }

        [DataMember()]
        public string email { get; set; }

        [DataMember()]
        public string[] tags { get; set; }

        [DataMember()]
        public int opens { get; set; }

        [DataMember()]
        public int clicks { get; set; }

        [DataMember()]
        public string state { get; set; }

        [DataMember()]
        public List<smtp_events> smtp_events { get; set; }

        /// <summary>
        /// The property is named metadata, but its type is search_metadata, a different class from
        /// the metadata used when sending.
        /// </summary>
        [DataMember()]
        public search_metadata metadata { get; set; }

        [DataMember()]
        public List<opens_detail> opens_detail { get; set; }

        [DataMember()]
        public List<clicks_detail> clicks_detail { get; set; }
    }

    [DataContract()]
    public class smtp_events
    {
        [DataMember()]
        public int ts { get; set; }

        [DataMember()]
        public string diag { get; set; }

        [DataMember()]
        public string type { get; set; }
    }

    [DataContract()]
    public class search_metadata
    {
        [DataMember()]
        public int jobid { get; set; }

        [DataMember()]
        public string srno { get; set; }

    }

    [DataContract()]
    public class opens_detail
    {
        [DataMember()]
        public int ts { get; set; }
    }

    [DataContract()]
    public class clicks_detail
    {
        [DataMember()]
        public int ts { get; set; }
    }

    /// <summary>
    /// Because the class is marked DataContract, Json.NET serializes it opt-in, and the
    /// JsonProperty attribute is what includes each member. A property added without one would be
    /// left out of the JSON.
    /// </summary>
    [DataContract()]
    public class senddata
    {
        [Newtonsoft.Json.JsonProperty("key")]
        public string key { get; set; }

        [Newtonsoft.Json.JsonProperty("message")]
        public messagecontent message { get; set; }

        /// <summary>
        /// This is a plain bool, so an unset value is sent as false rather than omitted.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("async")]
        public bool async { get; set; }

        [Newtonsoft.Json.JsonProperty("ip_pool")]
        public string ip_pool { get; set; }

        [Newtonsoft.Json.JsonProperty("send_at")]
        public string send_at { get; set; }
    }

    /// <summary>
    /// important, track_opens, track_clicks, preserve_recipients and merge are plain bools, so they
    /// always go out, as false when unset. auto_text and auto_html are nullable and can stay null.
    /// Unassigned reference fields are written as JSON null under Json.NET's default settings.
    /// </summary>
    [DataContract()]
    public class messagecontent
    {
        [Newtonsoft.Json.JsonProperty("html")]
        public string html { get; set; }

        [Newtonsoft.Json.JsonProperty("text")]
        public string text { get; set; }

        [Newtonsoft.Json.JsonProperty("subject")]
        public string subject { get; set; }

        [Newtonsoft.Json.JsonProperty("from_email")]
        public string from_email { get; set; }

        [Newtonsoft.Json.JsonProperty("from_name")]
        public string from_name { get; set; }

        [Newtonsoft.Json.JsonProperty("to")]
        public to[] to { get; set; }

        [Newtonsoft.Json.JsonProperty("headers")]
        public headers headers { get; set; }

        [Newtonsoft.Json.JsonProperty("important")]
        public bool important { get; set; }

        [Newtonsoft.Json.JsonProperty("track_opens")]
        public bool track_opens { get; set; }

        [Newtonsoft.Json.JsonProperty("track_clicks")]
        public bool track_clicks { get; set; }

        [Newtonsoft.Json.JsonProperty("auto_text")]
        public bool? auto_text { get; set; }

        [Newtonsoft.Json.JsonProperty("auto_html")]
        public bool? auto_html { get; set; }

        [Newtonsoft.Json.JsonProperty("inline_css")]
        public string inline_css { get; set; }

        [Newtonsoft.Json.JsonProperty("url_strip_qs")]
        public string url_strip_qs { get; set; }

        [Newtonsoft.Json.JsonProperty("preserve_recipients")]
        public bool preserve_recipients { get; set; }

        [Newtonsoft.Json.JsonProperty("view_content_link")]
        public string view_content_link { get; set; }

        [Newtonsoft.Json.JsonProperty("bcc_address")]
        public string bcc_address { get; set; }

        [Newtonsoft.Json.JsonProperty("tracking_domain")]
        public string tracking_domain { get; set; }

        [Newtonsoft.Json.JsonProperty("signing_domain")]
        public string signing_domain { get; set; }

        [Newtonsoft.Json.JsonProperty("return_path_domain")]
        public string return_path_domain { get; set; }

        [Newtonsoft.Json.JsonProperty("merge")]
        public bool merge { get; set; }

        [Newtonsoft.Json.JsonProperty("global_merge_vars")]
        public global_merge_vars[] global_merge_vars { get; set; }

        [Newtonsoft.Json.JsonProperty("merge_vars")]
        public merge_vars[] merge_vars { get; set; }

        [Newtonsoft.Json.JsonProperty("tags")]
        public string[] tags { get; set; }

        [Newtonsoft.Json.JsonProperty("subaccount")]
        public string subaccount { get; set; }

        [Newtonsoft.Json.JsonProperty("google_analytics_domains")]
        public string[] google_analytics_domains { get; set; }

        [Newtonsoft.Json.JsonProperty("google_analytics_campaign")]
        public string google_analytics_campaign { get; set; }

        [Newtonsoft.Json.JsonProperty("metadata")]
        public metadata metadata { get; set; }

        [Newtonsoft.Json.JsonProperty("recipient_metadata")]
        public recipient_metadata[] recipient_metadata { get; set; }

        /// <summary>
        /// Untyped object arrays go under the key "attachments". The typed attachment records are
        /// written separately under the key "attachment", declared at the end of this class.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("attachments")]
        public object[] attachments { get; set; }

        [Newtonsoft.Json.JsonProperty("images")]
        public object[] images { get; set; }

        [Newtonsoft.Json.JsonProperty("attachment")]
        public attachment[] attachment { get; set; }
    }

    [DataContract()]
    public class attachment
    {
        [Newtonsoft.Json.JsonProperty("content")]
        public string content { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string name { get; set; }

        [Newtonsoft.Json.JsonProperty("type")]
        public string type { get; set; }
    }

    /// <summary>
    /// This class is named to, matching the JSON key for the recipient array, and each entry
    /// carries its own type string alongside email and name.
    /// </summary>
    [DataContract()]
    public class to
    {
        [Newtonsoft.Json.JsonProperty("email")]
        public string email { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string name { get; set; }

        [Newtonsoft.Json.JsonProperty("type")]
        public string type { get; set; }
    }

    /// <summary>
    /// The key is named explicitly, so it is written as the standard "Reply-To" header name.
    /// </summary>
    [DataContract()]
    public class headers
    {
        [Newtonsoft.Json.JsonProperty("Reply-To")]
        public string Reply_To { get; set; }
    }

    [DataContract()]
    public class global_merge_vars
    {
        [Newtonsoft.Json.JsonProperty("name")]
        public string name { get; set; }

        [Newtonsoft.Json.JsonProperty("content")]
        public string content { get; set; }

        /// <summary>
        /// This is the only constructor and it takes both values, so an instance cannot be created
        /// without supplying a name and content.
        /// </summary>
        public global_merge_vars(string _name, string _content)
        {
            this.name = _name;
            this.content = _content;
        }
    }

    /// <summary>
    /// Each entry pairs an rcpt value with its own array of name and content pairs. This is the
    /// same pair shape as global_merge_vars, but grouped under rcpt.
    /// </summary>
    [DataContract()]
    public class merge_vars
    {
        [Newtonsoft.Json.JsonProperty("rcpt")]
        public string rcpt { get; set; }

        [Newtonsoft.Json.JsonProperty("vars")]
        public vars[] vars { get; set; }
    }

    [DataContract()]
    public class vars
    {
        [Newtonsoft.Json.JsonProperty("name")]
        public string name { get; set; }

        [Newtonsoft.Json.JsonProperty("content")]
        public string content { get; set; }
    }

    [DataContract()]
    public class metadata
    {
        [Newtonsoft.Json.JsonProperty("jobid")]
        public string jobid { get; set; }
    }

    /// <summary>
    /// Uses the same grouping by rcpt as merge_vars, but each values entry carries only an integer
    /// srno.
    /// </summary>
    [DataContract()]
    public class recipient_metadata
    {
        [Newtonsoft.Json.JsonProperty("rcpt")]
        public string rcpt { get; set; }

        [Newtonsoft.Json.JsonProperty("values")]
        public values[] values { get; set; }

    }

    [DataContract()]
    public class values
    {
        [Newtonsoft.Json.JsonProperty("srno")]
        public int srno { get; set; }
    }

    /// <summary>
    /// This class has no members and so serializes as an empty object. It is a different type from
    /// Attachments above, since C# names are case-sensitive.
    /// </summary>
    [DataContract()]
    public class attachments
    {

    }

    /// <summary>
    /// This class is also memberless; messagecontent.images is typed object[], not an array of this
    /// class.
    /// </summary>
    [DataContract()]
    public class images
    {

    }

    public class Get_NonEditableTemplate
    {
        /// <summary>
        /// Each field is read once when this static class is initialized, no later than first use,
        /// so later setting changes are not picked up in the running process. AppSettings returns
        /// null for a missing key and Convert.ToInt32 turns null into 0, so an absent key yields id
        /// 0. A non-numeric value throws FormatException during type initialization, which surfaces
        /// as TypeInitializationException on every later access.
        /// </summary>
        public static class getnoneditabletemplateid
        {

            /// <summary>
            /// The fields are public, static and not readonly, so any code can reassign one, and
            /// every later reader sees the new value.
            /// </summary>
            public static int sendformsms = Convert.ToInt32(ConfigurationManager.AppSettings["sendformsms"]);
            public static int sendformemail = Convert.ToInt32(ConfigurationManager.AppSettings["sendformemail"]);
            public static int mobileverificationformember = Convert.ToInt32(ConfigurationManager.AppSettings["mobileverificationformember"]);
            public static int emailidverificationformember = Convert.ToInt32(ConfigurationManager.AppSettings["emailidverificationformember"]);
            public static int mobileverificationforenquiry = Convert.ToInt32(ConfigurationManager.AppSettings["mobileverificationforenquiry"]);
            public static int emailidverificationforenquiry = Convert.ToInt32(ConfigurationManager.AppSettings["emailidverificationforenquiry"]);
            public static int mobileverificationfortrial = Convert.ToInt32(ConfigurationManager.AppSettings["mobileverificationfortrial"]);
            public static int emailidverificationfortrial = Convert.ToInt32(ConfigurationManager.AppSettings["emailidverificationfortrial"]);
            public static int welcomeusermail = Convert.ToInt32(ConfigurationManager.AppSettings["welcomeusermail"]);
            public static int welcomeusersms = Convert.ToInt32(ConfigurationManager.AppSettings["welcomeusersms"]);
            public static int usermailupdate = Convert.ToInt32(ConfigurationManager.AppSettings["usermailupdate"]);
            public static int usermobileupdate = Convert.ToInt32(ConfigurationManager.AppSettings["usermobileupdate"]);

            /// <summary>
            /// The field name differs from its settings key, which is mobileapi_tempid.
            /// </summary>
            public static int mobileapi = Convert.ToInt32(ConfigurationManager.AppSettings["mobileapi_tempid"]);
        }
    }

    public class Parse_JSON
    {
        /// <summary>
        /// Json.NET maps kind, id and longUrl by property name, matching case-insensitively when no
        /// exact match exists. By default it skips JSON properties that have no counterpart.
        /// </summary>
        public static urlshortener ParseJSON(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<urlshortener>(json);
        }
    }

    public class urlshortener
    {
        public string kind { get; set; }
        public string id { get; set; }
        public string longUrl { get; set; }
    }

    /// <summary>
    /// This class is not marked DataContract, so Json.NET serializes every public property. The
    /// bare JsonProperty on uniqueArgs keeps the key as the property name.
    /// </summary>
    public class sendgridmessage
    {
        [Newtonsoft.Json.JsonProperty("to")]
        public string[] to { get; set; }

        /// <summary>
        /// Each key maps to an array of strings, so one key can hold several values.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("sub")]
        public Dictionary<string,string[]> sub { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public Dictionary<string, string> uniqueArgs { get; set; }


    }
}

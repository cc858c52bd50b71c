using System;

namespace AldeRix.CylaRio.Api
{
    /// <summary>
    /// error and data are dynamic, so their shape is not checked at compile time.
    /// </summary>
    public class Response
    {
        public bool success { get; set; }
        public string message { get; set; }
        public dynamic error { get; set; }
        public dynamic data { get; set; }
    }

    /// <summary>
    /// Shared request shape for the mobile check-in and appointment calls.
    /// </summary>
    public class Appointment
    {
        public int memberid { get; set; }
        /// <summary>
        /// Get/Set Total Records To Get
        /// </summary>
        public int noofrecords { get; set; }
        /// <summary>
        /// Get/Set Tenant Id [In Database Tenant is a Branch]
        /// </summary>
        public int tenantid { get; set; }

        /// <summary>
        /// Get/Set Start Time For Event
        /// </summary>
        public DateTime startdate { get; set; }

        /// <summary>
        /// Get/Set End Time For Event
        /// </summary>
        public DateTime enddate { get; set; }

        /// <summary>
        /// Passed with each call, separate from the user login fields.
        /// </summary>
        public string authenticationkey { get; set; }

        /// <summary>
        /// Mode Track For User
        /// 
        /// User Check In - U
        /// Host Check In - H
        /// Admin Check In - T
        /// </summary>
        public string trackmode { get; set; }

        /// <summary>
        /// Get/Set Admin Id For Mobile App
        /// </summary>
        public int hostuserid { get; set; }

        /// <summary>
        /// Get/Set Purpose Id [In Database MeetingType]
        /// </summary>
        public long purposeid { get; set; }

        /// <summary>
        /// Get/Set Purpose Name
        /// </summary>
        public string purposename { get; set; }

        /// <summary>
        /// Get/Set Time Zone Value = Indian Standard Time,  Pacific Standard Time .........
        /// </summary>
        public string timezone { get; set; }

        /// <summary>
        /// Get/Set Comments, This may contains Admin Name/MemberName/ Contact whoever is doing check in/check out
        /// </summary>
        public string comments { get; set; }

        /// <summary>
        /// Get/Set Company Id, Aql id For Client
        /// </summary>
        public int companyid { get; set; }

        /// <summary>
        /// Paired with companyid, as tenantname is with tenantid.
        /// </summary>
        public string companyname { get; set; }

        /// <summary>
        /// Is Client a Member Or Admin
        /// </summary>
        public bool ismember { get; set; }

        /// <summary>
        /// Get/Set Tenant/Branch Name
        /// </summary>
        public string tenantname { get; set; }

        /// <summary>
        /// Get Or Set User Id For Mobile App
        /// </summary>
        public int userid { get; set; }

        /// <summary>
        /// Get/Set User Login For Mobile
        /// </summary>
        public string userlogon { get; set; }

        /// <summary>
        /// A plain string here, unlike the Sessionowner object in the v2 models.
        /// </summary>
        public string sessionowner { get; set; }
    }
}

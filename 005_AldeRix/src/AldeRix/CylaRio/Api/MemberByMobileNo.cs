/*
 * Groups member records with the tenants and companies they relate to. Tenant holds a branch's
 * contact, location, regional and text settings; Company holds the company-level equivalents;
 * MemberByMobileNoModel puts a list of each, plus a list of MemberByIdModel, side by side. Entries
 * in the three lists are linked only through shared ids such as Tenant.companyid and
 * Company.companyid, not by object references. None of the lists is created here, so each stays
 * null until a caller or the deserializer sets it.
 */
using System.Collections.Generic;

namespace AldeRix.CylaRio.Api
{
    public class Tenant
    {
        public int id { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string disclaimer { get; set; }
        public string tirmsandconditions { get; set; }
        public string tenanttype { get; set; }
        public string status { get; set; }
        public int companyid { get; set; }
        public string phone1 { get; set; }
        public string phone2 { get; set; }
        public string fax { get; set; }
        public string emailid { get; set; }
        public string city { get; set; }
        public string code { get; set; }
        public string country { get; set; }
        public string state { get; set; }
        public string citycode { get; set; }
        /// <summary>
        /// mobiledigit and phonedigit each have a matching ...min property further down; all four
        /// are plain ints and read 0 when a source gives no value.
        /// </summary>
        public int mobiledigit { get; set; }
        public int phonedigit { get; set; }
        public string prefix { get; set; }
        public string image { get; set; }
        public string website { get; set; }
        public string billingname { get; set; }
        public string currency { get; set; }
        public string location { get; set; }
        public int centerid { get; set; }
        public string timezone { get; set; }
        public string timezonevalue { get; set; }
        public string emaildisclaimer { get; set; }
        public int mobiledigitmin { get; set; }
        public int phonedigitmin { get; set; }
        public string termsandconditionsweb { get; set; }
        public string clientid { get; set; }
        public string cinno { get; set; }
        public string defaultlanguage { get; set; }
        public string latlong { get; set; }
        public string branchpincode { get; set; }
        public string authenticationkey { get; set; }
    }

    public class Company
    {
        /// <summary>
        /// companyid is long here but int on Tenant, so matching a tenant to its company widens the
        /// tenant value, e.g. (long)tenant.companyid == company.companyid.
        /// </summary>
        public long companyid { get; set; }
        public string name { get; set; }
        public string shortname { get; set; }
        public string status { get; set; }
        public string emailid { get; set; }
        public string website { get; set; }
        public string phone1 { get; set; }
        public string phone2 { get; set; }
        public string fax { get; set; }
        public string address1 { get; set; }
        public string address2 { get; set; }
        public string imglogo { get; set; }
        public string subdomain { get; set; }
        public string timezone { get; set; }
        public string timezonevalue { get; set; }
        public string mobileapp_aboutus { get; set; }
    }

    public class MemberByMobileNoModel
    {
        public List<Tenant> tenant { get; set; }
        public List<MemberByIdModel> member { get; set; }
        public List<Company> companies { get; set; }
    }
}

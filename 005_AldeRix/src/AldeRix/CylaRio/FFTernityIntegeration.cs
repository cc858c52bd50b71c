/*
 * Two property-only records. Integeration describes an integration entry with a name, description,
 * image path and audit stamps. FitternityIntegeration holds per-tenant flags for creating
 * enquiries, bills and appointments, plus a purpose id and name. Neither type validates or links
 * its ids, so callers match them by value.
 */
using System;

namespace AldeRix.CylaRio
{
    public class Integeration
    {
        /// <summary>
        /// This is a string here but an int in FitternityIntegeration, so matching the two needs a
        /// parse or ToString.
        /// </summary>
        public string tenantid { get; set; }
        public int ID { get; set; }
        public string IntegerationName { get; set; }
        public string Description { get; set; }
        public bool status { get; set; }
        public string ImagePath { get; set; }
        public DateTime CreatedDate { get; set; }
        public int Createdby { get; set; }
        public int UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

    }
    public class FitternityIntegeration
    {
        public int ID { get; set; }
        public int Tenantid { get; set; }
        public int Companyid { get; set; }
        public int API_TenantConfigurationID { get; set; }
        public int API_IntegerationTypeID { get; set; }
        public bool Status { get; set; }
        public bool CreateEnquiry { get; set; }
        public bool CreateBill { get; set; }
        public int Purposeid { get; set; }
        public string PurposeName { get; set; }
        public bool CreateAppointment { get; set; }
        public int Createdby { get; set; }
        /// <summary>
        /// CreatedDate and UpdatedDate are non-nullable, so an unset value reads DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public int Updatedby { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}

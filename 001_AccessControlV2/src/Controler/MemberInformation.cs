using System.Collections;
using AccessControl_V2.Entity;
using AccessControl_V2_Controller;

namespace AccessControl_V2.Controler
{
    /// <summary>Member or staff details for the registration screens, read from the local database.</summary>
    public static class MemberInformation
    {
        /// <summary>
        /// Looks the registration id up among active members, then active staff (the back end's
        /// detail lookup). ClientID stays null when it is found in neither.
        /// </summary>
        public static CustomerInformation GetCustomerInformation(string registrationId)
        {
            CustomerInformation objCustomerInformation = new CustomerInformation();
            ArrayList oMember = new ArrayList();
            if (new AccessControl_V2_Wrapper().Verify_DataExist(registrationId, ref oMember, null) && oMember.Count > 0)
            {
                string[] row = (string[])oMember[0];
                objCustomerInformation.RecordType = row[0];
                objCustomerInformation.RegistrationId = row[1];
                objCustomerInformation.MemberName = row[3];
                objCustomerInformation.UserDepartment = row[6];
                objCustomerInformation.TenantId = row[8];
                objCustomerInformation.ClientRep = row[10];
                objCustomerInformation.ClientID = row[11];
                objCustomerInformation.MemberImagePath = row[12];
            }
            return objCustomerInformation;
        }
    }
}

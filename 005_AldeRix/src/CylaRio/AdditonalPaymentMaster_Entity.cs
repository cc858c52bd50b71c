/*
 * Holds per-tenant additional payment settings; the flag and both amounts are strings, while
 * tenant and multiplicity are ints.
 */
namespace CylaRio
{
   public class AdditonalPaymentMaster_Entity
    {
        public int Tenantid { get; set; }

        public string compulsory { get; set; }

        public int multiplicity { get; set; }

        public string compamt { get; set; }

        public string nonmembercompamt { get; set; }

        public string txttallymap_grey { get; set; }

    }
}

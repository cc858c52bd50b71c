/*
 * Holds one parameter row as public fields: two integer ids, then class, text, value, four ED
 * strings, a description and a status, all of them strings.
 */
namespace AldeRix.CylaRio
{
    public class Gym_Parameters
    {       
        public int Prm_Tenantid;
        public int Prm_Id;
        public string Prm_Class;
        public string Prm_Text;
        public string Prm_Value;
        public string Prm_ED1;
        public string Prm_ED2;
        public string Prm_ED3;
        public string Prm_ED4;
        public string Prm_Description;
        public string Prm_Status;      
    }
}

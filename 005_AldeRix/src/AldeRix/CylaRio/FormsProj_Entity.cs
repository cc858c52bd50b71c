/*
 * Carries form or survey data as public fields. The integer ids and flags are typed values, but
 * DATEFROM, DATETO and CURRENTDATE are plain strings, so nothing here checks or parses their
 * format.
 */
using System;

namespace AldeRix.CylaRio
{
    public class FormsProj_Entity
    {       
        /// <summary>
        /// Nullable, so null stands for "no id", unlike SURVEY_TENANTID, which starts at 0.
        /// </summary>
        public Nullable<int> SURVEY_ID;
        public int SURVEY_TENANTID;
        public string SURVEY_NM;
        public string SURVEY_DESC;
        public bool SURVEY_STATUS;
        /// <summary>
        /// A second nullable id next to SURVEY_ID; both start as null.
        /// </summary>
        public Nullable<int> Survery_id_new;
        public string PrintableContent;
        public string FormType;
        public string GroupGuid;
        public string MEMBER_ID;
        public string GUID;
        public bool Clone;
        public bool Preview;
        public string DATEFROM;
        public string DATETO;
        public string FORMNAME;
        public string FORMTYPE;
        public string TENANT_ID;
        public string CURRENTDATE;
       
    }
}

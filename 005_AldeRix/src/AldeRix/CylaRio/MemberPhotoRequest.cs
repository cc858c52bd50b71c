/*
 * Photo upload request as public fields, plus one method that turns the instance into a JSON
 * string.
 */
using System;
using System.Web.Script.Serialization;

namespace AldeRix.CylaRio
{
    public class MemberPhotoRequest
    {
        
        public string clubId;
        public string data;
        public string mimeType;
        public Nullable<bool> useClubIdAsKey;
        public string id;

        /// <summary>
        /// Serializes this instance, public fields included, with JavaScriptSerializer; any
        /// serializer exception reaches the caller.
        /// </summary>
        public string toJsonString()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                return serializer.Serialize(this);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                serializer = null;
            }
        }
            
         
    }
}

/*
 * Turns member rows from the data layer into a search index. The bulk path reads several members
 * by id and writes an action line and a document line for each one into a file. It then sends that
 * file as the body of one HTTP request and deletes the file. The single-member path reads one
 * member's details, copies them onto a MemberCommonBLL, and hands the object to PushDataONAWS with
 * PUT. It reports success by checking the reply with IsValidJson. The public static strings below
 * are shared by every caller in the process.
 */
using AldeRix.CylaRio;
using AldeRix.CylaRio.Api;
using AldeRix.VelneVik;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Web.Configuration;
using System.Web.Script.Serialization;

namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        public static string Birth_Date_Loc = "";
        public static string Registration_Id_Loc = "";
        public static string Name_Loc = "";
        public static string Center_Name_Loc = "";
        public static string R_Loc = "";
        public static string O_Loc = "";
        public static string M1_Loc = "";
        public static string M2_Loc = "";
        public static string E_Loc = "";

        /// <summary>
        /// Returns the server's reply text for the bulk push. It returns an empty string when the
        /// query yields no rows, and the exception message when any step throws.
        /// </summary>
        public string GetDataForBulKPushByClientIds(string url, string _index, string method, string clientIds, string fullfilePath)
        {
            // Stays empty if no rows come back; in that case no file is written and no request is
            // sent.
            string response = "";
            try
            {
                List<string> jsonArray = new List<string>();
                DataSet ds = MemberCommonDAL.GetMemberByIds(clientIds);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                    {
                        // Builds the action line that comes before each document. It carries the
                        // target index, the fixed type "customer" and the member's common id as
                        // the document id.
                        _Bulk _bulk = new _Bulk();
                        Index _index_tmp = new Index();
                        _index_tmp._index = _index;
                        _index_tmp._type = "customer";
                        _index_tmp._id = ds.Tables[0].Rows[j]["meco_Commonid"].ToString();

                        _bulk.index = _index_tmp;
                        // The action line must be added before its document line, because the pair
                        // is written out in list order.
                        jsonArray.Add(new JavaScriptSerializer().Serialize(_bulk));

                        Member_Search obj = new Member_Search();
                        obj.meco_commonid = Convert.ToInt64(ds.Tables[0].Rows[j]["meco_Commonid"]);
                        obj.meco_companyid = Convert.ToInt64(ds.Tables[0].Rows[j]["meco_companyid"]);
                        obj.meco_tenantid = Convert.ToInt64(ds.Tables[0].Rows[j]["meco_tenantid"]);

                        //text
                        obj.meco_nameoforg = Convert.ToString(ds.Tables[0].Rows[j]["meco_NameofOrg"]);
                        obj.meco_firstname = Convert.ToString(ds.Tables[0].Rows[j]["meco_Firstname"]);
                        obj.meco_lastname = Convert.ToString(ds.Tables[0].Rows[j]["meco_Lastname"]);
                        obj.meco_middlename = Convert.ToString(ds.Tables[0].Rows[j]["meco_MiddleName"]);
                        obj.meco_photo = Convert.ToString(ds.Tables[0].Rows[j]["meco_photo"]);
                        obj.meco_emailaddress = Convert.ToString(ds.Tables[0].Rows[j]["meco_Emailaddress"]);

                        // Used only as the out target for TryParse; the value itself comes from
                        // Convert.ToUInt64.
                        ulong tmpVal;
                        //numeric
                        obj.meco_mobileno = !string.IsNullOrEmpty(Convert.ToString(ds.Tables[0].Rows[j]["meco_MobileNo"])) && ulong.TryParse(Convert.ToString(ds.Tables[0].Rows[j]["meco_MobileNo"]), out tmpVal) ? Convert.ToUInt64(ds.Tables[0].Rows[j]["meco_MobileNo"]) : 0; ;
                        obj.meco_secondmobileno = !string.IsNullOrEmpty(Convert.ToString(ds.Tables[0].Rows[j]["meco_SecondMobileNo"])) && ulong.TryParse(Convert.ToString(ds.Tables[0].Rows[j]["meco_SecondMobileNo"]), out tmpVal) ? Convert.ToUInt64(ds.Tables[0].Rows[j]["meco_SecondMobileNo"]) : 0;
                        obj.meco_officetelno = !string.IsNullOrEmpty(Convert.ToString(ds.Tables[0].Rows[j]["meco_OfficeTelno"])) && ulong.TryParse(Convert.ToString(ds.Tables[0].Rows[j]["meco_OfficeTelno"]), out tmpVal) ? Convert.ToUInt64(ds.Tables[0].Rows[j]["meco_OfficeTelno"]) : 0;
                        obj.meco_fax = !string.IsNullOrEmpty(Convert.ToString(ds.Tables[0].Rows[j]["meco_Fax"])) && ulong.TryParse(Convert.ToString(ds.Tables[0].Rows[j]["meco_Fax"]), out tmpVal) ? Convert.ToUInt64(ds.Tables[0].Rows[j]["meco_Fax"]) : 0;
                        obj.meco_homeno = !string.IsNullOrEmpty(Convert.ToString(ds.Tables[0].Rows[j]["meco_HomeNo"])) && ulong.TryParse(Convert.ToString(ds.Tables[0].Rows[j]["meco_HomeNo"]), out tmpVal) ? Convert.ToUInt64(ds.Tables[0].Rows[j]["meco_HomeNo"]) : 0;
                        obj.meco_secondlandlineno = !string.IsNullOrEmpty(Convert.ToString(ds.Tables[0].Rows[j]["meco_SecondLandlineNo"])) && ulong.TryParse(Convert.ToString(ds.Tables[0].Rows[j]["meco_SecondLandlineNo"]), out tmpVal) ? Convert.ToUInt64(ds.Tables[0].Rows[j]["meco_SecondLandlineNo"]) : 0;

                        //filter
                        obj.meco_status = Convert.ToString(ds.Tables[0].Rows[j]["meco_Status"]);
                        obj.meco_nationality = Convert.ToString(ds.Tables[0].Rows[j]["meco_Nationality"]);
                        obj.meco_enrollmentkey = Convert.ToString(ds.Tables[0].Rows[j]["meco_enrollmentkey"]);
                        obj.meco_enrollmentkey_new = !string.IsNullOrEmpty(Convert.ToString(ds.Tables[0].Rows[j]["meco_enrollmentkey_New"])) && ulong.TryParse(Convert.ToString(ds.Tables[0].Rows[j]["meco_enrollmentkey_New"]), out tmpVal) ? Convert.ToUInt64(ds.Tables[0].Rows[j]["meco_enrollmentkey_New"]) : 0;
                        obj.meco_type = Convert.ToString(ds.Tables[0].Rows[j]["meco_type"]);
                        obj.meco_addrlocation = Convert.ToString(ds.Tables[0].Rows[j]["meco_addrlocation"]);
                        // The national id is read from the meco_nationalin column.
                        obj.meco_nationalid = Convert.ToString(ds.Tables[0].Rows[j]["meco_nationalin"]);
                        // With no home club name, the member's own tenant id and tenant name stand
                        // in for the home club.
                        if (string.IsNullOrEmpty(Convert.ToString(ds.Tables[0].Rows[j]["meco_homeclubtenantname"])))
                        {
                            obj.meco_homeclubtenantid = obj.meco_tenantid;
                            obj.meco_homeclubtenantname = Convert.ToString(ds.Tables[0].Rows[j]["meco_tenantname"]);
                        }
                        else
                        {
                            // A null or non-numeric home club id throws here, and the outer catch
                            // turns that into the returned message.
                            obj.meco_homeclubtenantid = Convert.ToInt32(ds.Tables[0].Rows[j]["meco_homeclubtenantid"]);
                            obj.meco_homeclubtenantname = Convert.ToString(ds.Tables[0].Rows[j]["meco_homeclubtenantname"]);
                        }
                        jsonArray.Add(new JavaScriptSerializer().Serialize(obj));
                    }
                    // Writes one JSON object per line, each followed by a newline, and replaces
                    // any existing file at that path.
                    File.WriteAllLines(fullfilePath, jsonArray.ToArray());
                    // The push deletes the file afterwards, so nothing from this call is left on
                    // disk.
                    response = PushDataOnAWS_Bulk(url, method, fullfilePath);
                }
                return response;
            }
            catch (Exception ex)
            {
                // Callers receive the exception text in the same string that otherwise holds the
                // server reply.
                response = ex.Message;
                return response;
            }
        }

        /// <summary>
        /// Sends the whole file as the request body with the given verb and returns the reply body,
        /// or the exception message on failure. The file is deleted in every case.
        /// </summary>
        public string PushDataOnAWS_Bulk(string url, string method, string filePath)
        {
            string response = "";
            try
            {
                // WebRequest.Create chooses the request type from the URL scheme.
                var httpWebRequest = WebRequest.Create(url);
                httpWebRequest.Method = method;

                #region
                // The whole file is loaded into memory so its length can be set before the body is
                // written.
                byte[] byte_Array;
                using (FileStream f1 = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    byte_Array = new byte[f1.Length];
                    f1.Read(byte_Array, 0, (int)f1.Length);
                }
                httpWebRequest.ContentType = "application/json";
                // The content length must be set before GetRequestStream is called.
                httpWebRequest.ContentLength = byte_Array.Length;

                Stream dataStream = httpWebRequest.GetRequestStream();
                dataStream.Write(byte_Array, 0, byte_Array.Length);
                dataStream.Close();

                // For HTTP, an error status makes GetResponse throw a WebException. In that case
                // the catch below returns the exception message, not the server's body.
                WebResponse webResponse = httpWebRequest.GetResponse();
                // The cast assumes the URL is HTTP or HTTPS.
                Console.WriteLine(((HttpWebResponse)webResponse).StatusDescription);

                dataStream = webResponse.GetResponseStream();

                StreamReader reader = new StreamReader(dataStream);
                string responseFromServer = reader.ReadToEnd();

                Console.WriteLine(responseFromServer);

                response = responseFromServer;
                reader.Close();
                dataStream.Close();
                webResponse.Close();
                #endregion
            }
            catch (Exception ex)
            {
                response = ex.Message;
            }
            finally
            {
                // This runs after success and after failure, so a file passed in by any caller is
                // consumed by this call.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            return response;
        }

        /// <summary>
        /// Passes null as the second argument to the data-layer query and returns its table
        /// unchanged.
        /// </summary>
        public static DataTable ElasticSearch_GetMemberDetails(int MemberId)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MemberCommonDAL.ElasticSearch_GetMemberDetails(MemberId, null);
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;

            }
        }

        /// <summary>
        /// Re-indexes one member. The raw reply is handed back through response, and the method
        /// returns true only when IsValidJson accepts that reply.
        /// </summary>
        public static bool Elastic_MemberDataUpdate(string index, int MemberId, ref string response)
        {
            MemberCommonBLL member = new MemberCommonBLL();
            DataTable dt = new DataTable();
            bool blnflag = false;
            dt = ElasticSearch_GetMemberDetails(MemberId);
            // With no rows, the member keeps its default values and is still pushed below.
            if (dt.Rows.Count > 0)
            {
                member.meco_Commonid = Convert.ToInt32(dt.Rows[0]["meco_Commonid"]);
                // The company id comes from the companyid column here, whereas the bulk path reads
                // meco_companyid.
                member.meco_companyid = Convert.ToInt32(dt.Rows[0]["companyid"]);
                member.meco_tenantid = Convert.ToInt32(dt.Rows[0]["meco_tenantid"]);

                //text
                member.meco_NameofOrg = Convert.ToString(dt.Rows[0]["meco_NameofOrg"]);
                member.meco_Firstname = Convert.ToString(dt.Rows[0]["meco_Firstname"]);
                member.meco_Lastname = Convert.ToString(dt.Rows[0]["meco_Lastname"]);
                member.meco_MiddleName = Convert.ToString(dt.Rows[0]["meco_MiddleName"]);
                member.meco_photo = Convert.ToString(dt.Rows[0]["meco_photo"]);
                member.meco_Emailaddress = Convert.ToString(dt.Rows[0]["meco_Emailaddress"]);

                //numeric
                member.meco_MobileNo = Convert.ToString(dt.Rows[0]["meco_MobileNo"]);
                member.meco_SecondMobileNo = Convert.ToString(dt.Rows[0]["meco_SecondMobileNo"]);
                member.meco_OfficeTelno = Convert.ToString(dt.Rows[0]["meco_OfficeTelno"]);
                member.meco_Fax = Convert.ToString(dt.Rows[0]["meco_Fax"]);
                member.meco_HomeNo = Convert.ToString(dt.Rows[0]["meco_HomeNo"]);
                member.meco_SecondLandlineNo = Convert.ToString(dt.Rows[0]["meco_SecondLandlineNo"]);

                //filter
                member.meco_Status = Convert.ToString(dt.Rows[0]["meco_Status"]);
                member.meco_Nationality = Convert.ToString(dt.Rows[0]["meco_Nationality"]);
                member.meco_enrollmentkey = Convert.ToString(dt.Rows[0]["meco_enrollmentkey"]);
                // Convert.ToInt32 throws on a null or non-numeric value, and nothing in this
                // method catches it.
                member.meco_enrollmentkey_New = Convert.ToInt32(dt.Rows[0]["meco_enrollmentkey_New"]);
                member.meco_Type = Convert.ToString(dt.Rows[0]["meco_Type"]);
                member.meco_addrLocatoin = Convert.ToString(dt.Rows[0]["meco_addrLocatoin"]);
                member.meco_NationalIn = Convert.ToString(dt.Rows[0]["meco_NationalIn"]);
                // The home club name is set only when it is present; otherwise the object's
                // default is kept.
                if (!string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["meco_homeclubtenantname"])))
                {
                    member.meco_homeclubtenantname = Convert.ToString(dt.Rows[0]["meco_homeclubtenantname"]);
                    
                }
                int tmpval;
                // The home club id becomes 0 when it is blank or not an int. For example, "34"
                // gives 34, and "34a" gives 0.
                member.meco_homeclubtenantid = !string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["meco_homeclubtenantid"])) && int.TryParse(Convert.ToString(dt.Rows[0]["meco_homeclubtenantid"]), out tmpval) ? Convert.ToInt32(dt.Rows[0]["meco_homeclubtenantid"]) : 0;
            }
            // The reply is stored in the ref parameter before validation, so the caller sees it
            // even when the method returns false.
            response = PushDataONAWS(index, member, "PUT");
            blnflag = IsValidJson(response);
            return blnflag;
        }

        /// <summary>
        /// Passes the member id, reply text and operation type straight to the data layer and
        /// returns its integer result.
        /// </summary>
        public static int BLL_ElasticSearch_ErrorLog(int memberCommonId, string response, string optType)
        {
            return MemberCommonDAL.DAL_ElasticSearch_ErrorLog(memberCommonId, response, optType);
        }
    }
}

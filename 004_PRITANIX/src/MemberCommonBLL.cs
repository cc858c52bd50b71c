/*
 * Gives the program static entry points to member data. Most methods build MySqlParameter arrays
 * from their arguments, or pass them straight through, and return what the matching
 * MemberCommonDAL call returns. A few add logic of their own: email comparison, balance reading, a
 * currency lookup for two centers, a DataTable-to-parameters converter, and mapping a member row
 * into a Member object with address, client rep and wallet credit. Writing methods take the
 * caller's MySqlTransaction, so several calls can share one transaction, and two of them dispose
 * it when they fail. Failures are mostly rethrown to the caller; checkAppointment_withStatusOnly
 * turns them into false.
 */
using AldeRix.CylaRio;
using NORROFEN;
using AldeRix.CylaRio.v2;
using System;
using System.Data;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using System.Security.Cryptography;

namespace PRITANIX
{
    /// <summary>
    /// Inherits MemberCommon_Entity. Every member is static except Get_MemberById and
    /// Get_MemberByIdParam, which need an instance.
    /// </summary>
    public class MemberCommonBLL : MemberCommon_Entity
    {
        /// <summary>
        /// CurrentDate reaches the DAL as a DateTime here, while Get_BasicInfoBlock below passes
        /// its date as a string.
        /// </summary>
        public static DataTable Get_MemberCommonDetails(int memberCommonId, string tenantid, DateTime CurrentDate)
        {
           return MemberCommonDAL.GetMemberCommonDetails(memberCommonId, tenantid, CurrentDate);
        }
        public static DataTable MemberCommon_All(int CommonId, int tenantid, string userid)
        {
            return MemberCommonDAL.MemberCommon_GetAll(CommonId, tenantid, userid);
        }
        public static DataTable GlobalParametersGetAll(int tenantid, string page_name)
        {
            // These parameter names carry no @ prefix, unlike most lookups in this class. Each
            // name goes to the DAL exactly as written.
            MySqlParameter[] param = {
                                      new MySqlParameter("p_tenantid", tenantid),
                                      new MySqlParameter("p_Page_Name", page_name)
                                      };
           return MemberCommonDAL.GlobalParameters_GetAll(param);
        }
        public static DataTable MEMBERCOMMON_FIELDS(MySqlParameter[] param)
        {
            return MemberCommonDAL.MEMBERCOMMON_FIELDS(param);
        }
        public static DataSet CountryStateAndCityData(int countryCode, int stateCode)
        {
            MySqlParameter[] param = 
                                        {
                                        new MySqlParameter("p_stma_countryCode", countryCode),
                                        new MySqlParameter("p_cima_stateCode", stateCode)
                                        };
            return MemberCommonDAL.getCountryStateAndCityData(param);
        }
        /// <summary>
        /// DebitPrepaid reads its Balance column from this result. memberid is nullable and goes
        /// into the parameter as given.
        /// </summary>
        public static DataTable MemberCommon_GetData(int? memberid, int tenantid)
        {
            MySqlParameter[] param = 
                                        {
                                        new MySqlParameter("@meco_commonid", memberid),
                                        new MySqlParameter("@meco_tenantid", tenantid)
                                        };
            return MemberCommonDAL.MemberCommon_Getdata(param);
        }

        public static bool isemailidsame(string EmailID, DataTable dtmemberdetails)
        {
            bool res = false;
            if (dtmemberdetails != null && dtmemberdetails.Rows.Count > 0)
            {
                if (Convert.ToString(dtmemberdetails.Rows[0]["meco_Emailaddress"]).ToLower().Trim() == EmailID.ToLower().Trim())
                {
                    res = true;
                }
            }
            return res;
        }
        
        public static DataSet GetReceiptDetailsForOriginal(string _receiptID)
        {
            MySqlParameter[] param = 
                                        {
                                        new MySqlParameter("@meco_commonid", _receiptID)
                                        };

            return MemberCommonDAL.GetReceiptDetailsForOriginal(param);
        }
        public static DataTable Getmemberlanguage(string billId)
        {
            MySqlParameter[] param = 
                                        {
                                        new MySqlParameter("@BillID", billId)
                                        };
           return MemberCommonDAL.Getmemberlanguage(param);
        }

        public static int Updateemailid(int memberid, string emailid)
        {
            MySqlParameter[] param = 
                                        {
                                        new MySqlParameter("@meco_commonid", memberid),
                                        new MySqlParameter("@meco_emailid", emailid)
                                        };
            return MemberCommonDAL.Updateemailid(param);
        }
        public static DataTable ClientRepNewGetAll(string tenantid, string club)
        {
           return MemberCommonDAL.ClientRepNew_GetAll(tenantid, club);
        }
        public static DataTable ServicesInterestedIn_GetAll(string tenantid)
        {
            return MemberCommonDAL.ServicesInterestedIn_GetAll(tenantid);
        }
        public static DataTable EnquiryVisited_get(string tenantid, string enquiryid)
        {
            return MemberCommonDAL.EnquiryVisited_GetAll(tenantid, enquiryid);
        }
        public static DataTable get_currentactiveStatus(int memberid, int tenantid)
        {
            return MemberCommonDAL.get_Membercommon_Data(memberid, tenantid);
        }
        public static DataTable GetMemberlanguage_get(MySqlParameter[] param) 
        {
            return MemberCommonDAL.GetMemberlanguage_DAL(param);
        }

        public static DataTable GetReqField(int Tenantid)
        {
           return MemberCommonDAL.GetReqField_DAL(Tenantid);
        }
        /// <summary>
        /// On failure it disposes the caller's transaction before rethrowing, so the caller cannot
        /// commit or reuse that transaction afterwards. On success it returns the DAL result. The
        /// parameters come from NORROFEN.Helper.GetParameter, not from this class's GetParameter.
        /// </summary>
        public static int Insert_EnquiryHistory(DataTable dt, string sUser, string pstr_errorMessgae, MySqlTransaction tran)
        {
            pstr_errorMessgae = "";
            int _result = 0;
            try
            {
                MySqlParameter[] param = NORROFEN.Helper.GetParameter(dt);

                _result = MemberCommonDAL.InsertEnquiryHistory(tran, param);
            }
            catch (Exception _exception)
            {
                if (tran != null)
                {
                    if (tran != null)
                    {
                        tran.Dispose();
                    }
                }

                throw _exception;

            }
            return _result;
        
        }

        /// <summary>
        /// Returns 1 whenever the save does not throw, whatever SavePromised reports. On failure it
        /// disposes the caller's transaction and rethrows, like Insert_EnquiryHistory.
        /// </summary>
        public static int PromisedSave(DataTable dt, string userName, MySqlTransaction tran,string crdate)
        {
            try
            {
                MySqlParameter[] param = NORROFEN.Helper.GetParameter(dt);
                MemberCommonDAL.SavePromised(tran, param);
            }
            catch (Exception _exception)
            {
                if (tran != null)
                {
                    if (tran != null)
                    {
                        tran.Dispose();
                    }
                }

                throw _exception;

            }
            return 1;
        }

        /// <summary>
        /// Returns the DAL's result for the parameters built from the table. Failures are rethrown,
        /// and unlike the two methods above, the transaction is left to the caller.
        /// </summary>
        public static int Gym_MemberCommon_UpdateRepeatEnquiry_Insert(DataTable dt, MySqlTransaction tran)
        {
            try
            {
                MySqlParameter[] param = NORROFEN.Helper.GetParameter(dt);
                return MemberCommonDAL.Gym_MemberCommon_UpdateRepeatEnquiry(tran, NORROFEN.Helper.GetParameter(dt));

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public static DataTable GetMemberSurvey(int memberCommonId, string guid)
        {
            return MemberCommonDAL.GetMemberSurvey(memberCommonId, guid);
        }
        public static DataSet Get_MemberPackages_All(int memberCommonId, int tenantid)
        {
           return MemberCommonDAL.Get_MemberPackages_All(memberCommonId, tenantid);
        }
        public static DataSet Get_BasicInfoBlock(string memberCommonId, string tenantid, string CurrentDate)
        {
            return MemberCommonDAL.Get_BasicInfoBlock_Getall(memberCommonId, tenantid, CurrentDate);
        }
        
        public static DataTable Get_MobileInstalldetails(string tenantid, string memberCommonId)
        {
           return MemberCommonDAL.Get_MobileInstalldetails_DAL(tenantid, memberCommonId);
        }
        public static DataTable GetTotalpaymentforOneMember(string tenantid, string memberCommonId)
        {
          return MemberCommonDAL.GetTotalpaymentforOneMemberFor_dal(tenantid, memberCommonId);
        }
        public static DataTable Get_MemberParqData(int Memberid, int Tenantid)
        {
           return  MemberCommonDAL.Get_MemberParqData_DAL(Memberid, Tenantid);
        }
        public static DataTable Get_ParqQuestions(int Tenantid, int status) 
        {
           return MemberCommonDAL.Get_ParqQuestions_DAL(Tenantid, status);
        }
        
        public static DataTable Get_MemberParqAttachment(int Memberid, int Tenantid)
        {
            return MemberCommonDAL.Get_MemberParqAttachment_DAL(Memberid, Tenantid);
        }
        public static DataTable getBasicInfo_appointment_Data_byMemberId_TenantId(string memberID, string tenantId, string CurrentDate)
        {
            DataTable dt = new DataTable();
            dt = MemberCommonDAL.getBasicInfo_appointment_Data_byMemberId_TenantId_DAL(memberID, tenantId, CurrentDate);
            return dt;
        }
        public static DataTable Producttype_getall_active_nonactive(int memberCommonId, int tenantid)
        {
          return MemberCommonDAL.Producttype_getall_active_nonactive_GETALL(memberCommonId, tenantid);
        }
        public static DataTable GetMemberRelation(int memberCommonId, string tenantid, string relatedmemberid) 
        {
           return MemberCommonDAL.GetMemberRelation_getall(memberCommonId, tenantid, relatedmemberid);
        }
        public static int AddMemberRelation(string tenantId, string memberID, string relatedmemberid, string relationname, string userId)
        {
          return MemberCommonDAL.AddMemberRelation_DAL(tenantId, memberID, relatedmemberid, relationname, userId);
        }
        public static int RemoveMemberRelation(string tenantId, string memberID, string relatedmemberid, string userId) 
        {
          return MemberCommonDAL.RemoveMemberRelation_DAL(tenantId, memberID, relatedmemberid, userId);
        }
        public static DataSet get_gymParameter(string parametre, string TENANTID)
        {
           return MemberCommonDAL.gymparam_getall(parametre, TENANTID);
        }
        public static DataTable GetDigitalWalletBalance(int memberid)
        {
          return MemberCommonDAL.GetDigitalWalletBalance( memberid);
        }
        /// <summary>
        /// Runs the same query as MemberCommon_GetData but reads meco_balance, where DebitPrepaid
        /// reads Balance. A DBNull balance gives 0, while no row at all throws "No such member
        /// found!". That lets callers tell an unknown member from a zero balance.
        /// </summary>
        public static decimal Get_MemberBalance(int MemberID, int TenantID)
        {
            decimal Balance = 0;
            try
            {
                MySqlParameter[] param = 
                                        {
                                        new MySqlParameter("@meco_commonid", MemberID),
                                        new MySqlParameter("@meco_tenantid", TenantID)
                                        };
                DataTable dtmem = MemberCommonDAL.MemberCommon_Getdata(param);

                if (dtmem != null && dtmem.Rows.Count > 0)
                {
                    // The raw value is compared with DBNull.Value. Any other value goes through
                    // Convert.ToDecimal, which throws on text it cannot read as a number.
                    if (!(dtmem.Rows[0]["meco_balance"] == DBNull.Value)) Balance = Convert.ToDecimal(dtmem.Rows[0]["meco_balance"]);
                }
                else
                {
                    throw new Exception("No such member found!");
                }


            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            return Balance;
        }
        public static DataSet GetMember_Regularity_BLL( int Tenantid, int Memberid)
        {
            return MemberCommonDAL.GetMember_Regularity_DAL(Tenantid, Memberid);
        }
        /// <summary>
        /// True when the query returns at least one row; a null table or an empty one gives false.
        /// Any exception also yields false, so callers cannot tell a failed query from no matching
        /// appointment.
        /// </summary>
        public static bool checkAppointment_withStatusOnly(string memberproductinfoid, int status)
        {
            bool bl = false;
            DataTable dtble = new DataTable();
            try
            {
                dtble = MemberCommonDAL.checkAppointment_withStatusOnly(memberproductinfoid, status);
                if (dtble != null && dtble.Rows.Count > 0)
                {
                    bl = true;
                }
            }
            catch (Exception ex)
            {
                bl = false;
            }
            return bl;
        }

        /// <summary>
        /// Works inside the caller's transaction and has no catch, so a failure leaves the
        /// transaction open for the caller to handle. UpdateparqAttachment below behaves the same
        /// way for the attachment table.
        /// </summary>
        public static int Updateparq(MySqlTransaction tran,DataTable parqdata,int memberid,int tenantid)
        {
            return MemberCommonDAL.Updateparq(tran, parqdata, memberid,tenantid);
        }
        public static int UpdateparqAttachment(MySqlTransaction tran, DataTable attachmentparqdata, int memberid, int tenantid)
        {
            return MemberCommonDAL.UpdateparqAttachment(tran, attachmentparqdata, memberid, tenantid);
        }
        /// <summary>
        /// Returns two currency codes: index 0 for the billing center billatId and index 1 for the
        /// home club homeclubid. A lookup that finds no row gives an empty string. For example,
        /// billing at center 5 with home club 7, where only 5 has a row, gives center 5's currency
        /// and "".
        /// </summary>
        public static string[] GetCurrencyCode(int billatId,int homeclubid)
        {
            string[] currency = new string[2];
            DataTable dtble = Common.getTenantCurrency(billatId);
            if (dtble != null && dtble.Rows.Count > 0)
            {
                currency[0] = Convert.ToString(dtble.Rows[0]["tent_Currency"]);
            }
            else
            {
                currency[0] = string.Empty;
            }

            DataTable dtble1 = Common.getTenantCurrency(homeclubid);
            if (dtble1 != null && dtble1.Rows.Count > 0)
            {
                currency[1] = Convert.ToString(dtble1.Rows[0]["tent_Currency"]);
            }
            else
            {
                currency[1] = string.Empty;
            }
            return currency;
        }
        /// <summary>
        /// Returns MemberCommonDAL.UpdateCardNo's integer result, and any failure is rethrown.
        /// GetCardNumber below reads the stored value back the same way.
        /// </summary>
        public static int UpdateCardNo(string cardval, string memberid, string tenantid, string updatedby, string currentdate)
        {
            int val = 0;
            try
            {
                val = MemberCommonDAL.UpdateCardNo(cardval, memberid, tenantid, updatedby, currentdate);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return val;
        }
        public static string GetCardNumber(string memberid, string tenantid)
        {
            string cardvalue;
            try
            {
                cardvalue = MemberCommonDAL.GetCardNumber(memberid, tenantid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return cardvalue;
        }

        /// <summary>
        /// A null or empty tenantId is sent as DBNull. Any other text must parse as an integer, or
        /// Convert.ToInt32 throws a FormatException, which is rethrown.
        /// </summary>
        public static DataTable getMobileCountry_Code_ByTenantId(string tenantId)
        {
            DataTable dt = new DataTable();
            try
            {
                MySqlParameter[] param = 
                                        {
                                        new MySqlParameter("@p_tenantid", string.IsNullOrEmpty(tenantId)? DBNull.Value:(object) Convert.ToInt32(tenantId))
                                        };
                dt = MemberCommonDAL.getMobileCountry_Code_ByTenantId(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns null when no row matches. Otherwise it maps the first row; the procedure gives 0
        /// for the numeric columns a member has none of (city, state, country, pincode, clientrep_id).
        /// </summary>
        public Member Get_MemberById(int memberid, Nullable<int> tenantid)
        {
            Member Member = new Member();
            try
            {

                // Parameters come from Get_MemberByIdParam, which wraps both ids without checking
                // them.
                DataTable dtMemberlist = MemberCommonDAL.Get_MemberById(Get_MemberByIdParam(memberid, tenantid));
                if (dtMemberlist != null && dtMemberlist.Rows.Count > 0)
                {
                    // Every numeric conversion in this block throws InvalidCastException on a
                    // DBNull column, including the ids, Balance and walletcredit_amount. The
                    // procedure's zero defaults are what let members without such data load.
                    Member.id = Convert.ToInt64(dtMemberlist.Rows[0]["meco_Commonid"]);
                    Member.centerid = Convert.ToInt32(dtMemberlist.Rows[0]["meco_tenantid"]);
                    Member.homeclubid = Convert.ToInt32(dtMemberlist.Rows[0]["meco_homeclubtenantid"]);
                    Member.homeclub = Convert.ToString(dtMemberlist.Rows[0]["meco_homeclub"]);
                    Member.firstname = Convert.ToString(dtMemberlist.Rows[0]["meco_Firstname"]);
                    Member.middlename = Convert.ToString(dtMemberlist.Rows[0]["meco_MiddleName"]);
                    Member.lastname = Convert.ToString(dtMemberlist.Rows[0]["meco_Lastname"]);
                    Member.dateofbirth = Convert.ToString(dtMemberlist.Rows[0]["meco_DateOfBirth"]);
                    Member.gender = Convert.ToString(dtMemberlist.Rows[0]["meco_Gender"]);
                    // Index 0 holds the main mobile number and index 1 the second; a DBNull
                    // becomes an empty string.
                    Member.contactno = new string[2] { Convert.ToString(dtMemberlist.Rows[0]["meco_MobileNo"]), Convert.ToString(dtMemberlist.Rows[0]["meco_SecondMobileNo"])};
                    Member.email = Convert.ToString(dtMemberlist.Rows[0]["meco_Emailaddress"]);
                    Member.status = Convert.ToString(dtMemberlist.Rows[0]["meco_Status"]);
                    // The enrollment date is converted to UTC using the center's tent_timezone
                    // from the same row.
                    Member.membersince = TimeZoneConverter.ConvertToUtcDateTime(Convert.ToString(dtMemberlist.Rows[0]["meco_EnrollmentDate"]), Convert.ToString(dtMemberlist.Rows[0]["tent_timezone"]));
                    Member.balancedue = Convert.ToDouble(dtMemberlist.Rows[0]["Balance"]);
                    Member.photo = Convert.ToString(dtMemberlist.Rows[0]["meco_photo"]);
                    Address address= new Address(); 
                    // Joins all seven address parts with alternating ", " and ",  " separators,
                    // and keeps the separators when parts are empty. A member with only flat
                    // number 12 gets "12, ,  , ,  , ,  ".
                    address.address1 = Convert.ToString(dtMemberlist.Rows[0]["meco_addrFlatno"]) + ", " +
                                       Convert.ToString(dtMemberlist.Rows[0]["meco_addrResi_building"]) + ",  " +
                                       Convert.ToString(dtMemberlist.Rows[0]["meco_addrlandMark"]) + ", " +
                                       Convert.ToString(dtMemberlist.Rows[0]["meco_addrRoad"]) + ",  " +
                                       Convert.ToString(dtMemberlist.Rows[0]["meco_addressline1"]) + ", " +
                                       Convert.ToString(dtMemberlist.Rows[0]["meco_addressline2"]) + ",  " +
                                       Convert.ToString(dtMemberlist.Rows[0]["meco_addressline3"]);
                    address.location= Convert.ToString(dtMemberlist.Rows[0]["meco_addrlocatoin"]);
                    address.city_code=Convert.ToInt32(dtMemberlist.Rows[0]["meco_addrcity"]);
                    address.city = Convert.ToString(dtMemberlist.Rows[0]["meco_city"]);
                    address.state_code=Convert.ToInt32(dtMemberlist.Rows[0]["meco_addrstate"]);
                    address.state = Convert.ToString(dtMemberlist.Rows[0]["meco_state"]);
                    address.country_code = Convert.ToInt32(dtMemberlist.Rows[0]["meco_addrcountry"]);
                    address.country = Convert.ToString(dtMemberlist.Rows[0]["meco_country"]);
                    // The pincode is unsigned, so a negative stored value throws
                    // OverflowException.
                    address.pincode = Convert.ToUInt64(dtMemberlist.Rows[0]["meco_addrpincode"]);
                    Member.address = address;
                    Sessionowner sessionowner = new Sessionowner();
                    sessionowner.id = Convert.ToInt64(dtMemberlist.Rows[0]["clientrep_id"]);
                    sessionowner.firstname = Convert.ToString(dtMemberlist.Rows[0]["clientrep_firstname"]);
                    sessionowner.lastname = Convert.ToString(dtMemberlist.Rows[0]["clientrep_lastname"]);
                    Member.clientrep = sessionowner;
                    Member.nationalid = Convert.ToString(dtMemberlist.Rows[0]["meco_NationalIn"]);
                    WalletCredit walletCredit = new WalletCredit();
                    walletCredit.currency = Convert.ToString(dtMemberlist.Rows[0]["walletcredit_currency"]);
                    walletCredit.amount = Convert.ToDecimal(dtMemberlist.Rows[0]["walletcredit_amount"]);
                    Member.walletcredit = walletCredit;

                    Member.lastattendedat = Convert.ToString(dtMemberlist.Rows[0]["lastattendedat"]);
                    Member.lastattendedon = Convert.ToString(dtMemberlist.Rows[0]["lastattendedon"]);
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                // Query and conversion failures are rethrown; null is returned only when no row
                // matches.
                throw ex;
            }


            return Member;
        }

        public MySqlParameter[] Get_MemberByIdParam(Nullable<int> memberid, Nullable<int> tenantid)
        {
            MySqlParameter[] param =
                                       {
                                           new MySqlParameter("@meco_commonid", memberid),
                                           new MySqlParameter("@meco_tenantid", tenantid)
                                        };
            return param;
        }

        public static MySqlParameter[] GetParameter(DataTable dt)
        {
            MySqlParameter[] param = new MySqlParameter[dt.Columns.Count];

            for (int i = 0; i <= dt.Columns.Count - 1; i++)
            {
                param[i] = new MySqlParameter("@" + dt.Columns[i].ColumnName, dt.Rows[0][i]);
            }
            return param;
        }
        public static DataTable CheckDuplicate_ForProduct(MySqlParameter[] param)
        {
            return AldeRix.VelneVik.MemberCommonDAL.CheckDuplicate_ForProduct(param);
        }
        /// <summary>
        /// Uses this class's GetParameter, so only the table's first row is sent. The DAL's result
        /// goes through Convert.ToInt64, and failures are rethrown.
        /// </summary>
        public static long Insert_MemberProductInfo(MySqlTransaction tran, DataTable dt)
        {
            long result = 0;
            try
            {
                MySqlParameter[] param = MemberCommonBLL.GetParameter(dt);
                result = Convert.ToInt64(AldeRix.VelneVik.MemberCommonDAL.Insert_MemberProductinfo(tran, param));
            }

            catch (Exception ecx)
            {
                throw ecx;
            }
            return result;
        }

        /// <summary>
        /// Either id may be null; both go into the parameters as given and any failure is rethrown.
        /// </summary>
        public static DataTable getDiscountCouponDetails(Nullable<int> memberid, Nullable<int> invoiceid)
        {
            DataTable dt = new DataTable();
            try
            {
                MySqlParameter[] param = 
                                        {
                                        new MySqlParameter("@p_MemberId", memberid),
                                        new MySqlParameter("@p_InvoiceId", invoiceid)
                                        };
                dt = MemberCommonDAL.getDiscountCouponDetails(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// The whole update description travels as one string parameter, p_param, without parsing.
        /// The DAL's result is converted to long.
        /// </summary>
        public static long Overlappingproduct_update(MySqlTransaction tran, string strparam)
        {
            long result = 0;
            try
            {
                MySqlParameter[] param = 
                                       {
                                           new MySqlParameter("p_param", strparam)
                                        };
                result = Convert.ToInt64(AldeRix.VelneVik.MemberCommonDAL.Overlappingproduct_update(tran, param));
            }

            catch (Exception ecx)
            {
                throw ecx;
            }
            return result;
        }
    }
}

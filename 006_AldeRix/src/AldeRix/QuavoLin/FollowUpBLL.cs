/*
 * Builds MySQL parameter arrays from a follow-up's filter properties and passes them to
 * FollowUpDAL, Users and ReportsDAL to get follow-up lists, exports, statistics, lookup data and
 * client-rep readers. Most instance methods first call one of the *Param builders, which read
 * properties set on this object or inherited from Followup, so callers must set those properties
 * before calling. Export queueing follows its own path: it sets reportQueue.ScheduleSpName, builds
 * the follow-up parameters with relative dates, turns them into XML and then into a second
 * parameter set, and saves that as an email-queue request. Most methods log exceptions and return
 * an empty DataSet or DataTable, or a null reader.
 */
using System;
using System.Data;
using System.Collections.Generic;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using AldeRix.QuavoLin.Helper;
using MySql.Data.MySqlClient;
using System.Collections;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;

namespace AldeRix.QuavoLin
{
    /// <summary>
    /// Extends Followup, so the filter values the builders read (membertype, followupdate,
    /// reportQueue and so on) come from the base class. The four properties declared here add
    /// member and tenant context.
    /// </summary>
    public class FollowUpBLL : Followup
    {
        /// <summary>
        /// Followup also has a memberid, so this property hides the inherited one.
        /// MemberFollowupParam reads this one, while WebTransaction_Followup_Create reads memberid
        /// from the Followup it is given.
        /// </summary>
        public int memberid { get; set; }
        public int noofrecords { get; set; }
        /// <summary>
        /// Lower-case tenantid is a separate property from the tenantId read from the Followup
        /// argument in WebTransaction_Followup_Create. Every builder in this class reads this one.
        /// </summary>
        public string tenantid { get; set; }
        public string status { get; set; }

        public MySqlParameter[] MemberFollowupParam()
        {
            MySqlParameter[] param = new MySqlParameter[2];
            int intIndex = 0;
            param[intIndex++] = new MySqlParameter("@memberid", this.memberid);
            param[intIndex++] = new MySqlParameter("@noofrecords", this.noofrecords);
            return param;
        }

        public MySqlParameter[] FollowupFilterDataParam()
        {
            MySqlParameter[] param = new MySqlParameter[1];
            int intIndex = 0;
            param[intIndex++] = new MySqlParameter("@p_tenantId", this.tenantid);
            return param;
        }

        public MySqlParameter[] FollowupFilterData_NewParam()
        {
            MySqlParameter[] param = new MySqlParameter[2];
            int intIndex = 0;
            param[intIndex++] = new MySqlParameter("@tenantid", this.tenantid);
            param[intIndex++] = new MySqlParameter("@Status", this.status);
            return param;
        }

        public MySqlParameter[] CallResponse_NewParam()
        {
            MySqlParameter[] param = new MySqlParameter[2];
            int intIndex = 0;
            param[intIndex++] = new MySqlParameter("@tenantid", this.tenantid);
            param[intIndex++] = new MySqlParameter("@Status", this.status);
            return param;
        }

        /// <summary>
        /// Parameter names use the p_ prefix with no @ and pass the absolute from/to dates. All
        /// list, export and statistics methods below share this set, so a new filter has to be
        /// added here once for all of them.
        /// </summary>
        public MySqlParameter[] FollowupParam()
        {
            MySqlParameter[] param = new MySqlParameter[] {
    	    new MySqlParameter("p_membertype",this.membertype),
        	new MySqlParameter("p_followuptype",this.followuptype),
        	new MySqlParameter("p_followupstatus",this.followupstatus),
        	new MySqlParameter("p_callresponse",this.callresponse),
        	new MySqlParameter("p_callconvertibility",this.callconvertibility),
        	new MySqlParameter("p_followupdate",this.followupdate),
            new MySqlParameter("p_followupdate_to",this.followupdate_To),
        	new MySqlParameter("p_nextfollowupdate",this.nextfollowupdate),
            new MySqlParameter("p_nextfollowupdate_to",this.nextfollowupdate_To),
            new MySqlParameter("p_expecteddate",this.expecteddate),
            new MySqlParameter("p_expecteddate_to",this.expecteddate_To),
            new MySqlParameter("p_enquiryDate",this.enquiryDate),
            new MySqlParameter("p_enquiryDate_To",this.enquiryDate_To),
        	new MySqlParameter("p_tenantId",this.tenantid),
            new MySqlParameter("p_meco_HostUserId",this.meco_HostUserId),
            new MySqlParameter("p_meco_Source",this.meco_Source),
        	new MySqlParameter("p_meco_preferred_language",this.meco_preferred_language),
            new MySqlParameter("p_location",this.location),
            new MySqlParameter("p_startRowIndex",this.startRowIndex),
            new MySqlParameter("p_maximumRows",this.maximumRows),
        	new MySqlParameter("p_SystemGenerated",this.SystemGenerated),
            new MySqlParameter("p_PWT",this.PWT),
            new MySqlParameter("p_CommentAddedBy",this.commentaddedby),
            new MySqlParameter("p_ClientStatus",this.meco_Type),
            new MySqlParameter("p_Department",this.department),
            new MySqlParameter("p_ServiceInterested",this.ServiceInterestedIn),          
              new MySqlParameter("p_smsverification",this.smsverification),
            new MySqlParameter("p_emailverification",this.emailverification),
             new MySqlParameter("p_AssignedTo",this.AssignedTo),
                 new MySqlParameter("p_UserID",this.UserId)
            };
            return param;
        }

        public MySqlParameter[] FollowupParam_Queue(IDictionary<string, string> diffNamedParams)
        {
            // The last parameter's name comes from diffNamedParams["serviceinterested"], and the
            // key must be present or the indexer throws. For example, "serviceinterestedin" gives
            // the name @serviceinterestedin, while "serviceinterested" gives @serviceinterested.
            MySqlParameter[] param = new MySqlParameter[26] {
    	    new MySqlParameter("@membertype",this.membertype),
        	new MySqlParameter("@followuptype",this.followuptype),
        	new MySqlParameter("@followupstatus",this.followupstatus),
        	new MySqlParameter("@callresponse",this.callresponse),
        	new MySqlParameter("@callconvertibility",this.callconvertibility),
        	new MySqlParameter("@followupdate",this.relative_FollUpDate),
            new MySqlParameter("@followupdate_to",this.relative_FollUpDate),
        	new MySqlParameter("@nextfollowupdate",this.relative_NextFollowUpDate),
            new MySqlParameter("@nextfollowupdate_to",this.relative_NextFollowUpDate),
            new MySqlParameter("@expecteddate",this.relative_ExpectedDate),
            new MySqlParameter("@expecteddate_to",this.relative_ExpectedDate),
            new MySqlParameter("@enquiryDate",this.relative_EnquiryDate),
            new MySqlParameter("@enquiryDate_To",this.relative_EnquiryDate),
        	new MySqlParameter("@tenantId",this.tenantid),
            new MySqlParameter("@meco_HostUserId",this.meco_HostUserId),
            new MySqlParameter("@meco_Source",this.meco_Source),
        	new MySqlParameter("@meco_preferred_language",this.meco_preferred_language),
            new MySqlParameter("@location",this.location),
            new MySqlParameter("@startRowIndex",this.startRowIndex),
            new MySqlParameter("@maximumRows",this.maximumRows),
        	new MySqlParameter("@SystemGenerated",this.SystemGenerated),
            new MySqlParameter("@PWT",this.PWT),
            new MySqlParameter("@CommentAddedBy",this.commentaddedby),
            new MySqlParameter("@ClientStatus",this.meco_Type),
            new MySqlParameter("@Department",this.department),
            new MySqlParameter("@" + diffNamedParams["serviceinterested"],this.ServiceInterestedIn)    //This ServiceInterestedIn param is created as part of Report Schedule('Export') process
            };
            return param;
        }

        /// <summary>
        /// Turns the follow-up filters into a stored schedule request. It reads
        /// reportQueue.ScheduleSpName, so the caller must set that first, as both *_Export_Queue
        /// methods do.
        /// </summary>
        public MySqlParameter[] ReportQueueParam(IDictionary<string, string> diffNamedParams)
        {
            MySqlParameter[] procParameters = FollowupParam_Queue(diffNamedParams);
            
            // Each entry must match a parameter name from FollowupParam_Queue exactly, case
            // included (@enquiryDate_To, not @enquiryDate_to). Otherwise the XML step will not
            // treat that value as a date.
            List<string> datetimeKeysList = new List<string>() {//names here  must be same as procedure name, so that converting logic can match and treat them as date type keys
                                        "@followupdate",
                                        "@followupdate_to",
                                        "@nextfollowupdate",
                                        "@nextfollowupdate_to",
                                        "@expecteddate",
                                        "@expecteddate_to",
                                        "@enquiryDate",
                                        "@enquiryDate_To"       };

            // Gives each date parameter a from or to role. Together with the duplicated relative
            // values, this lets a single relative date stand for both ends of a range.
            // Hashtable.Add throws on a repeated key, so each name can appear only once.
            Hashtable dateRelativeDef = new Hashtable();
            dateRelativeDef.Add("@followupdate", "from");
            dateRelativeDef.Add("@followupdate_to", "to");
            dateRelativeDef.Add("@nextfollowupdate", "from");
            dateRelativeDef.Add("@nextfollowupdate_to", "to");
            dateRelativeDef.Add("@expecteddate", "from");
            dateRelativeDef.Add("@expecteddate_to", "to");
            dateRelativeDef.Add("@enquiryDate", "from");
            dateRelativeDef.Add("@enquiryDate_To", "to");

            // DsTableIndex is looked up from the procedure name before the XML is generated,
            // because the XML call receives it as an argument.
            reportQueue.DsTableIndex = Common.GetExportDsDataTableIndex(this.reportQueue.ScheduleSpName);
            reportQueue.ScheduleParameters_XML = Common.Generate_MySqlParameters_XML(reportQueue.ScheduleSpName, reportQueue.DsTableIndex, reportQueue.DisplayColumns, reportQueue.ReportName, procParameters, datetimeKeysList, dateRelativeDef);
            // The encrypted XML becomes @UniqueParameterID, so two requests with identical XML get
            // the same ID. The XML itself is also saved in @Parameters.
            string _uniqueParameterID = CampaignBLL.Encrypt(reportQueue.ScheduleParameters_XML);
            // These are the parameters sent to Save_EmailQueue, not to the follow-up procedure.
            // Convert.ToInt32 on CenterID turns null into 0 and throws on text that is not
            // numeric.
            MySqlParameter[] parameters = new MySqlParameter[] {
                new MySqlParameter("@RequestDate",reportQueue.RequestDate),
                new MySqlParameter("@RequestedBy",reportQueue.RequestedBy),
                new MySqlParameter("@CenterID",Convert.ToInt32(reportQueue.CenterID)),
                new MySqlParameter("@Parameters",reportQueue.ScheduleParameters_XML),
                new MySqlParameter("@UniqueParameterID",_uniqueParameterID),
                new MySqlParameter("@RequestType",reportQueue.RequestType),
                new MySqlParameter("@Repeats",reportQueue.Repeats),
                new MySqlParameter("@RepeatsEvery",reportQueue.RepeatsEvery),
                new MySqlParameter("@RepeatWeekDay",reportQueue.RepeatWeekDay),
                new MySqlParameter("@ScheduleTime",reportQueue.ScheduleTime),
                new MySqlParameter("@ScheduleEndDate",reportQueue.ScheduleEndDate),
                new MySqlParameter("@AccesstemplateID",reportQueue.AccesstemplateID),
                new MySqlParameter("@Users",reportQueue.UserID),
                new MySqlParameter("@TenantIDs",reportQueue.TenantIDs)
            };

            return parameters;
        }

        public DataTable GetMemberFollowup(out ErrorCodes error)
        {
            error = ErrorCodes.Success;
            DataTable dtMember = new DataTable();

            try
            {
            }
            catch (Exception ex)
            {
                AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
            }

            return dtMember;
        }

        public DataSet FollowupFilterData_GetAll(out ErrorCodes error)
        {
            // error is set to Success and never changed in this method. A failure shows up only as
            // an empty DataSet and a log entry.
            error = ErrorCodes.Success;
            DataSet dsfollowup = new DataSet();

            try
            {
                dsfollowup = FollowUpDAL.FollowupFilterData_GetAll(this.FollowupFilterDataParam());
            }
            catch (Exception ex)
            {
                AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
            }

            return dsfollowup;
        }

        public DataSet FollowupType_GetAll(out ErrorCodes error)
        {
            error = ErrorCodes.Success;
            DataSet dsfollowup = new DataSet();

            try
            {
                dsfollowup = FollowUpDAL.FollowupType_GetAll(this.FollowupFilterData_NewParam());
            }
            catch (Exception ex)
            {
                AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
            }

            return dsfollowup;
        }

        /// <summary>
        /// Any status filter comes from the status property set before the call;
        /// CallResponse_NewParam reads it.
        /// </summary>
        public DataSet CallResponse_GetAllByStatus(out ErrorCodes error)
        {
            error = ErrorCodes.Success;
            DataSet dsfollowup = new DataSet();

            try
            {
                dsfollowup = FollowUpDAL.CallResponse_GetAllByStatus(this.CallResponse_NewParam());
            }
            catch (Exception ex)
            {
                AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
            }

            return dsfollowup;
        }

       /// <summary>
       /// Serialises only the six listed columns of the client-rep reader to JSON. The inner using
       /// disposes the reader once GetJson returns.
       /// </summary>
       public string ClientRep_AsJson()
       {
           string Json = null;
           using (DataProvider.GetConnection())
           {
               using (MySql.Data.MySqlClient.MySqlDataReader dr = this.ClientRep())
               {
                   Json = JSONHelper.GetJson(dr, new string[] { "Userid", "UserName", "user_Department", "user_Designation", "user_status", "Available" });
               }
           }
           return Json;
       }

       public MySqlDataReader ClientRep()
       {
           MySqlDataReader dr = null;
           MySqlConnection dataconn = DataProvider.GetConnection();
           try
           {
               dr = AldeRix.VelneVik.Users.ClientRep(dataconn, this.FollowupFilterDataParam());
           }
           catch (Exception ex)
           {
               AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
           }

           return dr;
       }

       /// <summary>
       /// Follows the same pattern as ClientRep, with the same tenant parameter and the same
       /// null-on-failure result, but calls Users.CommentAddBy.
       /// </summary>
       public MySqlDataReader CommentAddedBy()
       {
           MySqlDataReader dr = null;
           MySqlConnection dataconn = DataProvider.GetConnection();
           try
           {
               dr = AldeRix.VelneVik.Users.CommentAddBy(dataconn, this.FollowupFilterDataParam());
           }
           catch (Exception ex)
           {
               AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
           }

           return dr;
       }


       /// <summary>
       /// Returns an open reader built from FollowupParam, or null if the DAL call throws. The
       /// caller must check for null and dispose the reader.
       /// </summary>
       public MySqlDataReader LatestFollowup_GetAll()
       {
           MySqlDataReader dr = null;
          
            try
           {
            
               dr = FollowUpDAL.LatestFollowup_GetAll(this.FollowupParam());
           }
           catch (Exception ex)
           {
               AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
           }

           return dr;
       }

       /// <summary>
       /// Uses the same FollowupParam filters as LatestFollowup_GetAll but calls Followup_GetAll.
       /// Both methods return null when the call fails.
       /// </summary>
       public MySqlDataReader Followup_GetAll()
       {
           MySqlDataReader dr = null;
         
           try
           {
               dr = FollowUpDAL.Followup_GetAll(this.FollowupParam());
           }
           catch (Exception ex)
           {
               AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
           }

           return dr;
       }

       /// <summary>
       /// The export versions return a filled DataSet instead of a reader. If the call fails, an
       /// empty DataSet is returned.
       /// </summary>
       public DataSet LatestFollowup_GetAll_Export()
       {
           DataSet ds = new DataSet();

           try
           {
               ds = FollowUpDAL.LatestFollowup_GetAll_Export(this.FollowupParam());
           }
           catch (Exception ex)
           {
               AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
           }

           return ds;
       }

       public DataSet Followup_GetAll_Export()
       {
           DataSet ds = new DataSet();

           try
           {
               ds = FollowUpDAL.Followup_GetAll_Export(this.FollowupParam());
           }
           catch (Exception ex)
           {
               AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
           }

           return ds;
       }

       /// <summary>
       /// The Expected, Missed and Done statistics methods all send the same FollowupParam set and
       /// differ only in the DAL procedure they call.
       /// </summary>
       public DataSet FollowupStatisticsExpected()
       {
           DataSet ds = new DataSet();

           try
           {
               ds = FollowUpDAL.FollowupStatistics_Expected(this.FollowupParam());
           }
           catch (Exception ex)
           {
               AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
           }

           return ds;
       }

       public DataSet FollowupStatisticsMissed()
       {
           DataSet ds = new DataSet();

           try
           {
               ds = FollowUpDAL.FollowupStatistics_Missed(this.FollowupParam());
           }
           catch (Exception ex)
           {
               AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
           }

           return ds;
       }

       public DataSet FollowupStatisticsDone()
       {
           DataSet ds = new DataSet();

           try
           {
               ds = FollowUpDAL.FollowupStatistics_Done(this.FollowupParam());
           }
           catch (Exception ex)
           {
               AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
           }

           return ds;
       }

       /// <summary>
       /// Does not use this object's properties: the userid argument goes straight to the DAL.
       /// </summary>
       public DataTable GetUserAccessRight(int userid)
       {
           DataTable dt = new DataTable();

           try
           {
               dt = FollowUpDAL.GetUserAccessRight(userid);
           }
           catch (Exception ex)
           {
               AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
           }

           return dt;
       }

       /// <summary>
       /// The caller builds the parameters, so their names must match what the DAL procedure
       /// expects.
       /// </summary>
       public DataTable GetEmailSMSTempateForPreview(MySqlParameter[] param)
       {
           DataTable dt = new DataTable();

           try
           {
               dt = FollowUpDAL.GetEmailSMSTempateForPreview(param);
           }
           catch (Exception ex)
           {
               AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
           }

           return dt;
       }


       /// <summary>
       /// Queues a scheduled export of the latest-follow-up list instead of running it now. The
       /// procedure name has to be set before ReportQueueParam is called, because that method reads
       /// it.
       /// </summary>
       public DataSet LatestFollowup_GetAll_Export_Queue()
       {
           DataSet ds = new DataSet();
           try
           {
               this.reportQueue.ScheduleSpName = FollowUpDAL.LatestFollowup_GetAll_Export_Queue_SP;
               IDictionary<string, string> diffNamedParams = new Dictionary<string, string>();
               // Maps the service-interested parameter to the name @serviceinterested for this
               // procedure.
               diffNamedParams.Add("serviceinterested", "serviceinterested");//1. here 'key' is declared param name in SP, and 'value' same as procedure 'Displaycolumns' in XML tag. 2.This is because these are two procedures has one param with different param name. we can except this dictioanry in all process which uses Followup param...
               ds = ReportsDAL.Save_EmailQueue(this.ReportQueueParam(diffNamedParams));
           }
           catch (Exception ex)
           {
               AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
               // Unlike Followup_GetAll_Export_Queue, this method rethrows after logging, so the
               // caller sees the failure.
               throw ex;
           }

           return ds;
       }


       public DataSet Followup_GetAll_Export_Queue()
       {
           DataSet ds = new DataSet();
           try
           {
               this.reportQueue.ScheduleSpName = FollowUpDAL.Followup_GetAll_Export_Queue_SP;
               IDictionary<string, string> diffNamedParams = new Dictionary<string, string>();
               diffNamedParams.Add("serviceinterested", "serviceinterestedin");//1. here 'key' is declared param name in SP, and 'value' same as procedure 'Displaycolumns' in XML tag. 2.This is because these are two procedures has one param with different param name. we can except this dictioanry in all process which uses Followup param...
               ds = ReportsDAL.Save_EmailQueue(this.ReportQueueParam(diffNamedParams));
           }
           catch (Exception ex)
           {
               AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
           }

           return ds;
       }

        /// <summary>
        /// Static method that copies twelve fields from the given Followup into parameters and
        /// returns the new follow-up id from the DAL. Exceptions are rethrown, so the returned
        /// value always comes from the DAL call.
        /// </summary>
        public static int WebTransaction_Followup_Create(Followup objFollowup)
        {
            int intFollowUpId = 0;
            try
            {
                // Slots are filled by fixed index, so adding a parameter means growing the array
                // size as well as adding a line.
                MySqlParameter[] param = new MySqlParameter[12];

                param[0] = new MySqlParameter("@memberid", objFollowup.memberid);
                param[1] = new MySqlParameter("@membertype", objFollowup.membertype);
                param[2] = new MySqlParameter("@followuptype", objFollowup.followuptype);
                param[3] = new MySqlParameter("@followupstatus", objFollowup.followupstatus);
                param[4] = new MySqlParameter("@callresponse", objFollowup.callresponse);
                param[5] = new MySqlParameter("@callcomments", objFollowup.callcomments);
                param[6] = new MySqlParameter("@callconvertibility", objFollowup.callconvertibility);
                // The three date fields go through Common.ToDateTime first, while every other
                // field is passed as it is.
                param[7] = new MySqlParameter("@followupdate", Common.ToDateTime(objFollowup.followupdate));
                param[8] = new MySqlParameter("@nextfollowupdate", Common.ToDateTime(objFollowup.nextfollowupdate));
                param[9] = new MySqlParameter("@createddate", Common.ToDateTime(objFollowup.createddate));
                param[10] = new MySqlParameter("@createdby", objFollowup.createdby);
                param[11] = new MySqlParameter("@tenantId", objFollowup.tenantId);

                intFollowUpId = FollowUpDAL.WebTransaction_Followup_Create(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return intFollowUpId;
        }

    }
}

using System;
using CylaRio;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    /// <summary>
    /// Membership transfers between members.
    /// </summary>
    public partial class TransferBLL
    {
        /// <summary>
        /// The transfer a member product took part in, or null when it was never transferred.
        /// </summary>
        public static Transfer_Details TryGet_Transfer_Details(int Mepid)
        {
            // The using block disposes the reader on both returns, including the early null.
            using (MySqlDataReader rdr = global::NORROFEN.TransferDAL.Get_Transfer_Details_rdr(new MySqlParameter[] { new MySqlParameter("@CommonId", Mepid) }))
            {
                // Only the first row is read; any further rows for this id are ignored.
                if (!rdr.Read())
                {
                    return null;
                }
                Transfer_Details details = new Transfer_Details();
                // Convert.ToString turns a database null into an empty string, but the
                // Convert.ToInt32 and ToDateTime calls below throw on a null column.
                details.TransferFrom_MemberName = Convert.ToString(rdr["TransferFrom_MemberName"]);
                details.TransferTo_MemberName = Convert.ToString(rdr["TransferTo_MemberName"]);
                details.Transferedby_Userid = Convert.ToString(rdr["Transferedby_Userid"]);
                details.TransferFrom_MemberId = Convert.ToInt32(rdr["TransferFrom_MemberId"]);
                details.TransferTo_MemberId = Convert.ToInt32(rdr["TransferTo_MemberId"]);
                details.CreatedBy_Userid = Convert.ToInt32(rdr["CreatedBy_Userid"]);
                details.From_MemberProductInfoID = Convert.ToInt32(rdr["From_MemberProductInfoID"]);
                details.To_MemberProductInfoID = Convert.ToInt32(rdr["To_MemberProductInfoID"]);
                details.TransferDate = Convert.ToDateTime(rdr["TransferDate"]);
                return details;
            }
        }
    }
}

/*
 * Records a transfer between members and their product info rows as public fields; the date is
 * non-nullable and defaults to DateTime.MinValue.
 */
using System;
namespace CylaRio
{
    public class Transfer_Details
    {
        public string TransferFrom_MemberName;
        public string TransferTo_MemberName;
        public string Transferedby_Userid;
        public Int32 TransferFrom_MemberId;
        public Int32 TransferTo_MemberId;
        public Int32 CreatedBy_Userid;
        public Int32 From_MemberProductInfoID;
        public Int32 To_MemberProductInfoID;
        public DateTime TransferDate;
    }
}

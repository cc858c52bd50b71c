using System.Data;

namespace AldeRix.QuavoLin
{
    public partial class purchase
    {
        /// <summary>
        /// The members of the product infos (comma list) with their session owner (host user).
        /// </summary>
        public static DataTable GetMemberDetails_WithHostUserid(string MemberProductInfoIds)
        {
            return AldeRix.VelneVik.purchase.GetMemberDetails_WithHostUserid(MemberProductInfoIds);
        }
    }
}

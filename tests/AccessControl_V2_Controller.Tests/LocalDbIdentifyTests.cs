using System.Collections;
using System.IO;
using AccessControl_V2_Controller.Common;
using Xunit;

namespace AccessControl_V2_Controller.Tests
{
    /// <summary>Identifying a member or staff user by key at the kiosk on the local database.</summary>
    public class LocalDbIdentifyTests
    {
        private static readonly byte[] Template = { 1, 2, 3, 4, 5 };

        [Fact]
        public void KeyFindsTheMemberWithTemplate()
        {
            // The member lookup runs with authorisation group 2.
            ApplicationVariables.AuthGroupId = 2;
            int member = LocalDb.NewId();
            LocalDb.Member(member, Template);
            ArrayList found = null, templates = null;

            // The member is looked up by its id, which LocalDb.Member also uses as the key.
            Assert.True(new AccessControl_V2_Wrapper().Verify_DataExist(member.ToString(), Common.Common.VerificatinoMode.OnetoOne, ref found, ref templates));

            string[] row = (string[])found[0];
            // Columns used: 0 is the type, 1 the id, 3 the name and 11 the key.
            Assert.Equal(new[] { "Member", member.ToString(), "Member " + member, member.ToString() }, new[] { row[0], row[1], row[3], row[11] });
            // The template comes back as a MemoryStream holding the stored bytes.
            Assert.Equal(Template, ((MemoryStream)templates[0]).ToArray());
        }

        [Fact]
        public void KeyFindsActiveStaffButNoInactiveStaffOrMember()
        {
            int user = LocalDb.NewId(), inactiveUser = LocalDb.NewId(), inactiveMember = LocalDb.NewId();
            LocalDb.Staff(user, Template);
            LocalDb.Staff(inactiveUser, Template, active: false);
            // This member gets status "InActive"; an inactive member must not be found by key.
            LocalDb.Member(inactiveMember, Template, status: "InActive");
            AccessControl_V2_Wrapper wrapper = new AccessControl_V2_Wrapper();
            ArrayList found = null, templates = null;

            Assert.True(wrapper.Verify_DataExist(user.ToString(), Common.Common.VerificatinoMode.OnetoOne, ref found, ref templates));
            Assert.Equal("User", ((string[])found[0])[0]);
            // Inactive staff and inactive members are not found, even though they have a template.
            Assert.False(wrapper.Verify_DataExist(inactiveUser.ToString(), Common.Common.VerificatinoMode.OnetoOne, ref found, ref templates));
            Assert.False(wrapper.Verify_DataExist(inactiveMember.ToString(), Common.Common.VerificatinoMode.OnetoOne, ref found, ref templates));
        }

        [Fact]
        public void MemberAndStaffLookupsKeepToTheirOwnSide()
        {
            ApplicationVariables.TenantId = 1;
            int member = LocalDb.NewId(), user = LocalDb.NewId();
            LocalDb.Member(member, Template);
            LocalDb.Staff(user, Template);
            AccessControl_V2_Wrapper wrapper = new AccessControl_V2_Wrapper();
            ArrayList found = null, templates = null;

            Assert.True(wrapper.Verify_MemberDataExist(member.ToString(), Common.Common.VerificatinoMode.OnetoOne, ref found, ref templates));
            // The member lookup does not find a staff id, and the staff lookup below does not find
            // a member id.
            Assert.False(wrapper.Verify_MemberDataExist(user.ToString(), Common.Common.VerificatinoMode.OnetoOne, ref found, ref templates));
            Assert.True(wrapper.Verify_StaffDataExist(user.ToString(), Common.Common.VerificatinoMode.OnetoOne, ref found, ref templates));
            Assert.Equal("Staff " + user, ((string[])found[0])[3]);
            Assert.False(wrapper.Verify_StaffDataExist(member.ToString(), Common.Common.VerificatinoMode.OnetoOne, ref found, ref templates));
        }
    }
}

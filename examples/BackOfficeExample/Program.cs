using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.SessionState;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;

// Example of the back office's business layers on the README's database: a demo club with one
// member, a trainer and a "Yoga" class type; the member buys a membership through 004
// (PRITANIX.purchase.SaveBill) and is booked into a class through 006 (ScheduleBLL).
static class Program
{
    /// <summary>
    /// One id serves as the club, the member and the trainer, and as the key of every seeded row.
    /// </summary>
    const int Club = 17000001, Member = 17000001, Trainer = 17000001;

    static int Main()
    {
        // Seeding runs first because the bill needs the tenant and its bill formats, and the class
        // needs a purpose.
        Seed();

        // 004 reads the signed-in user from the web session.
        AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
        // HttpRuntime reads the application paths from these AppDomain entries, which are unset
        // outside a hosted site.
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/purchase.aspx", ""), new HttpResponse(new StringWriter()));
        // Attaches an in-process session with a 20-minute timeout, so HttpContext.Current.Session
        // is not null.
        SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("example", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        // 004 reads these keys. Centralized is stored as the text "false", not a bool.
        HttpContext.Current.Session["UserID"] = Trainer;
        HttpContext.Current.Session["Centralized"] = "false";

        DateTime today = DateTime.Today;
        // With a price of 900 and 600 paid, the bill leaves a balance of 300, which the follow-up
        // is raised for.
        string bill = PRITANIX.purchase.SaveBill(MembershipBill(today, 900m, 600m));
        Console.WriteLine("Bill: " + bill);

        // The class starts tomorrow at 09:00, runs 45 minutes to end at 09:45, and holds 10
        // places.
        DateTime start = today.AddDays(1).AddHours(9);
        long xref = CreateClass(start, 45, 10);
        string msg = "";
        // Returns the booking id; msg receives the reason text.
        long booked = Bll().member_join_class(xref, Member, "web", Trainer, "trainer", DateTimeOffset.Now, 1, ref msg);
        Console.WriteLine("Class " + xref + " at " + start.ToString("yyyy-MM-dd HH:mm") + ": booking " + booked + " " + msg);
        // A fresh instance is used, so the read does not reuse state left by the booking call.
        ScheduleBLL read = Bll();
        read.XREF_ScheduleId = xref;
        Schedule s = read.Schedule_GetByXREF_ScheduleId();
        foreach (ScheduleXRef_Members m in s.ScheduleMembers)
            Console.WriteLine("Booked member: " + m.MemberId + ", status " + m.StatusId);
        // Exit code 0 needs both steps to pass. The bill check is an exact text match, so it
        // relies on the JSON having no spaces around the colon.
        return bill.Contains("\"success\":\"true\"") && booked > 0 ? 0 : 1;
    }

    static void Sql(string sql)
    {
        using (MySqlConnection con = new MySqlConnection(ConfigurationManager.AppSettings["ConnectionInfo"]))
        {
            con.Open();
            MySqlCommand cmd = new MySqlCommand(sql, con);
            cmd.Parameters.AddWithValue("@t", Club);
            // @y is 1 January of the current year and serves as the financial-year key of the bill
            // formats.
            cmd.Parameters.AddWithValue("@y", new DateTime(DateTime.Today.Year, 1, 1));
            cmd.ExecuteNonQuery();
        }
    }

    static void Seed()
    {
        Sql("INSERT IGNORE INTO tenant (tent_tenantId, tent_Name, tent_TenantName, tent_Timezone, tent_Currency) VALUES (@t, 'Demo club', 'Demo club', 'UTC', 'INR')");
        // NOT EXISTS stops a rerun from adding a second format row for the same tenant, kind and
        // year. kind comes only from this fixed array.
        foreach (string kind in new[] { "bill", "receipt", "receiptgroup" })
            Sql("INSERT INTO gym_billsandpaymentsformat (bpf_TenantId, bpf_HeaderInfo, FinancialYear, format, NormalFormatStartNumber) SELECT @t, '" + kind + "', @y, 0, 1 FROM DUAL "
                + "WHERE NOT EXISTS (SELECT 1 FROM gym_billsandpaymentsformat WHERE bpf_TenantId = @t AND bpf_HeaderInfo = '" + kind + "' AND FinancialYear = @y)");
        Sql("INSERT IGNORE INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@t, @t, 'Asha', 'Rao')");
        Sql("INSERT IGNORE INTO Users (UserId, UserName, CompanyId) VALUES (@t, 'Trainer', 1)");
        Sql("INSERT IGNORE INTO UserAccessTemplate (UserId, TenantId, User_appointmentsrights, CreateEditBackDatedAppointments, ChangeStatusOfNoShow, CantakeAppointment, canusercreateedit_class, canusereditmaxbook_and_wait) VALUES (@t, @t, 'edit anybody', 0, 1, 1, 1, 1)");
        // A purpose is added only when the tenant has none, so Purpose finds this one on every
        // run.
        Sql("INSERT INTO Schedule_Purpose (PurposeName, TenantId, CompanyId, PurposeType, AllowRoomOverlapping, AllowTrainerOverlapping, MaxCapacity, MaxWaitList) SELECT 'Yoga', @t, 1, 'unpaid', 1, 1, 10, 2 FROM DUAL "
            + "WHERE NOT EXISTS (SELECT 1 FROM Schedule_Purpose WHERE TenantId = @t)");
    }

    static int Purpose()
    {
        using (MySqlConnection con = new MySqlConnection(ConfigurationManager.AppSettings["ConnectionInfo"]))
        {
            con.Open();
            // MIN returns NULL when the tenant has no purpose, and Convert.ToInt32 throws on
            // DBNull. Seed prevents that case.
            MySqlCommand cmd = new MySqlCommand("SELECT MIN(PurposeId) FROM Schedule_Purpose WHERE TenantId = @t", con);
            cmd.Parameters.AddWithValue("@t", Club);
            return Convert.ToInt32(cmd.ExecuteScalar());
        }
    }

    static BillingModel MembershipBill(DateTime day, decimal price, decimal paid)
    {
        // Expiry is three months less a day, so a start on the 1st ends on the last day of the
        // third month.
        string act = day.ToString("dd-MMM-yyyy"), exp = day.AddMonths(3).AddDays(-1).ToString("dd-MMM-yyyy");
        return new BillingModel
        {
            Companyid = 1,
            ClsBillingData = new ClsBillingData
            {
                CurrentDateTime = day, Purchasedate = day, Enquirydate = day,
                Tenantid = Club, BillAtId = Club, BillForId = Club, Memberid = Member, Userid = Trainer,
                BillType = "membership", BillingAmt = price.ToString(), membershiptotal = price.ToString(),
                Additionalpaymentamt = "0", ReceiptAmtPaid = paid.ToString(), Balance = price - paid,
                productselected = "", hidcompulsoryfield = "", ReceiptComments = "", createdByName = "trainer", posdecimal = 2
            },
            ClsMembershipData = new[]
            {
                new ClsMembershipData
                {
                    // Many fields appear under two names (Productid and Mepi_ProductID, Actdate
                    // and Mepi_ActivationDate); keep each pair equal. Amounts go as text in the
                    // current culture's number format.
                    Productid = "11", Mepi_ProductID = "11", ProductName = "Gold 3 months", Producttype = "1", Mepi_ProdType = "1",
                    Mepi_tenantId = Club.ToString(), mepi_MemberId = Member.ToString(), Mepi_packageId = "0", Mepi_CampaignID = "0", campaignid = "0",
                    Actdate = act, Mepi_ActivationDate = act, Expdate = exp, Mepi_ExpiryDate = exp,
                    Validdays = "90", Mepi_ProdValidDays = "90", Mepi_NoOfSession = "0",
                    basecost = price.ToString(), netcost = price.ToString(), Mepi_BaseCost = price.ToString(), Mepi_ActualAmount = price.ToString(),
                    Mepi_DiscountAmount = "0", Mepi_DiscountPercent = "0", Mepi_Status = "1", Mepi_CreatedBy = Trainer.ToString(), Rowid = "1",
                    taxdetails = new List<TaxDetails>()
                }
            },
            ClsFollowupData = new ClsFollowupData
            {
                followuptype = "Balance Payment", followupstatus = "open", callcomments = "balance to collect",
                followupdate = act, nextfollowupdate = day.AddDays(7).ToString("dd-MMM-yyyy"), assignto = Trainer.ToString()
            },
            ClsPaymentData = new[] { new ClsPaymentData { Bipy_tenantId = Club.ToString(), Bipy_AmountPaid = paid.ToString(), Bipy_PaymentType = "cash", Bipy_ChequeStatus = "cleared" } }
        };
    }

    /// <summary>
    /// Each call builds a new instance carrying the demo tenant and the trainer as the logged-in
    /// user.
    /// </summary>
    static ScheduleBLL Bll()
    {
        ScheduleBLL b = new ScheduleBLL();
        b.TenantId = Club; b.TenantName = "Demo club"; b.CompanyId = 1;
        b.LoggedInUser = Trainer; b.LoggedInUserName = "trainer"; b.isapirequest = true; b.UserLanguage = "en-US"; b.TrackMode = "web";
        return b;
    }

    // A class with its trainer, saved as the back office's schedule screen saves it.
    static long CreateClass(DateTime start, int minutes, short capacity)
    {
        int purpose = Purpose();
        ScheduleBLL b = Bll();
        b.ScheduleId = -1; b.HostUserId = Trainer; b.PurposeId = purpose; b.PurposeName = "Yoga";
        b.StartDate = start; b.EndDate = start.AddMinutes(minutes);
        b.IsSchedule = true; b.IsAllDay = false; b.IsMember = false; b.CreatedBy = Trainer; b.CreatedDate = DateTime.Now;
        b.RecordType = "Class"; b.MAXCapacity = capacity; b.MAXWaitList = 0; b.ClassStatus = "";
        b.vGuid = Guid.NewGuid().ToString(); b.CommisionCalculationMode = "fixed";
        // The schedule row and its trainer row share one transaction. If anything fails before
        // Commit, neither is committed.
        using (b.tran = DataProvider.GetTransaction())
        {
            long xref = b.Schedule_Insert();
            b.ScheduleUsers = new[] { new ScheduleXRef_Users { Xref_ScheduleId = xref, ScheduleId = b.ScheduleId, UserId = Trainer, StatusId = 1,
                PurposeId = purpose, PurposeName = "Yoga", TenantId = Club, TenantName = "Demo club", StartDate = b.StartDate, EndDate = b.EndDate,
                UpdatedBy = Trainer, UpdatedDate = DateTime.Now, vGuid = b.vGuid, MAXCapacity = capacity, MAXWaitList = 0, RecordType = "Class", ClassStatus = "" } };
            b.ScheduleXRef_Users_Insert();
            b.tran.Commit();
            return xref;
        }
    }
}

/*
 * Static helpers that build MySqlParameter arrays from arguments or a PaymentGateWayDemonEntity
 * and hand them to PaymentGateWayDemonDAL. Each method either returns the DAL result or binds it
 * straight into a WebForms DropDownList or GridView. No state is kept between calls, so the
 * methods can be called in any order. Save and update map the same entity onto named parameters,
 * and update also sends the entity's ID as @ID.
 */
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;

namespace AldeRix.QuavoLin
{
    public class PaymentGateWayDemonBLL
    {
        /// <summary>
        /// Both DAL calls receive the same one-element array, whose element is left null; the two
        /// tables stay in locals and nothing is returned.
        /// </summary>
        public static void Proc_WebPurchase_ProcessPayment(string tenantid)
        {
            DataTable dt = new DataTable();

            DataTable dtpnd = new DataTable();
            var parm = new MySqlParameter[1];
            dt = PaymentGateWayDemonDAL.Proc_WebPurchase_GetBillswithRecurring(parm);
            dtpnd = PaymentGateWayDemonDAL.Proc_WebPurchase_GetPaymentsTobeUpdated(parm);


        }

        /// <summary>
        /// Fills the drop-down from the DAL table, showing column NAME and using column ID as each
        /// item's value.
        /// </summary>
        public static void GetPaymentOption(MySqlParameter[] param, DropDownList ddrPaymentType)
        {
            DataTable objDT = PaymentGateWayDemonDAL.GetPaymentoption(param);
            ddrPaymentType.DataSource = objDT;
            ddrPaymentType.DataTextField = "NAME";
            ddrPaymentType.DataValueField = "ID";
            ddrPaymentType.DataBind();
            // The prompt item is inserted after DataBind because binding rebuilds Items from the
            // data source by default, which would remove an item added earlier; this way it sits
            // first with value "0".
            ddrPaymentType.Items.Insert(0, new ListItem("Select PaymentType", "0"));
        }
        /// <summary>
        /// Copies fifteen entity fields one-to-one into named parameters, indices 0 to 14, and
        /// returns the int from the DAL save. The names must match those the DAL's statement
        /// expects, and the array length must equal the number of filled slots.
        /// </summary>
        public static int SavePaymentIntegeration(PaymentGateWayDemonEntity obj, ref string Message)
        {
            StringBuilder sb = new StringBuilder();
            var param = new MySqlParameter[15];
            param[0] = new MySqlParameter("@PaymentType", obj.PaymentOption);
            param[1] = new MySqlParameter("@CompanyID", obj.CompanyId);
            param[2] = new MySqlParameter("@TenantID", obj.TenantId);
            param[3] = new MySqlParameter("@FullPaymentUrl", obj.FullPaymentURL);
            param[4] = new MySqlParameter("@PartPaymentUrl", obj.PartPaymentUrl);
            param[5] = new MySqlParameter("@MerchantID", obj.MerchantId);
            param[6] = new MySqlParameter("@APILoginId", obj.APILoginId);
            param[7] = new MySqlParameter("@APIPassword", obj.APIPassword);
            param[8] = new MySqlParameter("@CurrencyCode", obj.CurrencyCode);
            param[9] = new MySqlParameter("@Language", obj.Language);
            param[10] = new MySqlParameter("@CancelUrl", obj.CancelUrl);
            param[11] = new MySqlParameter("@FailureUrl", obj.FailureUrl);
            param[12] = new MySqlParameter("@SuccessUrl", obj.SuccessUrl);
            param[13] = new MySqlParameter("@Status", obj.Status);
            param[14] = new MySqlParameter("@ISLive", obj.IsLive);



            return PaymentGateWayDemonDAL.SavePaymentIntegration(param);

        }

        public static int UpdatePaymentIntegeration(PaymentGateWayDemonEntity obj, ref string Message)
        {
            StringBuilder sb = new StringBuilder();
            var param = new MySqlParameter[15];
            param[0] = new MySqlParameter("@PaymentType", obj.PaymentOption);
            param[1] = new MySqlParameter("@CompanyID", obj.CompanyId);
            param[2] = new MySqlParameter("@TenantID", obj.TenantId);
            param[3] = new MySqlParameter("@FullPaymentUrl", obj.FullPaymentURL);
            param[4] = new MySqlParameter("@PartPaymentUrl", obj.PartPaymentUrl);
            param[5] = new MySqlParameter("@MerchantID", obj.MerchantId);
            param[6] = new MySqlParameter("@APILoginId", obj.APILoginId);
            param[7] = new MySqlParameter("@CurrencyCode", obj.CurrencyCode);
            param[8] = new MySqlParameter("@Language", obj.Language);
            param[9] = new MySqlParameter("@CancelUrl", obj.CancelUrl);
            param[10] = new MySqlParameter("@FailureUrl", obj.FailureUrl);
            param[11] = new MySqlParameter("@SuccessUrl", obj.SuccessUrl);
            param[12] = new MySqlParameter("@Status", obj.Status);
            param[13] = new MySqlParameter("@ISLive", obj.IsLive);
            param[14] = new MySqlParameter("@ID", obj.ID);


            return PaymentGateWayDemonDAL.UpdatePaymentIntegeration(param);

        }

        /// <summary>
        /// Filters by payment option, company, tenant, merchant and status, then binds the whole
        /// DataSet; with no DataMember set, the GridView shows the first table.
        /// </summary>
        public static void GetPaymentIntegeration(ref string Message, GridView grdpaymentIntegration, int PaymentOption, int CompanyID, int TenantID, string MerchantID, bool Status)
        {
            var param = new MySqlParameter[5];
            param[0] = new MySqlParameter("@PaymentOption", PaymentOption);
            param[1] = new MySqlParameter("@CompanyID", CompanyID);
            param[2] = new MySqlParameter("@TenantID", TenantID);
            param[3] = new MySqlParameter("@MerchantID", MerchantID);
            param[4] = new MySqlParameter("@Status", Status);

            DataSet objDS = new DataSet();
            objDS = PaymentGateWayDemonDAL.GetPaymentIntegeration(param);
            grdpaymentIntegration.DataSource = objDS;
            grdpaymentIntegration.DataBind();
        }

        /// <summary>
        /// The caller builds the parameter array itself, and this method only fetches the data and
        /// binds it to the grid.
        /// </summary>
        public static void GetAllPaymentIntegeration(MySqlParameter[] Param, GridView grdpaymentIntegration, ref string Message)
        {

            DataSet objDS = PaymentGateWayDemonDAL.GetAllPaymentIntegeration(Param);
            grdpaymentIntegration.DataSource = objDS;
            StringBuilder sb = new StringBuilder();

            grdpaymentIntegration.DataBind();
        }

        /// <summary>
        /// Only the entity's ID is read; the DataSet returned by the DAL goes back to the caller to
        /// fill an edit form.
        /// </summary>
        public static DataSet FillPaymentIntegerationEdit(PaymentGateWayDemonEntity obj, ref string Message)
        {
            var param = new MySqlParameter[1];
            param[0] = new MySqlParameter("@ID", obj.ID);
            return PaymentGateWayDemonDAL.FillPaymentIntegerationEdit(param);
        }


        public static DataTable Web_PaymentGateway_ProcessData(MySqlParameter[] param)
        {
            // Only the first table is returned, and a DataSet with no tables makes this indexer
            // throw IndexOutOfRangeException.
            return PaymentGateWayDemonDAL.Get_PaymentGateway_ProcessData(param).Tables[0];
        }

    }
}

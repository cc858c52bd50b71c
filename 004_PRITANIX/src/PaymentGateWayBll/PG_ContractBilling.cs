/*
 * Sets up and settles recurring contract payments through Razorpay for one workflow request. A
 * constructor loads the gateway settings for a company and center, and Init_PG_OBJ picks the
 * gateway by its name. PG_CreatePaymentInterface then creates a subscription from the billing JSON
 * on the workflow request, records the subscription id on that request and returns a payment page.
 * After the customer pays, createContractBill verifies the payment, stores a member token for the
 * card, saves the bill under one MySQL transaction and updates the workflow request.
 */
using NORROFEN;
using MySql.Data.MySqlClient;
using Razorpay.Api;
using System;
using System.Web;
using AldeRix.CylaRio;
using Microsoft.ApplicationBlocks.Data;
using Newtonsoft.Json;

namespace PRITANIX.PaymentGateWayBll
{
    public class PG_ContractBilling
    {
        /// <summary>
        /// Gateway name from the contract settings; Init_PG_OBJ and PG_CreatePaymentInterface both
        /// switch on it, so their cases must stay in step.
        /// </summary>
        string BANKNAME;
        IPaymentGateWay PG_OBJ;
        /// <summary>
        /// Supplies the billing JSON, RequestID and MemberID; only the public constructor sets it.
        /// </summary>
        AldeRix.CylaRio.TblWorkflowRequests TBL_WORKFLOW;
        private PG_ContractBilling(int Companyid,int tenantid)
        {
           CylaRio.PaylinkDetails_BankFileSettings  PG_contract_details = WebTransactionBLL.Get_PG_details_contract(Companyid, tenantid);
            Init_PG_OBJ(PG_contract_details);

        }
        public PG_ContractBilling(int Companyid,AldeRix.CylaRio.TblWorkflowRequests tblwf)
        {
          TBL_WORKFLOW = tblwf;
          // CenterID is passed as the tenant id for the settings lookup.
          CylaRio.PaylinkDetails_BankFileSettings  PG_contract_details = WebTransactionBLL.Get_PG_details_contract(Companyid, Convert.ToInt32(tblwf.CenterID));
            Init_PG_OBJ(PG_contract_details);
          
        }
        private void Init_PG_OBJ(CylaRio.PaylinkDetails_BankFileSettings PG_contract_details)
        {
            BANKNAME = PG_contract_details.PG_Name;
            // The match is exact and case-sensitive, so a name stored as "Razorpay" reaches the
            // default branch and throws.
            switch (BANKNAME)
            {
                case "razorpay":
                    PG_OBJ = new RazorpayPG(PG_contract_details.Key, PG_contract_details.Secret, PG_contract_details.Currency_code);
                    
                    break;
                default:
                    throw new Exception("Payment Gateway is not configured");
              

            }
        }

        /// <summary>
        /// Deserializes the workflow JSON on every read, so each caller gets its own model and
        /// edits to one copy are not seen through another.
        /// </summary>
        private AldeRix.CylaRio.BillingModel Get_BillingModel
        {
            get
            {
              return  Newtonsoft.Json.JsonConvert.DeserializeObject<AldeRix.CylaRio.BillingModel>(TBL_WORKFLOW.JSON);
               
            }
        }

        public string PG_CreatePaymentInterface()
        {
            string   paymentpage ;
            switch (BANKNAME)
            {
                case "razorpay":
                    paymentpage = ProcessPaymentI_Razorpay();
                    break;
                default:
                    throw new Exception("Payment Gateway is not configured");
            }
            return paymentpage;
        }

        private string ProcessPaymentI_Razorpay()
        {
            RazorpayPG rpg = TryGet_RazorpayPG();
           AldeRix.CylaRio.BillingModel model = Get_BillingModel;

            // The subscription runs for 24 charges and starts one month after the contract start,
            // e.g. a contract starting 15 Jan gives a first charge on 15 Feb.
            string plan_id = "plan_9N00z4Bh7FJ1a3";
            decimal amount=Convert.ToDecimal(model.ClsBillingData.BillingAmt);
            int totalcount=24;
            DateTime start_at= model.ClsContractData.ContractStartDate.AddMonths(1);
           
            Razorpay.Api.Subscription _sub = rpg.CreateSubscription( plan_id,amount, totalcount, start_at, 0);

            string subscription_id= _sub.Attributes["id"];
            string paymentpage = rpg.CreatePaymentInterface_ContractPaylink( subscription_id);

            // Stores the subscription id on the workflow request before the page is returned, so
            // the later payment callback can be matched to it.
            rpg.Update_Suscription_Tblworflow(TBL_WORKFLOW.RequestID.Value,subscription_id);
            return paymentpage;
        }

        public object createContractBill(string payment_id,string suscription_id,string hash)
        {
            //raise exceptions where the operation cannot be performed
            RazorpayPG rpg = TryGet_RazorpayPG();
            (Razorpay.Api.Payment _Payment, Razorpay.Api.Subscription _Suscription) = rpg.VerifyPayment(payment_id,suscription_id,hash);
            // Only the "authenticated" subscription status is accepted; any other status throws
            // before a card lookup or transaction happens.
            if (_Suscription.Attributes["status"]!= "authenticated")
                throw new Exception("Unable to authenticate the payment with razorpay");

            dynamic Card=  rpg.getCard_bypaymentid(Convert.ToString(_Payment.Attributes["card_id"]));
            dynamic model = Fill_BillingPayment(_Payment, Card);
            // The member token insert and the bill save both run on this transaction.
            MySqlTransaction _trans = DataProvider.GetTransaction();
            try
            {
                int membertokenid = Insert_GetMembertoken_Rzp(_Suscription,Card, _trans);
                // Links the saved bill to the token row created just above.
                model.ClsContractData.Member_TokenId = membertokenid;
                object bill_debit = purchase.SaveBill(model, _trans);

                WorkflowBLL.FunUpdateWorkflowRequest(TBL_WORKFLOW.RequestID.Value, 0, TBL_WORKFLOW.MemberID.Value, DateTime.Now);
                return bill_debit;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, so the transaction is always disposed.
                _trans.Dispose();
            }
           
             
        }

        private int Insert_GetMembertoken_Rzp(Razorpay.Api.Subscription _Suscription,dynamic Card, MySqlTransaction tran)
        {
            // Card is dynamic, so a missing or renamed attribute only fails at run time.
            string bank = Card.Attributes["network"];
            string last4 = Card.Attributes["last4"];
            string type = Card.Attributes["type"];
            string name = Card.Attributes["name"];
            string id = _Suscription.Attributes["id"];
            // Convert.ToInt32 drops leading zeros, e.g. "0042" becomes 42; InsertMembertoken pads
            // it back to "0042" with the D4 format.
            return InsertMembertoken(tran,Convert.ToInt32(last4),name,bank,id,type);
        }
        private AldeRix.CylaRio.BillingModel Fill_BillingPayment(Razorpay.Api.Payment _Payment,dynamic Card)
        {
            AldeRix.CylaRio.BillingModel _model = Get_BillingModel;
            AldeRix.CylaRio.ClsPaymentData _PaymentData = _model.ClsPaymentData[0];
            // The gateway amount is in paise, so 150000 becomes "1500".
            _PaymentData.Bipy_AmountPaid = Convert.ToString(_Payment.Attributes["amount"] / 100d);//rupees
            _model.ClsPaymentData[0].Bipy_PaymentType = "credit card";
            _model.ClsPaymentData[0].Bipy_bankName = _Payment.Attributes["bank"];
            _model.ClsPaymentData[0].Bipy_branchName = "";//not known
            _model.ClsPaymentData[0].Bipy_CreditCardType = _Payment.Attributes["bank"];

            String Last4digit = "411111111111";
            _model.ClsPaymentData[0].Bipy_CreaditCardNo = Last4digit + Card.Attributes["last4"];

            _model.ClsPaymentData[0].Bipy_issueBank = _Payment.Attributes["bank"];
            _model.ClsPaymentData[0].Bipy_ChequeDate = DateTime.Now.ToString();
            _model.ClsPaymentData[0].Bipy_ChequeStatus = "cleared";//immidiate clear
            // Sets the clear date one year after the current time.
            _model.ClsPaymentData[0].Bipy_col9 = DateTime.Now.AddYears(1).ToString();//clear date
            _model.ClsPaymentData[0].Bipy_col10 = DateTime.Now.ToString();//credit date
            return _model;
        }
        private RazorpayPG TryGet_RazorpayPG()
        {
            RazorpayPG rpg;
            // Throws unless the gateway built in Init_PG_OBJ is a RazorpayPG, so the casts below
            // cannot fail.
            if (PG_OBJ is RazorpayPG == false)
                throw new Exception("Invalid initialization of IPAYMENTGATEWAY interface");
            rpg =(RazorpayPG)PG_OBJ;
            return rpg;
        }

        private int InsertMembertoken(MySqlTransaction tran,int Last4,string Card_Name,string BankName,string Tokenid,string CardType)
        {
            AldeRix.CylaRio.BillingModel _model = Get_BillingModel;
            // @MemberTokenId is DBNull, so the procedure gets no existing token id; the card
            // expiry is set ten years ahead.
            MySqlParameter[] _Parms ={
                   new MySqlParameter("@Memberid",_model.ClsBillingData.Memberid),
                   new MySqlParameter("@Tenantid",_model.ClsBillingData.Tenantid),
                   new MySqlParameter("@CardNo","4XXX-XXXX-XXXX-"+Last4.ToString("D4")),
                   new MySqlParameter("@CardExpiry",DateTime.Now.AddYears(10)),
                   new MySqlParameter("@UpdateDate",DateTime.Now),
                   new MySqlParameter("@lastfourdig",Last4),
                   new MySqlParameter("@Creadtedby",_model.ClsBillingData.Userid),
                   new MySqlParameter("@CardHolderName",Card_Name),
                   new MySqlParameter("@BankName",BankName),
                   new MySqlParameter("@Status",true),
                new MySqlParameter("@MemberTokenId", DBNull.Value),
                  new MySqlParameter("@TokenId",Tokenid),
                 new MySqlParameter("@CardType",CardType)
               };
            // The procedure's scalar result is converted to int and returned as the member token
            // id.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_InsertUpdateMemberToken", _Parms));
        }

    }
}

using System;
using System.Collections.Generic;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using NORROFEN;
using Razorpay.Api;

namespace PRITANIX.PaymentGateWayBll
{
    /// <summary>
    /// Razorpay behind IPaymentGateWay: contract subscriptions, their paylink and the payment check.
    /// The interface steps hand back the last subscription, paylink or verified payment.
    /// </summary>
    public class RazorpayPG : IPaymentGateWay
    {
        private readonly RazorpayClient client;
        private readonly string currency;
        /// <summary>
        /// Set by CreateSubscription and VerifyPayment and read back by the interface steps, so one
        /// instance follows one payment flow.
        /// </summary>
        private Subscription subscription;
        private Razorpay.Api.Payment payment;

        public RazorpayPG(string key, string secret, string currency_code)
        {
            client = new RazorpayClient(key, secret);
            currency = currency_code;
        }

        /// <summary>
        /// Creates the subscription and keeps it for CreateOrder and CreatePaymentInterface. An
        /// amount of 499.50 is sent as 49950. A third decimal is rounded half to even by
        /// Convert.ToInt64, so 12.345 becomes 1234.
        /// </summary>
        public Subscription CreateSubscription(string plan_id, decimal amount, int total_count, DateTime start_at, int customer_notify)
        {
            Dictionary<string, object> options = new Dictionary<string, object>();
            options.Add("plan_id", plan_id);
            options.Add("total_count", total_count);
            // A DateTime of Kind Utc keeps offset zero; Local or Unspecified values are read as
            // the server's local time before conversion to Unix seconds.
            options.Add("start_at", new DateTimeOffset(start_at).ToUnixTimeSeconds());
            options.Add("customer_notify", customer_notify);
            // The gateway counts in the smallest currency unit.
            options.Add("amount", Convert.ToInt64(amount * 100));
            options.Add("currency", currency);
            subscription = client.Subscription.Create(options);
            return subscription;
        }

        public string CreatePaymentInterface_ContractPaylink(string subscription_id)
        {
            // Fetches the subscription again on each call to read its short_url.
            return Convert.ToString(client.Subscription.Fetch(subscription_id).Attributes["short_url"]);
        }

        public void Update_Suscription_Tblworflow(long requestid, string subscription_id)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@RequestID", requestid),
                new MySqlParameter("@Razorpay_suscriptionid", subscription_id)
            };
            // Runs on its own connection, outside any transaction the caller holds.
            SqlHelper.ExecuteNonQuery(DataProvider.GetConnectionString(), "proc_workflowrequest_update_suscriptionid", param);
        }

        /// <summary>
        /// Throws when the hash is not the gateway's signature of the payment and subscription ids.
        /// </summary>
        public (Razorpay.Api.Payment, Subscription) VerifyPayment(string payment_id, string subscription_id, string hash)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            attributes.Add("razorpay_payment_id", payment_id);
            attributes.Add("razorpay_subscription_id", subscription_id);
            attributes.Add("razorpay_signature", hash);
            // The fetches run only after the signature passes; a mismatch throws first and leaves
            // the held payment and subscription unchanged.
            Utils.verifyPaymentSignature(attributes);
            payment = client.Payment.Fetch(payment_id);
            subscription = client.Subscription.Fetch(subscription_id);
            return (payment, subscription);
        }

        public dynamic getCard_bypaymentid(string card_id)
        {
            return client.Card.Fetch(card_id);
        }

        public object CreateOrder()
        {
            return subscription;
        }

        public object ValidatePayment()
        {
            return payment;
        }

        public object GetPayement()
        {
            return payment;
        }

        public object CreatePaymentInterface()
        {
            // Null until a subscription has been created or verified on this instance.
            return subscription == null ? null : CreatePaymentInterface_ContractPaylink(Convert.ToString(subscription.Attributes["id"]));
        }
    }
}

// Stand-in for the Razorpay payment gateway SDK (namespace Razorpay.Api): only what 004's
// RazorpayPG calls. Subscriptions, payments and cards live in memory in this process. A new
// subscription stays "created" (unpaid) until a test's own call to Subscription.Authenticate
// pays it; signatures are real HMAC-SHA256 over the ids with the client's secret.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Razorpay.Api
{
    public class Entity
    {
        public dynamic Attributes { get; } = new Dictionary<string, object>();
    }

    public class Subscription : Entity
    {
        internal static readonly Dictionary<string, Subscription> Store = new Dictionary<string, Subscription>();
        private static int counter;

        public Subscription Create(Dictionary<string, object> options)
        {
            Subscription sub = new Subscription();
            string id = "sub_" + System.Threading.Interlocked.Increment(ref counter).ToString("D8");
            foreach (KeyValuePair<string, object> o in options)
                sub.Attributes[o.Key] = o.Value;
            sub.Attributes["id"] = id;
            sub.Attributes["status"] = "created";
            sub.Attributes["short_url"] = "http://127.0.0.1/rzp/" + id;
            lock (Store) Store[id] = sub;
            return sub;
        }

        public Subscription Fetch(string id)
        {
            lock (Store)
            {
                // An unknown id throws a plain Exception in this stub, while the Razorpay SDK
                // throws BadRequestError, so a catch on that type never matches here.
                if (!Store.ContainsKey(id)) throw new Exception("The id provided does not exist");
                return Store[id];
            }
        }

        /// <summary>The customer's payment on the subscription's page: only a test makes this call.</summary>
        public Payment Authenticate(string id, long amount, string bank, string network, string last4, string type, string name)
        {
            Subscription sub = Fetch(id);
            Card card = new Card();
            card.Attributes["id"] = "card_" + id.Substring(4);
            card.Attributes["network"] = network;
            card.Attributes["last4"] = last4;
            card.Attributes["type"] = type;
            card.Attributes["name"] = name;
            Payment pay = new Payment();
            pay.Attributes["id"] = "pay_" + id.Substring(4);
            pay.Attributes["amount"] = amount;
            pay.Attributes["bank"] = bank;
            pay.Attributes["card_id"] = card.Attributes["id"];
            pay.Attributes["subscription_id"] = id;
            pay.Attributes["status"] = "captured";
            lock (Store)
            {
                Card.Store[(string)card.Attributes["id"]] = card;
                Payment.Store[(string)pay.Attributes["id"]] = pay;
                sub.Attributes["status"] = "authenticated";
            }
            return pay;
        }
    }

    public class Payment : Entity
    {
        internal static readonly Dictionary<string, Payment> Store = new Dictionary<string, Payment>();

        public Payment Fetch(string id)
        {
            lock (Subscription.Store)
            {
                if (!Store.ContainsKey(id)) throw new Exception("The id provided does not exist");
                return Store[id];
            }
        }
    }

    public class Card : Entity
    {
        internal static readonly Dictionary<string, Card> Store = new Dictionary<string, Card>();

        public Card Fetch(string id)
        {
            lock (Subscription.Store)
            {
                if (!Store.ContainsKey(id)) throw new Exception("The id provided does not exist");
                return Store[id];
            }
        }
    }

    public class RazorpayClient
    {
        internal static string Secret;

        public RazorpayClient(string key, string secret)
        {
            Key = key;
            Secret = secret;
        }

        public string Key { get; }
        public Subscription Subscription { get; } = new Subscription();
        public Payment Payment { get; } = new Payment();
        public Card Card { get; } = new Card();
    }

    public static class Utils
    {
        /// <summary>Throws unless razorpay_signature is the HMAC-SHA256 (hex) of "payment_id|subscription_id" under the secret.</summary>
        public static void verifyPaymentSignature(Dictionary<string, string> attributes)
        {
            string payload = attributes["razorpay_payment_id"] + "|" + attributes["razorpay_subscription_id"];
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(RazorpayClient.Secret ?? "")))
            {
                string expected = BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(payload))).Replace("-", "").ToLower();
                if (expected != attributes["razorpay_signature"])
                    throw new Exception("Invalid signature passed");
            }
        }
    }
}

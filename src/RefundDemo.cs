/*
 * Creates a refund against a given payment and then queries refunds for that payment, with both
 * calls going through the configuration that merchantKey selects. Each helper builds its request
 * dictionary, calls one static Refund method, prints the serialized response when error_code is
 * non-empty or a success line otherwise, and returns the response.
 */
using AdapaySDK;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SoldaTec
{
    /// <summary>
    /// Uses the same "alvelio" merchantKey as PaymentDemo, so both go through the same registered
    /// MerConfig.
    /// </summary>
    class RefundDemo
    {

        public static String merchantKey = "alvelio";
        /// <summary>
        /// The query is keyed by paymentId, not by anything in the create response, so it runs even
        /// if the create failed.
        /// </summary>
        public static void testRefund(String appId, string paymentId)
        {
            //退款创建
            Dictionary<string, object> refund = testRefundCreate(appId, paymentId);
            //退款查询
            testQueryRefund(appId, paymentId);
        }

        /// <summary>
        /// 创建退款
        /// </summary>
        ///<param name="appid">The app id.</param>
        ///<param name="paymentId">the payment id</param>

        public static Dictionary<string, object> testRefundCreate(String appid, string paymentId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters.Add("payment_id", paymentId);
            parameters.Add("refund_amt", "0.01");
            parameters.Add("app_id", appid);
            // refund_order_no takes its own prefix plus the millisecond timestamp, so repeated
            // runs against one payment submit distinct refund orders of 0.01 each.
            parameters.Add("refund_order_no", "jsdk_refund_" + Program.timeStamp());

            Dictionary<string, object> result = Refund.create(parameters, merchantKey);
            object error;
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine("Refund.create \n" + JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine("Refund.create success");
            }
            return result;
        }

        /// <summary>
        /// 查询退款 
        /// @param appid     the app id
        /// @param paymentId the payment id
        /// </summary>
        public static Dictionary<string, object> testQueryRefund(String appid, string paymentId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            // The lookup is keyed by payment_id alone; no refund id is sent.
            parameters.Add("payment_id", paymentId);
            Dictionary<string, object> result = Refund.query(parameters, merchantKey);
            object error;
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine("Refund.query success");
            }
            return result;
        }
    }

}

/*
 * Exercises the payment SDK's payment, reverse and confirm calls against the merchant
 * configuration selected by merchantKey. testPayment runs the sequence: it creates a payment and
 * feeds the returned id into query and close, then runs the reverse and confirm calls on a fixed
 * payment id, passing each created object's id into the matching query. Every helper has one
 * shape: build a string-keyed parameter dictionary, call one static Payment method with
 * merchantKey, read error_code from the response, print either the serialized response or a
 * success line, and return the response unchanged so callers can pull ids from it.
 */
using AdapaySDK;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SoldaTec
{
    class PaymentDemo
    {
        /// <summary>
        /// Passed as the second argument of every Payment call in this class, so it has to match a
        /// key given to Adapay.initWithMerConfigs; TradeSDKDemo registers one MerConfig under this
        /// name and under "default".
        /// </summary>
        public static String merchantKey = "alvelio";
        public static void testPayment(String appId)
        {
            //支付对象
            Dictionary<string, object> payment = testCreatePayment(appId);
            // The indexer requires the response to contain "id". If create returned no id, this
            // line throws KeyNotFoundException before query or close run, whereas the reverse and
            // confirm steps below use TryGetValue and pass null on instead.
            String payment_id = (String)payment["id"];//支付对象id
            //支付查询
            testQueryPayment(appId, payment_id);
            //支付关闭
            testClosePayment(appId, payment_id);

            //冲正
            String paymentId = "002112019102420545010033426145952493568";
            //冲正创建
            Dictionary<string, object> reverse = testCreateReverse(paymentId, appId);
            //冲正列表
            testReverseList(appId, paymentId);
            //冲正查询
            object reverseId;
            // TryGetValue leaves reverseId null when the response has no "id", and the cast then
            // hands null to testQueryReverse rather than throwing.
            reverse.TryGetValue("id", out reverseId);
            testQueryReverse(appId, (String)reverseId);

            //确认
            //确认创建
            paymentId = "002112019102420545010033426145952493568";
            Dictionary<string, object> confirm = testCreateConfirm(paymentId, appId);
            //确认查询
            object confirmId;
            confirm.TryGetValue("id", out confirmId);
            // The confirm query is keyed by the confirm object's own id, while the confirm list
            // below is keyed by the payment id.
            testQueryConfirm(appId, (String)confirmId);
            //确认列表查询
            testQueryConfirmList(appId, paymentId);

        }

        //支付
        public static Dictionary<string, object> testCreatePayment(string appId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("pay_amt", "0.01");
            parameters.Add("app_id", appId);
            // The millisecond timestamp suffix keeps order_no distinct across runs; two creates in
            // the same millisecond would build the same order number.
            parameters.Add("order_no", "csdk_payment_1" + Program.timeStamp());
            parameters.Add("pay_channel", "alipay");
            //特定的支付渠道需要设置特定的expand参数与之对应
            Dictionary<string, object> expend = new Dictionary<string, object>();
            //微信公众号微信支付扩展参数
            expend.Add("open_id", "sddddddddfasfdfas");    //对应appid的支付用户OpenID
            expend.Add("wx_app_id", appId);

            // The channel extras go in as a nested dictionary under "expend", unlike the merchant
            // config demos, which serialize their nested maps to a JSON string first; wx_app_id
            // reuses the appId argument.
            parameters.Add("expend", expend);

            parameters.Add("goods_title", "your goods title");
            parameters.Add("goods_desc", "your goods desc");
            parameters.Add("currency", "cny");
            Dictionary<string, object> result = Payment.create(parameters, merchantKey);
            object error;
            // TryGetValue leaves error null when the response has no error_code, and
            // String.IsNullOrEmpty treats null and "" alike, so only a non-empty code takes the
            // failure branch; the cast assumes error_code, when present, is a string.
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine("Payment.create failed");
                Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine("Payment.create success");
            }
            // The response is returned whether or not the call failed, so callers must check
            // error_code themselves before relying on fields such as "id".
            return result;
        }
        //支付查询
        public static Dictionary<string, object> testQueryPayment(String appId, string paymentId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("payment_id", paymentId);

            // Query and close send nothing but payment_id, so the payment is located by that id
            // alone.
            Dictionary<string, object> result = Payment.query(parameters, merchantKey);
            object error;
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine("Payment.query success");
            }
            return result;
        }
        //支付关闭
        public static Dictionary<string, object> testClosePayment(String appId, string paymentId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters.Add("payment_id", paymentId);
            Dictionary<string, object> result = Payment.close(parameters, merchantKey);
            object error;
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine("Payment.close success");
            }
            return result;
        }

        //------------------reverse-冲正------------

        ///<summary>
        ///冲正列表查询
        ///</summary>
        public static Dictionary<string, object> testReverseList(String appId, string paymentId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("payment_id", paymentId);
            parameters.Add("app_id", appId);
            // Paging values are sent as strings: the first page, with up to 20 entries.
            parameters.Add("page_index", "1");
            parameters.Add("page_size", "20");
            // The creation-time bounds are fixed literals that differ by 1, so the listing covers
            // only that narrow window no matter when the demo runs.
            parameters.Add("created_gte", "1571913923");
            parameters.Add("created_lte", "1571913924");
            Dictionary<string, object> result = Payment.queryReverseList(parameters, merchantKey);
            object error;
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine(" Payment.queryReverseList success");
            }
            return result;
        }

        /// <summary>
        /// 查询冲正
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="reverseId"></param>
        /// <returns></returns>
        public static Dictionary<string, object> testQueryReverse(String appId, string reverseId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // The argument goes out as reverse_id.
            parameters.Add("reverse_id", reverseId);
            Dictionary<string, object> result = Payment.queryReverse(parameters, merchantKey);

            object error;
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine("Payment.queryReverse success");
            }
            return result;
        }

        /// <summary>
        /// 创建冲正
        /// </summary>
        /// <param name="paymentId"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        public static Dictionary<string, object> testCreateReverse(String paymentId, String appId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("payment_id", paymentId);
            parameters.Add("app_id", appId);
            // order_no gets its own prefix plus the timestamp, so a reverse never reuses the
            // payment's order number.
            parameters.Add("order_no", "csdk_reverse_" + Program.timeStamp());
            // notify_url is sent as an empty string; the key is present even though it carries no
            // value.
            parameters.Add("notify_url", "");
            parameters.Add("reverse_amt", "0.01");
            parameters.Add("reason", "reason");
            // Here the extras key is "expand" and its value is the plain string "expend", not a
            // dictionary as in testCreatePayment.
            parameters.Add("expand", "expend");
            parameters.Add("device_info", "device_info");
            Dictionary<string, object> result = Payment.createReverse(parameters, merchantKey);

            object error;
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine("Payment.createReverse: \n " + JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine("Payment.createReverse success");
            }
            return result;
        }


        #region confirm-确认
        //创建确认
        public static Dictionary<string, object> testCreateConfirm(String paymentId, String appId)
        {
            //初始化请求参数
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("payment_id", paymentId);
            // Unlike the reverse request, the confirm request carries no app_id; the payment is
            // identified by payment_id alone.
            parameters.Add("order_no", "csdk_confirm_" + Program.timeStamp());
            parameters.Add("confirm_amt", "0.01");
            parameters.Add("description", "description");
            // div_members is sent as an empty string rather than a collection of receivers.
            parameters.Add("div_members", "");//分账对象
            Dictionary<string, object> result = Payment.createConfirm(parameters, merchantKey);
            object error;
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine("Payment.createConfirm \n" + JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine("Payment.createConfirm success");
            }
            return result;
        }

        ///<summary>
        /// 查询确认.
        /// </summary>
        ///<param name="appId">The app id.</param>
        ///<param name="paymentConfirmId">the paymentconfirm id</param>
        public static Dictionary<string, object> testQueryConfirm(String appId, String paymentConfirmId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            // The confirm is looked up by payment_confirm_id, which testPayment takes from the
            // "id" in testCreateConfirm's response.
            parameters.Add("payment_confirm_id", paymentConfirmId);
            Dictionary<string, object> result = Payment.queryConfirm(parameters, merchantKey);

            object error;
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine("Payment.queryConfirm \n" + JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine("Payment.queryConfirm success");
            }
            return result;
        }

        /// <summary>
        /// 查询确认列表
        /// </summary>
        /// <param name="appId">the app id</param>
        /// <param name="paymentId">the payment id</param>
        public static Dictionary<string, object> testQueryConfirmList(String appId, String paymentId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("payment_id", paymentId);
            parameters.Add("app_id", appId);
            parameters.Add("page_index", "1");
            parameters.Add("page_size", "20");
            // Same paging as the reverse list, with a fixed creation window whose bounds differ by
            // 56.
            parameters.Add("created_gte", "1571913867");
            parameters.Add("created_lte", "1571913923");
            Dictionary<string, object> result = Payment.queryConfirmList(parameters, merchantKey);
            object error;
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine("Payment.queryConfirmList \n" + JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine("Payment.queryConfirmList success");
            }
            return result;
        }
        #endregion
    }

}

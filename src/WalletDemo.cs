/*
 * Logs a wallet member in and then creates a wallet payment, each through one static Wallet call
 * with the shared merchantKey. testWallet runs the two in that order, but the pay request takes
 * nothing from the login response; both helpers print the serialized response when error_code is
 * non-empty and return it either way.
 */
using AdapaySDK;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SoldaTec
{
    class WalletDemo
    {
        public static String merchantKey = "alvelio";
        public static void testWallet(String appId)
        {
            //get user for payment
            Dictionary<string, object> user = testWalletlogin(appId);
            //create payment
            Dictionary<string, object> payment = testWalletPay(appId);
        }
        /// <summary>
        /// 使用wallet支付
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        public static Dictionary<string, object> testWalletPay(String appId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("pay_amt", "0.01");
            parameters.Add("app_id", appId);
            // The order number reuses the "csdk_payment_1" prefix from PaymentDemo, so only the
            // millisecond suffix separates a wallet order from a PaymentDemo order created in the
            // same run.
            parameters.Add("order_no", "csdk_payment_1" + Program.timeStamp());
            parameters.Add("goods_title", "your goods title");
            parameters.Add("goods_desc", "your goods desc");
            parameters.Add("currency", "cny");
            // div_members here is a non-empty string, unlike the empty one sent by
            // testCreateConfirm.
            parameters.Add("div_members", "your div_members"); //分账对象
            parameters.Add("description", "your description");
            parameters.Add("notify_url", "notify_url");    //异步通知的地址，重写了平台传入的地址
            parameters.Add("callback_url", "callback_url");    //支付成功后跳转前端地址，重写了平台传入的该地址
            // Unlike Payment.create, the wallet pay request sends no pay_channel or expend
            // entries.
            Dictionary<string, object> result = Wallet.pay(parameters, merchantKey);

            object error;
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine("Wallet.pay failed");
                Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine("Wallet.pay success");
            }
            return result;
        }
        
        /// <summary>
        /// wallet登陆
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        public static Dictionary<string, object> testWalletlogin(String appId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // member_id is fixed, so every run logs in the same member; ip is passed as a string.
            parameters.Add("member_id", "user_00003");
            parameters.Add("app_id", appId);
            parameters.Add("ip", "192.168.1.1");
            Dictionary<string, object> result = Wallet.login(parameters, merchantKey);

            object error;
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine("Wallet.login failed");
                Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine("Wallet.login success");
            }
            return result;
        }

    }

}

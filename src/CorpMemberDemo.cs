/*
 * Builds a request to create a corporate member and sends it through CorpMember.create under the
 * "default" merchant key. The request carries fixed sample company, legal-person and bank-account
 * fields, with member_id and order_no each suffixed by Program.timeStamp(). It prints success, or
 * "failed" with the whole reply as JSON, and returns the reply either way.
 */
using AdapaySDK;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SoldaTec
{
    /// <summary>
    /// Uses the "default" merchantKey, the other key that TradeSDKDemo registers.
    /// </summary>
    class CorpMemberDemo
    {
        public static String merchantKey = "default";

        /// <summary>
        /// 创建企业用户
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        public static Dictionary<string, object> testCorpMemberCreate(String appId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // member_id and order_no differ only in their prefixes; each gets its own
            // Program.timeStamp() call.
            parameters.Add("member_id", "corp_member_" + Program.timeStamp());
            parameters.Add("app_id", appId);
            parameters.Add("order_no", "csdk_corp_member_" + Program.timeStamp());
            parameters.Add("name", "示例科技有限公司");//企业名称
            parameters.Add("social_credit_code", "91310115MA1K3YJ12X");//统一社会信用码
            parameters.Add("legal_person", "张三");//法人姓名
            parameters.Add("legal_cert_id", "321121198606115128");//法人身份证号
            parameters.Add("legal_mp", "13333333300");//法人手机号
            parameters.Add("bank_code", "01020000");//银行代码
            parameters.Add("card_name", "示例科技有限公司");//银行账户名
            parameters.Add("card_no", "6222021703001692228");//银行账号
            parameters.Add("bank_acct_type", "1");//1：对公账户
            // A reply that reports an error still comes back here as a dictionary; the error shows
            // up only as its error_code entry.
            Dictionary<string, object> result = CorpMember.create(parameters, merchantKey);

            object error;
            // TryGetValue leaves error null when the reply has no error_code, and IsNullOrEmpty on
            // that null takes the success branch, so a reply without the key counts as a success.
            result.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine("CorpMember.create failed");
                Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.None));
            }
            else
            {
                Console.WriteLine("CorpMember.create success");
            }
            // Both branches return the reply, so the caller can read either the created member's
            // fields or error_code and error_msg.
            return result;
        }
    }

}

/*
 * Sets up and runs the merchant-onboarding demos and holds the program entry point along with the
 * shared timestamp helper. MerchantSDKDemo.testMerchant configures the static AdapayMerchant
 * client, subscribes a console handler for pushed messages, initializes it with one MerConfig and
 * then calls the user-entry, picture-upload and audit steps. MerchantUserDemo and
 * MerchantConfigDemo each build a parameter dictionary, call one static MerchantUser or
 * MerchantConfig method, print the response on a non-empty error_code and return it; unlike the
 * trade calls, none of these pass a merchant key. Program.timeStamp supplies the millisecond
 * suffix the demos append to request and order numbers, and Main starts only the trade demo.
 */
using AdapayCore;
using System;
using System.Collections.Generic;
using AdapayMerchantSDK;
using Newtonsoft.Json;

namespace SoldaTec
{
    class MerchantSDKDemo
    {
        public static void testMerchant()
        {
            // 设置app_id
            string app_id = "your_app_id";
            // 设置一个商户号
            string merchantKey = "your_merchant_app_id";
            //设置商户配置
            MerConfig merConfig = new MerConfig();
            merConfig.apiKey = "your_api_key";
            merConfig.privateKey = "your_private_key";//私钥
            merConfig.apiMockKey = "your_api_mock_key";

            AdapayMerchant.debug = true;//开启debug模式
            AdapayMerchant.deviceId = "test003";
            AdapayMerchant.isMock = false;

            // The handler is attached with += before initWithMerConfig runs, and it adds to any
            // handlers already present, so subscribing it a second time would print each message
            // twice.
            AdapayMerchant.msgReceiveHandler += Adapay_msgReceiveHandler;
            AdapayMerchant.initWithMerConfig(merConfig);
            // testMerchantUser runs first; the upload and audit steps after it take no values from
            // its result and use fixed ids and a fixed sub API key instead.
            MerchantUserDemo.testMerchantUser();//商户入驻示例
            MerchantConfigDemo.testUplodProfilePic();
            MerchantConfigDemo.testAuditProfileInfo();
        }

        /// <summary>
        /// Receives each pushed message as a string and only echoes it to the console.
        /// </summary>
        static void Adapay_msgReceiveHandler(string message)
        {
            Console.WriteLine("msg........receive:" + message);
        }
    }

    class MerchantUserDemo
    {
        /// <summary>
        /// Creates a merchant user and then queries it, chaining the two calls through the create
        /// response.
        /// </summary>
        public static void testMerchantUser()
        {
            Dictionary<string, object> result = testMerchantUserCreate();
            // The id for the query comes from the create response, not from the locally built
            // request_id; the indexer throws KeyNotFoundException if the response lacks
            // request_id, in which case the query is not reached.
            string requestID = (string)result["request_id"];
            Console.WriteLine("requestID" + requestID);
            testMerchantUserQuery(requestID);//商户
        }

        public static Dictionary<string, object> testMerchantUserCreate()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // request_id combines a fixed prefix with Program.timeStamp(), so each run submits a
            // new entry request; creates within the same millisecond would share it.
            parameters.Add("request_id", "merchant_entry_" + Program.timeStamp());
            parameters.Add("usr_phone", "13333333357");
            parameters.Add("cont_name", "测试");//联系人姓名
            parameters.Add("cont_phone", "13333333325");//联系人手机号
            parameters.Add("customer_email", "demo.user@mail.example");
            parameters.Add("mer_name", "示例电缆股份有限公司a");
            parameters.Add("mer_short_name", "示例公司a");
            parameters.Add("license_code", "91410300X148288455");
            parameters.Add("reg_addr", "测试地址666");
            parameters.Add("cust_addr", "测试地址4");
            parameters.Add("cust_tel", "4000-000-000");
            parameters.Add("mer_start_valid_date", "20150101");//商户证件有效期开始时间
            parameters.Add("mer_valid_date", "20251231");//商户证件有效期结束时间
            parameters.Add("legal_name", "张三");
            parameters.Add("legal_type", "0");//法人类型：0:借记卡，1:信用卡
            parameters.Add("legal_idno", "321121198606115128");
            parameters.Add("legal_mp", "13333333300");//法人手机号
            parameters.Add("legal_start_cert_id_expires", "20100101");//	证件有效期开始时间
            parameters.Add("legal_id_expires", "20301231");//证件有效期结束时间
            parameters.Add("card_id_mask", "6222021703001692228");
            parameters.Add("bank_code", "01020000");//	银行对公联行号
            parameters.Add("card_name", "张三");
            parameters.Add("bank_acct_type", "2");//2：对公账户
            parameters.Add("prov_code", "1100");//省市编码
            // Codes are passed as strings, which keeps leading zeros such as those in area_code
            // and bank_code intact.
            parameters.Add("area_code", "0011");//区县编码
            parameters.Add("rsa_public_key", "dasdasdasdasdasd");
            Dictionary<string, object> rest = MerchantUser.create(parameters);
            object error;
            rest.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine(JsonConvert.SerializeObject(rest, Formatting.None));
            }
            else
            {
                Console.WriteLine("MerchantUser create success");
            }
            // Returned whether or not the call failed; testMerchantUser reads request_id from it
            // without checking error_code.
            return rest;
        }

        public static Dictionary<string, object> testMerchantUserQuery(string requestId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("request_id", requestId);
            Dictionary<string, object> rest = MerchantUser.query(parameters);


            object error;
            rest.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine(JsonConvert.SerializeObject(rest, Formatting.None));
            }
            else
            {
                Console.WriteLine("MerchantUser query success");
            }
            return rest;
        }
    }

    public class MerchantConfigDemo
    {

        public static void testMerchantConfig()
        {
            Dictionary<string, object> result = executeMerchantResident();
            // The config call's returned request_id feeds the query, while the picture upload and
            // the modify call build their own parameters; modify generates a fresh request_id
            // rather than reusing this one.
            String requestID = (string)result["request_id"];
            testUplodProfilePic();//上传图片
            queryMerchantResident(requestID);//商户进件创建接口示例
            executeMerchantResidentModify();//商户进件修改接口示例
        }

        //机构商户进件(取所有支付方式的进件信息)
        public static Dictionary<string, object> executeMerchantResident()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // This request_id prefix differs from the one used for merchant users, and the
            // timestamp suffix makes each run distinct.
            parameters.Add("request_id", "ccmerchant_residen" + Program.timeStamp());
            parameters.Add("sub_api_key", "your_sub_api_key");
            parameters.Add("bank_channel_no", "00000366");
            parameters.Add("fee_type", "01");
            parameters.Add("app_id", "your_app_id");

            parameters.Add("wx_category", "270");//微信报备类目
            parameters.Add("alipay_category", "2015091000052157");//支付宝报备类目
            parameters.Add("cls_id", "5812");//业务类别

            parameters.Add("model_type", "1");//商户模式1:线上，2:线下

            parameters.Add("mer_type", "1");//注册机构类型1：企业2：个体工商户3：小微商户
            parameters.Add("province_code", "310000");
            parameters.Add("city_code", "310100");
            parameters.Add("district_code", "310115");
            //支付列表（支付方式支付宝-alipay/支付宝小程序-alipay_lite/支付宝条码-alipay_scan/支付宝JS-alipay_wap/支付宝QR-alipay_qr/微信服务商公众号-wx_pub/微信服务商小程序-wx_lite）。
            Dictionary<string, object> payment_list = new Dictionary<string, object>();
            // Each enabled payment method is a key: the alipay variants carry an empty string,
            // while wx_lite and wx_pub carry nested dictionaries with their app ids and, for
            // wx_pub, a path.
            payment_list.Add("alipay_scan", "");
            payment_list.Add("alipay", "");
            payment_list.Add("alipay_wap", "");
            payment_list.Add("alipay_qr", "");
            payment_list.Add("alipay_lite", "");
            //商户增值服务
            Dictionary<string, object> wx_lite = new Dictionary<string, object>();//wx_pub|添加JSAPI权限，wx_lite|添加小程序支付权限
            wx_lite.Add("appid", "your_wx_lite_app_id");
            payment_list.Add("wx_lite", wx_lite);

            Dictionary<string, object> wx_pub = new Dictionary<string, object>();
            wx_pub.Add("appid", "your_wx_pub_app_id");
            wx_pub.Add("path", "https://wap-beta.shop.example/app/");
            payment_list.Add("wx_pub", wx_pub);
            // The whole list is serialized to one compact JSON string, so add_value_list reaches
            // the SDK as text such as
            // {"alipay_scan":"",...,"wx_lite":{"appid":"your_wx_lite_app_id"},...}, not as a
            // nested dictionary.
            parameters.Add("add_value_list", JsonConvert.SerializeObject(payment_list, Formatting.None));

            Dictionary<string, object> rest = MerchantConfig.config(parameters);

            object error;
            rest.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine(JsonConvert.SerializeObject(rest, Formatting.None));
            }
            else
            {
                Console.WriteLine("MerchantConfig config success");
            }
            return rest;
        }

        //商户信息修改
        public static Dictionary<string, object> executeMerchantResidentModify()
        {
            /**
             * 服务商为支付宝进件的商户修改商户信息接口参数，
             * 包含请求应答报文中不同部分的参数内容
             */
            Dictionary<string, object> alipayRequestParam = new Dictionary<string, object>();
            alipayRequestParam.Add("mer_short_name", "天气科技");//商户简称,必填
            alipayRequestParam.Add("mer_phone", "15866666666");//手机号
            alipayRequestParam.Add("fee_type", "01");//费率类型,
            alipayRequestParam.Add("card_no", "6227000734730752277");//结算账户,必填
            alipayRequestParam.Add("card_name", "上海天气科技有限公司");//账户名称,必填
            alipayRequestParam.Add("category", "2015050700000000");//支付宝类目,必填

            alipayRequestParam.Add("cls_id", "5812");
            alipayRequestParam.Add("mer_name", "上海天气科技有限公司");//商户名称
            alipayRequestParam.Add("mer_addr", "上海市浦东新区");//注册地址
            alipayRequestParam.Add("contact_name", "王先生");//联系人姓名
            alipayRequestParam.Add("contact_phone", "15866666666");//联系人固话
            alipayRequestParam.Add("contact_mobile", "15866666666");//联系人移动电话
            alipayRequestParam.Add("contact_email", "wang@mail.example");//联系人邮箱
            alipayRequestParam.Add("legal_id_no", "310555555555555555");//法人身份证号
            alipayRequestParam.Add("mer_license", "110108001111111");//营业执照号
            alipayRequestParam.Add("province_code", "310000");
            alipayRequestParam.Add("city_code", "310100");
            alipayRequestParam.Add("district_code", "310115");
            // The outer request carries only the fields that identify the call, request_id and
            // sub_api_Key, while all merchant fields travel inside alipay_request_params.
            Dictionary<string, object> restMap = new Dictionary<string, object>();
            restMap.Add("request_id", "merchant_resident_" + Program.timeStamp());//必传
            restMap.Add("sub_api_Key", "your_sub_api_key");//必传
            // alipayRequestParam is serialized at this point into a compact JSON string, so any
            // later change to that dictionary would not reach the request.
            restMap.Add("alipay_request_params", JsonConvert.SerializeObject(alipayRequestParam, Formatting.None));
            // alipayRequestParam转json数据

            Dictionary<string, object> rest = MerchantConfig.modify(restMap);
            object error;
            rest.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine("errror" + JsonConvert.SerializeObject(rest, Formatting.None));
            }
            else
            {
                Console.WriteLine("MerchantConfig modify success");

            }
            return rest;
        }

        /// <summary>
        /// 查询商户进件信息
        /// </summary>
        /// <param name="requestId"></param>
        /// <returns></returns>
        public static Dictionary<string, object> queryMerchantResident(String requestId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            // The query is keyed by request_id only; testMerchantConfig passes the id returned by
            // executeMerchantResident.
            parameters.Add("request_id", requestId);
            Dictionary<string, object> rest = MerchantConfig.query(parameters);

            object error;
            rest.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine(JsonConvert.SerializeObject(rest, Formatting.None));
            }
            else
            {
                Console.WriteLine("MerchantConfig query success");
            }
            return rest;
        }

        /// <summary>
        /// 执行商户提示进件
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, object> testAuditProfileInfo()
        {

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // These keys are camelCase, unlike the snake_case keys of the other MerchantConfig
            // requests, and every value, identifiers included, is sent as a string.
            parameters.Add("subApiKey", "your_sub_api_key");
            parameters.Add("socialCreditCodeId", "0067363309554112");
            parameters.Add("legalCertIdFrontId", "0067363504549376");
            parameters.Add("legalCertIdBackId", "0067363574467008");//商户法人证件反面图片标识
            parameters.Add("businessAdd", "http://www.baidu.com");//营业场所，多个以“|”隔开
            // storeId carries two identifiers joined by "|", the separator the comment above names
            // for multiple values.
            parameters.Add("storeId", "0067361944316352|0067363749735936");
            parameters.Add("accountOpeningPermitId", "0067364019530176");
            Dictionary<string, object> rest = MerchantConfig.auditProfileInfo(parameters);

            object error;
            rest.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine(JsonConvert.SerializeObject(rest, Formatting.None));
            }
            else
            {
                Console.WriteLine("MerchantConfig AuditProfileInfo success");

            }
            return rest;
        }
        /// <summary>
        /// 上传图片
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, object> testUplodProfilePic()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // fileType is the only field besides subApiKey; the file itself is passed separately
            // as the first argument of uploadProfilePic.
            parameters.Add("subApiKey", "your_sub_api_key");
            parameters.Add("fileType", "02");
            // The working directory is printed for reference only; the upload path below is
            // absolute, so it does not depend on where the process was started.
            Console.WriteLine("lujing+" + System.Environment.CurrentDirectory);
            Dictionary<string, object> rest = MerchantConfig.uploadProfilePic("C:\\Users\\demo.user\\Desktop\\Project\\DemoSdk\\SoldaTec\\test.rar", parameters);

            object error;
            rest.TryGetValue("error_code", out error);
            if (!String.IsNullOrEmpty((string)error))//接口返回的错误码不为空（接口返回失败）
            {
                Console.WriteLine(JsonConvert.SerializeObject(rest, Formatting.None));
            }
            else
            {
                Console.WriteLine("MerchantConfig UplodProfile success");

            }
            return rest;
        }

    }
    class Program
    {

        public static string timeStamp()
        {
            // Computes milliseconds since the Unix epoch as a decimal string with no padding; for
            // example, a moment 1.5 seconds after the epoch gives "1500".
            DateTime d1 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // The epoch is built with Kind Unspecified, so ToLocalTime treats it as UTC. The two
            // local times may carry different offsets (1970's and today's), so both go back to UTC
            // before the subtraction.
            d1 = TimeZone.CurrentTimeZone.ToLocalTime(d1);
            DateTime d2 = DateTime.Now;
            TimeSpan ts = d2.ToUniversalTime() - d1.ToUniversalTime();
            // The cast truncates toward zero, dropping any fractional millisecond.
            long timeStamp =  (long)ts.TotalMilliseconds;
            return ""+timeStamp;
        }
        static void Main(string[] args)
        {
            //交易SDK示例方法
            TradeSDKDemo.testTradeSDK();

            // The empty infinite loop keeps Main from returning, so the process stays alive for
            // the handlers subscribed during testTradeSDK to receive messages; the program has to
            // be stopped from outside.
            while (true) { }
        }
    }
}

using AdapaySDK;
using System;
using System.Collections.Generic;
using AdapayCore;
using Newtonsoft.Json;

namespace SoldaTec
{
    class TradeSDKDemo
    {

        public static void testTradeSDK()
        {
            //设置app_id
            String app_id = "your_app_id";
            //设置商户配置
            MerConfig merConfig = new MerConfig();
            merConfig.apiKey = "your_api_key";
            merConfig.privateKey = "your_private_key";//私钥
            merConfig.apiMockKey = "your_api_mock_key";
            Adapay.debug = false;//关闭debug模式，正式运营设置为false
            Adapay.deviceId = "test003";
            Adapay.isMock = false; //true or false

            Dictionary<String, MerConfig> merConfigs = new Dictionary<string, MerConfig>();
            // The same MerConfig is registered under two keys. "alvelio" is the merchantKey that
            // the payment, refund and wallet demos pass.
            merConfigs.Add("default", merConfig);
            merConfigs.Add("alvelio", merConfig);

            Adapay.msgReceiveHandler += Adapay_msgReceiveHandler;
            Adapay.initWithMerConfigs(merConfigs);
            Adapay.startListen(merConfig, Adapay_msgReceiveHandler);
            // Only the corporate member demo runs after setup.
            CorpMemberDemo.testCorpMemberCreate(app_id);
        }

        static void Adapay_msgReceiveHandler(string message)
        {
            Console.WriteLine("message arrived..." + message);
        }
    }

}

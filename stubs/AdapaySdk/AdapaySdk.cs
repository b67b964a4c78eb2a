// Stand-in for the payment SDK, which can't be had here: a small replacement written from the
// demos' calls, with only the members they use. Each call posts its parameters as JSON to the
// stand-in gateway (stubs/Gateway) and returns the gateway's JSON reply, error replies included.
// Requests are not signed: privateKey is not used, and the stand-in gateway checks no signature.
// The gateway's address comes from the environment variable ADAPAY_GATEWAY_URL
// (default http://localhost:8707/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AdapayCore
{
    public class MerConfig
    {
        public string apiKey;
        public string privateKey;
        public string apiMockKey;
    }

    /// <summary>
    /// HTTP to the gateway, shared by the trade and the merchant SDK.
    /// </summary>
    internal static class GatewayClient
    {
        static readonly HttpClient client = new HttpClient();

        static string baseUrl()
        {
            string url = Environment.GetEnvironmentVariable("ADAPAY_GATEWAY_URL");
            url = String.IsNullOrEmpty(url) ? "http://localhost:8707/" : url;
            return url.EndsWith("/") ? url : url + "/";
        }

        public static string apiKey(MerConfig config, bool isMock)
        {
            return isMock ? config.apiMockKey : config.apiKey;
        }

        public static Dictionary<string, object> post(string path, Dictionary<string, object> parameters, string apiKey, bool debug, string deviceId)
        {
            string json = JsonConvert.SerializeObject(parameters, Formatting.None);
            if (debug)
            {
                Console.WriteLine("request " + path + ": " + json);
            }
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, baseUrl() + path);
            request.Headers.Add("Authorization", apiKey);
            request.Headers.Add("X-Device-Id", deviceId ?? "");
            request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            string reply = client.Send(request).Content.ReadAsStringAsync().Result;
            if (debug)
            {
                Console.WriteLine("reply " + path + ": " + reply);
            }
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(reply);
        }

        /// <summary>
        /// Takes the gateway's count of notifications for the key now, then hands each later one,
        /// as a JSON string, to deliver from a background thread. The polls are not printed in
        /// debug mode.
        /// </summary>
        public static void listen(string apiKey, string deviceId, Action<string> deliver)
        {
            long after = (long)post("notifications", new Dictionary<string, object>(), apiKey, false, deviceId)["last"];
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(200);
                    try
                    {
                        Dictionary<string, object> reply = post("notifications", new Dictionary<string, object> { { "after", after } }, apiKey, false, deviceId);
                        foreach (JToken message in (JArray)reply["messages"])
                        {
                            deliver(message.ToString(Formatting.None));
                        }
                        after = (long)reply["last"];
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("listener: " + e.Message);
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}

namespace AdapaySDK
{
    using AdapayCore;

    public static class Adapay
    {
        public static bool debug;
        public static string deviceId;
        public static bool isMock;
        public static event Action<string> msgReceiveHandler;
        static Dictionary<string, MerConfig> merConfigs;

        public static void initWithMerConfigs(Dictionary<string, MerConfig> configs)
        {
            merConfigs = configs;
        }

        /// <summary>
        /// Hands every notification to msgReceiveHandler, to which handler is added unless it is
        /// there already, so that each notification reaches a handler once.
        /// </summary>
        public static void startListen(MerConfig config, Action<string> handler)
        {
            if (msgReceiveHandler == null || !msgReceiveHandler.GetInvocationList().Contains(handler))
            {
                msgReceiveHandler += handler;
            }
            GatewayClient.listen(GatewayClient.apiKey(config, isMock), deviceId, message => msgReceiveHandler?.Invoke(message));
        }

        internal static Dictionary<string, object> call(string path, Dictionary<string, object> parameters, string merchantKey)
        {
            if (merConfigs == null || !merConfigs.ContainsKey(merchantKey))
            {
                throw new InvalidOperationException("no MerConfig registered under \"" + merchantKey + "\": call Adapay.initWithMerConfigs first");
            }
            return GatewayClient.post(path, parameters, GatewayClient.apiKey(merConfigs[merchantKey], isMock), debug, deviceId);
        }
    }

    public static class Payment
    {
        public static Dictionary<string, object> create(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("payments", parameters, merchantKey);
        public static Dictionary<string, object> query(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("payments/query", parameters, merchantKey);
        public static Dictionary<string, object> close(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("payments/close", parameters, merchantKey);
        public static Dictionary<string, object> createReverse(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("reverses", parameters, merchantKey);
        public static Dictionary<string, object> queryReverse(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("reverses/query", parameters, merchantKey);
        public static Dictionary<string, object> queryReverseList(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("reverses/list", parameters, merchantKey);
        public static Dictionary<string, object> createConfirm(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("confirms", parameters, merchantKey);
        public static Dictionary<string, object> queryConfirm(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("confirms/query", parameters, merchantKey);
        public static Dictionary<string, object> queryConfirmList(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("confirms/list", parameters, merchantKey);
    }

    public static class Refund
    {
        public static Dictionary<string, object> create(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("refunds", parameters, merchantKey);
        public static Dictionary<string, object> query(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("refunds/query", parameters, merchantKey);
    }

    public static class Wallet
    {
        public static Dictionary<string, object> login(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("wallet/login", parameters, merchantKey);
        public static Dictionary<string, object> pay(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("wallet/pay", parameters, merchantKey);
    }

    public static class CorpMember
    {
        public static Dictionary<string, object> create(Dictionary<string, object> parameters, string merchantKey) => Adapay.call("corp_members", parameters, merchantKey);
    }
}

namespace AdapayMerchantSDK
{
    using AdapayCore;

    public static class AdapayMerchant
    {
        public static bool debug;
        public static string deviceId;
        public static bool isMock;
        public static event Action<string> msgReceiveHandler;
        static MerConfig merConfig;

        /// <summary>
        /// Keeps the config for the merchant calls and starts handing its notifications to
        /// msgReceiveHandler.
        /// </summary>
        public static void initWithMerConfig(MerConfig config)
        {
            merConfig = config;
            GatewayClient.listen(GatewayClient.apiKey(config, isMock), deviceId, message => msgReceiveHandler?.Invoke(message));
        }

        internal static Dictionary<string, object> call(string path, Dictionary<string, object> parameters)
        {
            if (merConfig == null)
            {
                throw new InvalidOperationException("call AdapayMerchant.initWithMerConfig first");
            }
            return GatewayClient.post(path, parameters, GatewayClient.apiKey(merConfig, isMock), debug, deviceId);
        }
    }

    public static class MerchantUser
    {
        public static Dictionary<string, object> create(Dictionary<string, object> parameters) => AdapayMerchant.call("merchant_users", parameters);
        public static Dictionary<string, object> query(Dictionary<string, object> parameters) => AdapayMerchant.call("merchant_users/query", parameters);
    }

    public static class MerchantConfig
    {
        public static Dictionary<string, object> config(Dictionary<string, object> parameters) => AdapayMerchant.call("merchant_configs", parameters);
        public static Dictionary<string, object> query(Dictionary<string, object> parameters) => AdapayMerchant.call("merchant_configs/query", parameters);
        public static Dictionary<string, object> modify(Dictionary<string, object> parameters) => AdapayMerchant.call("merchant_configs/modify", parameters);
        public static Dictionary<string, object> auditProfileInfo(Dictionary<string, object> parameters) => AdapayMerchant.call("profile_audits", parameters);

        /// <summary>
        /// Sends the file's bytes, base64-encoded, with its name beside the parameters.
        /// </summary>
        public static Dictionary<string, object> uploadProfilePic(string filePath, Dictionary<string, object> parameters)
        {
            Dictionary<string, object> withFile = new Dictionary<string, object>(parameters);
            withFile["file_name"] = Path.GetFileName(filePath);
            withFile["file"] = Convert.ToBase64String(File.ReadAllBytes(filePath));
            return AdapayMerchant.call("profile_pics", withFile);
        }
    }
}

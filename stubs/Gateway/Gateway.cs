// Stand-in for the payment gateway, which can't be had here: a small HTTP server on this machine
// that answers the SDK replacement in stubs/AdapaySdk. Per api key (the Authorization header) it
// keeps in memory the objects created and the notifications of their creation; every reply is
// computed from what was sent. It checks no signature. It listens on ADAPAY_GATEWAY_URL
// (default http://localhost:8707/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandInGateway
{
    public static class Gateway
    {
        class Store
        {
            public List<JObject> objects = new List<JObject>();
            public List<JObject> notifications = new List<JObject>();
        }

        static readonly Dictionary<string, Store> stores = new Dictionary<string, Store>();
        static long nextId;
        static readonly string[] mustNotBeEmpty = { "app_id", "pay_amt", "reverse_amt", "confirm_amt", "refund_amt" };

        static void Main(string[] args)
        {
            string url = Environment.GetEnvironmentVariable("ADAPAY_GATEWAY_URL");
            url = String.IsNullOrEmpty(url) ? "http://localhost:8707/" : url;
            start(url);
            Console.WriteLine("stand-in gateway listening on " + url);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts listening on url and answers requests, one at a time, on a background thread.
        /// </summary>
        public static void start(string url)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    JObject reply;
                    try
                    {
                        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        string apiKey = context.Request.Headers["Authorization"] ?? "";
                        if (!stores.ContainsKey(apiKey))
                        {
                            stores[apiKey] = new Store();
                        }
                        reply = handle(context.Request.Url.AbsolutePath.Trim('/'), String.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body), stores[apiKey]);
                    }
                    catch (Exception e)
                    {
                        reply = error("invalid_request", e.Message);
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        static JObject handle(string path, JObject request, Store store)
        {
            switch (path)
            {
                case "payments": return create(store, "payment", request, false);
                case "payments/query": return find(store, "payment", "id", request["payment_id"]);
                case "payments/close":
                    JObject payment = find(store, "payment", "id", request["payment_id"]);
                    if (payment["error_code"] == null)
                    {
                        payment["status"] = "closed";
                    }
                    return payment;
                case "reverses": return create(store, "reverse", request, true);
                case "reverses/query": return find(store, "reverse", "id", request["reverse_id"]);
                case "reverses/list": return list(store, "reverse", request);
                case "confirms": return create(store, "confirm", request, true);
                case "confirms/query": return find(store, "confirm", "id", request["payment_confirm_id"]);
                case "confirms/list": return list(store, "confirm", request);
                case "refunds": return create(store, "refund", request, true);
                case "refunds/query": return list(store, "refund", request);
                case "wallet/login": return create(store, "wallet_login", request, false);
                case "wallet/pay": return create(store, "payment", request, false);
                case "corp_members": return create(store, "corp_member", request, false);
                case "merchant_users": return create(store, "merchant_user", request, false);
                case "merchant_users/query": return find(store, "merchant_user", "request_id", request["request_id"]);
                case "merchant_configs": return create(store, "merchant_config", request, false);
                case "merchant_configs/query": return find(store, "merchant_config", "request_id", request["request_id"]);
                case "merchant_configs/modify": return create(store, "merchant_config_modify", request, false);
                case "profile_audits": return create(store, "profile_audit", request, false);
                case "profile_pics":
                    request["file_size"] = Convert.FromBase64String((string)request["file"] ?? "").Length;
                    request.Remove("file");
                    return create(store, "profile_pic", request, false);
                case "notifications":
                    long after = (long?)request["after"] ?? store.notifications.Count;
                    return new JObject
                    {
                        ["last"] = store.notifications.Count,
                        ["messages"] = new JArray(store.notifications.Skip((int)after))
                    };
                default: return error("unknown_path", "no such call: " + path);
            }
        }

        /// <summary>
        /// Stores the request's fields with a new id, a status and created_time, queues a
        /// notification of it, and answers with the stored object.
        /// </summary>
        static JObject create(Store store, string kind, JObject request, bool onPayment)
        {
            foreach (string field in mustNotBeEmpty)
            {
                if (request[field] != null && String.IsNullOrEmpty((string)request[field]))
                {
                    return error("invalid_param", field + " must not be empty");
                }
            }
            if (onPayment && find(store, "payment", "id", request["payment_id"])["error_code"] != null)
            {
                return error("payment_not_found", "no payment " + request["payment_id"]);
            }
            JObject created = (JObject)request.DeepClone();
            created["id"] = kind + "_" + Interlocked.Increment(ref nextId);
            created["object"] = kind;
            created["status"] = "succeeded";
            created["created_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            store.objects.Add(created);
            store.notifications.Add(new JObject { ["type"] = kind + ".succeeded", ["data"] = created.DeepClone() });
            return (JObject)created.DeepClone();
        }

        static JObject find(Store store, string kind, string field, JToken value)
        {
            JObject found = store.objects.FirstOrDefault(o => (string)o["object"] == kind && (string)o[field] == (string)value);
            return found != null ? found : error("resource_not_found", "no " + kind + " with " + field + " " + value);
        }

        /// <summary>
        /// The objects of a kind on a payment that this store holds, in the created_gte and
        /// created_lte window (Unix seconds), page page_index (from 1) of page_size.
        /// </summary>
        static JObject list(Store store, string kind, JObject request)
        {
            JObject payment = find(store, "payment", "id", request["payment_id"]);
            if (payment["error_code"] != null)
            {
                return payment;
            }
            long from = (long?)request["created_gte"] ?? long.MinValue;
            long to = (long?)request["created_lte"] ?? long.MaxValue;
            int index = (int?)request["page_index"] ?? 1;
            int size = (int?)request["page_size"] ?? 20;
            List<JObject> matching = store.objects.Where(o => (string)o["object"] == kind && (string)o["payment_id"] == (string)payment["id"]
                && (long)o["created_time"] >= from && (long)o["created_time"] <= to).ToList();
            return new JObject
            {
                ["object"] = "list",
                ["payment_id"] = payment["id"],
                ["page_index"] = index,
                ["page_size"] = size,
                ["total"] = matching.Count,
                ["data"] = new JArray(matching.Skip((index - 1) * size).Take(size).Select(o => o.DeepClone())),
                ["has_more"] = index * size < matching.Count
            };
        }

        static JObject error(string code, string message)
        {
            return new JObject { ["status"] = "failed", ["error_code"] = code, ["error_msg"] = message };
        }
    }
}

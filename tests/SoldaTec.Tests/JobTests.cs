using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

// The demos write to the console and keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoldaTec.Tests
{
    /// <summary>
    /// Starts the stand-in gateway on a free localhost port, points the SDK at it through
    /// ADAPAY_GATEWAY_URL and collects what the demos print.
    /// </summary>
    static class Stand
    {
        static readonly StringWriter buffer = new StringWriter();
        /// <summary>
        /// The test thread and the listener threads both write through this synchronized wrapper,
        /// and output reads the buffer while holding a lock on the same wrapper.
        /// </summary>
        static readonly TextWriter console = TextWriter.Synchronized(buffer);
        /// <summary>
        /// Runs TradeSDKDemo.testTradeSDK on the first Value only; later reads return the text it
        /// printed then, without running it again.
        /// </summary>
        public static readonly Lazy<string> trade = new Lazy<string>(() => run(TradeSDKDemo.testTradeSDK));
        // The upload reads the file at the path written in the demo: on Linux, a file of that
        // literal name in the working directory.
        public static readonly Lazy<string> merchant = new Lazy<string>(() =>
        {
            File.WriteAllBytes("C:\\Users\\demo.user\\Desktop\\Project\\DemoSdk\\SoldaTec\\test.rar", new byte[] { 1, 2, 3 });
            return run(MerchantSDKDemo.testMerchant);
        });

        static Stand()
        {
            // Binding to port 0 lets the system choose a free port, which is read back and then
            // released so the gateway can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            // This is set before any SDK call, and the SDK's baseUrl reads the variable on every
            // post, so every demo request goes to this gateway.
            Environment.SetEnvironmentVariable("ADAPAY_GATEWAY_URL", url);
            StandInGateway.Gateway.start(url);
            // From here on, everything the demos and the listener threads print goes into buffer
            // rather than the real console.
            Console.SetOut(console);
        }

        public static string output()
        {
            lock (console)
            {
                return buffer.ToString();
            }
        }

        /// <summary>What the console got while action ran.</summary>
        public static string run(Action action)
        {
            // The slice is taken by offset: if the buffer holds 120 characters and the action adds
            // 40, characters 120 to 159 are returned. Notification lines that listener threads
            // print during the action land in the slice too.
            int start = output().Length;
            action();
            return output().Substring(start);
        }

        public static void waitFor(string text)
        {
            // Polls up to 50 times at 100 ms, about five seconds, then asserts anyway, so a
            // failure shows the whole output.
            for (int i = 0; i < 50 && !output().Contains(text); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Contains(text, output());
        }
    }

    public class JobTests
    {
        const string appId = "app_test";

        [Fact]
        public void StartCreatesCorpMemberAndListenerPrintsItsNotificationOnce()
        {
            Assert.Contains("CorpMember.create success", Stand.trade.Value);
            string notification = "message arrived...{\"type\":\"corp_member.succeeded\"";
            Stand.waitFor(notification);
            // The extra second gives the listener's 200 ms polls several more rounds, so a
            // duplicate delivery would show up here as a second match.
            Thread.Sleep(1000);
            Assert.Single(Regex.Matches(Stand.output(), Regex.Escape(notification)));
        }

        [Fact]
        public void PaymentIsCreatedQueriedAndClosedAndTheFixedIdIsRefused()
        {
            // Adapay.call throws until a MerConfig is registered, so the trade setup is forced to
            // run before the payment demo.
            _ = Stand.trade.Value;
            string printed = Stand.run(() => PaymentDemo.testPayment(appId));
            Assert.Contains("Payment.create success", printed);
            Assert.Contains("Payment.query success", printed);
            Assert.Contains("Payment.close success", printed);
            // The expected text, including the literal newline and spacing, must match exactly
            // what the demo prints.
            Assert.Contains("Payment.createReverse: \n {\"status\":\"failed\",\"error_code\":\"payment_not_found\"", printed);
            Assert.Contains("Payment.createConfirm \n{\"status\":\"failed\",\"error_code\":\"payment_not_found\"", printed);
        }

        [Fact]
        public void RefundOfAPaymentIsFoundByItsQuery()
        {
            _ = Stand.trade.Value;
            // A fresh payment is needed because the gateway refuses a refund whose payment_id it
            // does not hold.
            string paymentId = (string)PaymentDemo.testCreatePayment(appId)["id"];
            string printed = Stand.run(() => RefundDemo.testRefund(appId, paymentId));
            Assert.Contains("Refund.create success", printed);
            Assert.Contains("Refund.query success", printed);
            JArray refunds = (JArray)RefundDemo.testQueryRefund(appId, paymentId)["data"];
            // The payment was created in this test, so the list returned by refunds/query holds
            // only the refund that testRefund made.
            JToken refund = Assert.Single(refunds);
            Assert.Equal(paymentId, (string)refund["payment_id"]);
            Assert.Equal(appId, (string)refund["app_id"]);
        }

        [Fact]
        public void WalletLogsInAndPays()
        {
            _ = Stand.trade.Value;
            string printed = Stand.run(() => WalletDemo.testWallet(appId));
            Assert.Contains("Wallet.login success", printed);
            Assert.Contains("Wallet.pay success", printed);
        }

        [Fact]
        public void MerchantUserIsCreatedAndQueriedPictureUploadedAuditSubmitted()
        {
            string printed = Stand.merchant.Value;
            Assert.Contains("MerchantUser create success", printed);
            Assert.Contains("MerchantUser query success", printed);
            Assert.Contains("MerchantConfig UplodProfile success", printed);
            Assert.Contains("MerchantConfig AuditProfileInfo success", printed);
            // The notification reaches the console from the merchant listener thread, so it is
            // polled for rather than looked for in printed.
            Stand.waitFor("msg........receive:{\"type\":\"merchant_user.succeeded\"");
        }

        [Fact]
        public void MerchantConfigIsMadeQueriedByRequestIdAndModified()
        {
            // AdapayMerchant.call throws until initWithMerConfig has run, so the merchant demo is
            // forced to run first.
            _ = Stand.merchant.Value;
            string printed = Stand.run(MerchantConfigDemo.testMerchantConfig);
            Assert.Contains("MerchantConfig config success", printed);
            Assert.Contains("MerchantConfig query success", printed);
            Assert.Contains("MerchantConfig modify success", printed);
        }
    }

    /// <summary>
    /// The demos' branch for a reply that carries error_code.
    /// </summary>
    public class DemoErrorBranchTests
    {
        [Fact]
        public void QueryOfUnknownPaymentPrintsTheErrorReplyAndDoesNotThrow()
        {
            _ = Stand.trade.Value;
            Dictionary<string, object> reply = null;
            // No stored payment has this id, so the gateway's find answers resource_not_found and
            // the demo takes its error branch.
            string printed = Stand.run(() => reply = PaymentDemo.testQueryPayment("app_test", "payment_unknown"));
            Assert.Equal("resource_not_found", reply["error_code"]);
            Assert.Contains("\"error_code\":\"resource_not_found\"", printed);
            Assert.DoesNotContain("Payment.query success", printed);
        }

        [Fact]
        public void CreatePaymentWithEmptyAppIdPrintsFailedAndTheReply()
        {
            _ = Stand.trade.Value;
            // An empty app_id is present but empty, which the gateway rejects with invalid_param
            // before creating anything.
            string printed = Stand.run(() => PaymentDemo.testCreatePayment(""));
            Assert.Contains("Payment.create failed", printed);
            Assert.Contains("\"error_code\":\"invalid_param\"", printed);
        }
    }
}

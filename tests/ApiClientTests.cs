/*
 * Runs a real ApiClient against an in-process IikoServer stub; the constructor points
 * Settings.Default at the stub's URL and the admin login, and Dispose stops the listener. xUnit
 * builds a new instance of the class for each test, so each test gets its own server on its own
 * port.
 */
using Iiko;
using LormeDor.Program.ExcelParser.Properties;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace LormeDor.Program.ExcelParser.Tests
{
    public class ApiClientTests : IDisposable
    {
        // The settings hold the SHA1 hash of the password "secret".
        private const string Sha1OfSecret = "e53e230f35ee1f058832fec639bce320e95a6ebf";

        private readonly IikoServer _server = new IikoServer(
            new Dictionary<string, string> { ["admin"] = "secret" },
            new[]
            {
                new Invoice("1001", new DateTime(2024, 3, 5), "ПН-7731"),
                new Invoice("1002", new DateTime(2025, 11, 20), "ПН-8802"),
                new Invoice("900", new DateTime(2021, 12, 31), "ПН-0001"),
            });

        public ApiClientTests()
        {
            Settings.Default.IikoServerURL = _server.Url;
            Settings.Default.IikoLogin = "admin";
            Settings.Default.IikoSHA1Password = Sha1OfSecret;
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        [Fact]
        public async Task SignsInLooksUpInvoicesAndReleasesTheToken()
        {
            var apiClient = new ApiClient();

            var token = await apiClient.GetToken();
            Assert.Equal("ПН-7731", await apiClient.GetIncomingInvoice("1001", token));
            Assert.Equal("ПН-8802", await apiClient.GetIncomingInvoice("1002", token));
            await apiClient.ReleaseToken(token);

            // ReleaseToken made the stub drop the token, so this lookup gets 401 and the client
            // returns null.
            Assert.Null(await apiClient.GetIncomingInvoice("1001", token));
        }

        [Fact]
        public async Task FailedSignInAndInvoicesBefore2022GiveNull()
        {
            var messages = new List<string>();
            Logger.Current.MessageReceived += messages.Add;
            try
            {
                // Any hash other than the SHA1 of "secret" makes the stub answer 401 to sign-in,
                // and GetToken returns null.
                Settings.Default.IikoSHA1Password = "0000000000000000000000000000000000000000";
                Assert.Null(await new ApiClient().GetToken());

                Assert.Null(await new ApiClient().GetIncomingInvoice("1001", null));
                // Both failed calls may log, so only the newest message is checked.
                Assert.EndsWith("Error: Failed to get token, see error messages above!", messages[messages.Count - 1]);

                Settings.Default.IikoSHA1Password = Sha1OfSecret;
                var apiClient = new ApiClient();
                // Invoice 900 is dated 2021-12-31 in the stub, yet even with a valid token the
                // client returns null for it.
                Assert.Null(await apiClient.GetIncomingInvoice("900", await apiClient.GetToken()));
            }
            finally
            {
                // Logger.Current outlives this test, so the handler is removed even when an
                // assertion throws.
                Logger.Current.MessageReceived -= messages.Add;
            }
        }
    }
}

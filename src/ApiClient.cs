/*
 * Wraps one HttpClient aimed at the server URL from application settings. GetToken logs in with
 * the login and password from settings and returns the key text, GetIncomingInvoice uses that key
 * to look up an incoming invoice by number and read its XML reply, and ReleaseToken logs the key
 * out. Callers are expected to pass GetToken's result, possibly null, straight to the other two,
 * which log and return early on null. Failures are written to Logger.Current and not rethrown, so
 * every method ends normally with null or nothing.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Serialization;
using LormeDor.Program.ExcelParser.Models;

namespace LormeDor.Program.ExcelParser
{
    public class ApiClient
    {
        private readonly HttpClientHandler _clientHandler;
        private readonly HttpClient _httpClient;

        public ApiClient()
        {
            _clientHandler = new HttpClientHandler();
            _httpClient = new HttpClient(_clientHandler);
            // The relative paths used below are resolved against this base, so a path segment in
            // the setting is kept only if it ends with a slash.
            _httpClient.BaseAddress = new Uri(Properties.Settings.Default.IikoServerURL);
        }

        /// <summary>
        /// Returns the response body as the key, or null when the request throws, the status is not
        /// a success or the body is empty.
        /// </summary>
        public async Task<string> GetToken()
        {
            var token = string.Empty;

            try
            {
                var response = await _httpClient.GetAsync("resto/api/auth?login="
                                                          + Properties.Settings.Default.IikoLogin
                                                          + "&pass="
                                                          + Properties.Settings.Default.IikoSHA1Password);
                // A non-success status throws here and is caught below, leaving token empty so the
                // method returns null.
                response.EnsureSuccessStatusCode();
                token = await response.Content.ReadAsStringAsync();
            }
            catch (HttpRequestException ex)
            {
                Logger.Current.LogError(ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Current.LogError(ex.Message);
            }

            // Both failure and an empty body become null, which the other methods treat as having
            // no key.
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            else
            {
                Logger.Current.LogInfo("Token has been received!");
                return token;
            }
        }

        /// <summary>
        /// With a null key no request is sent; a non-success logout status is not logged.
        /// </summary>
        public async Task ReleaseToken(string token)
        {
            if (token == null)
            {
                Logger.Current.LogError("Failed to get token, see error messages above!");
                return;
            }

            try
            {
                var response = await _httpClient.GetAsync("resto/api/logout?key=" + token);

                if (response.IsSuccessStatusCode)
                {
                    Logger.Current.LogInfo("Token was released");
                }
            }
            catch (HttpRequestException ex)
            {
                Logger.Current.LogError(ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Current.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Returns the IncomingDocumentNumber of the matching invoice, or null on a missing key,
        /// error status, exception or absent document.
        /// </summary>
        public async Task<string> GetIncomingInvoice(string incomingInvoiceNumber, string token)
        {
            if (token == null)
            {
                Logger.Current.LogError("Failed to get token, see error messages above!");
                return null;
            }

            IncomingInvoiceDtoes incomingInvoices = null;

            try
            {
                // The number is escaped so spaces or '&' cannot break the query; the range runs
                // from a fixed start to today as yyyy-MM-dd.
                var response = await _httpClient.GetAsync("resto/api/documents/export/incomingInvoice/byNumber?key="
                                                          + token
                                                          + "&number="
                                                          + Uri.EscapeDataString(incomingInvoiceNumber)
                                                          + "&from=2022-01-01&to="
                                                          + DateTime.Now.ToString("yyyy-MM-dd")
                                                          + "&currentYear=false");
                var stream = await response.Content.ReadAsStreamAsync();
                // Skipping deserialization on an error status leaves incomingInvoices null, so
                // null is returned.
                if (stream != null && response.IsSuccessStatusCode)
                {
                    var xmlSerializer = new XmlSerializer(typeof(IncomingInvoiceDtoes));
                    incomingInvoices = xmlSerializer.Deserialize(stream) as IncomingInvoiceDtoes;
                }

                return incomingInvoices?.Document?.IncomingDocumentNumber;
            }
            catch (HttpRequestException ex)
            {
                Logger.Current.LogError(ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Current.LogError(ex.Message);
            }

            // Reached only after a caught exception.
            return null;
        }
    }
}

/*
 * Sends an e-mail by posting the SendMailModel as JSON to api/Mail/sendMail and returning the
 * ServiceResponse the server sends back.
 */
using CoreCommon;
using SoldeLor.Shared.Notification;
using System.Net.Http.Json;

namespace SoldeLor.Client.Services.Notification
{
    public class MailService : IMailService
    {
        private readonly HttpClient _http;

        public MailService(HttpClient http)
        {
            _http = http;
        }

        public async Task<ServiceResponse<bool>> SendEmail(SendMailModel request)
        {
            var result = await _http.PostAsJsonAsync("api/Mail/sendMail", request);
            // The status code is not checked, so the body is parsed as the result whatever status
            // the server returns.
            return await result.Content.ReadFromJsonAsync<ServiceResponse<bool>>();
        }
    }
}

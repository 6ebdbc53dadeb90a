/*
 * Sends the account requests to api/auth and hands back the server's ServiceResponse, whatever
 * the status code; a reply without a body (e.g. 401 when not signed in) becomes a failure.
 */
using CoreCommon;
using SoldeLor.Shared.GE.DTO;
using System.Net.Http.Json;

namespace SoldeLor.Client.Services.AuthService;

public class AuthService : IAuthService
{
    private readonly HttpClient _http;

    public AuthService(HttpClient http)
    {
        _http = http;
    }

    public Task<ServiceResponse<int>> Register(UserRegister request) => Post<int>("api/auth/register", request);

    /// <summary>
    /// EscapeDataString keeps a token containing characters such as '/' or '+' in a single path
    /// segment. This is the only call sent as a GET; the others go through Post.
    /// </summary>
    public async Task<ServiceResponse<bool>> Verify(string token) =>
        await Read<bool>(await _http.GetAsync($"api/auth/verify/{Uri.EscapeDataString(token)}"));

    /// <summary>
    /// The token string in Data is only handed back here; storing it under "authToken" is left to
    /// the caller.
    /// </summary>
    public Task<ServiceResponse<string>> Login(UserLogin request) => Post<string>("api/auth/login", request);

    public Task<ServiceResponse<bool>> ForgotPassword(UserForgotPassword request) => Post<bool>("api/auth/forgot-password", request);

    public Task<ServiceResponse<bool>> ResetPassword(UserResetPassword request) => Post<bool>("api/auth/reset-password", request);

    public Task<ServiceResponse<bool>> ChangePassword(UserChangePassword request) => Post<bool>("api/auth/change-password", request);

    public Task<ServiceResponse<bool>> AssignPassword(UserAssignPassword request) => Post<bool>("api/auth/assign-password", request);

    /// <summary>
    /// The request is typed object, and System.Text.Json writes a value declared as object with its
    /// runtime type, so every property of the DTO is sent.
    /// </summary>
    private async Task<ServiceResponse<T>> Post<T>(string url, object request) =>
        await Read<T>(await _http.PostAsJsonAsync(url, request));

    private static async Task<ServiceResponse<T>> Read<T>(HttpResponseMessage response)
    {
        // The status code is never checked: a 400 with a ServiceResponse body is returned as the
        // server wrote it. Only a body whose length is known to be 0 takes this branch; e.g. an
        // empty 401 gives Success false with Message "Unauthorized". A null ContentLength falls
        // through to deserialization.
        if (response.Content.Headers.ContentLength == 0)
            return new ServiceResponse<T> { Success = false, Message = response.ReasonPhrase ?? response.StatusCode.ToString() };
        // A body holding JSON null deserializes to null and becomes a failure with an empty
        // Message.
        return await response.Content.ReadFromJsonAsync<ServiceResponse<T>>() ?? new ServiceResponse<T> { Success = false };
    }
}

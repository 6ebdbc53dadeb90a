/*
 * Logs a form opening by posting the form name to api/ge/LogUsuarioForma, both in the path and as
 * the JSON body. The reply is ignored.
 */
using SoldeLor.Shared.GE;
using System.Net.Http.Json;

namespace SoldeLor.Client.Services.GE;
public class LogUsuarioFormaService : ILogUsuarioFormaService
{
    private readonly HttpClient _http;
    public List<LogUsuarioForma> Records { get; set; } = new List<LogUsuarioForma>();

    public LogUsuarioFormaService(HttpClient http)
    {
        _http = http;
    }
    public async Task AddRecord(string form)
    {
        await _http.PostAsJsonAsync($"api/ge/LogUsuarioForma/{form}", form);
    }
}

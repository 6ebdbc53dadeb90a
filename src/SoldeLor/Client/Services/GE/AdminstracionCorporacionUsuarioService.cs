/*
 * Keeps an in-memory list of AdminstracionCorporacionUsuario records in step with the
 * api/ge/adminstracioncorporacionusuario endpoint. Every read replaces Records with the list the
 * server sends. Every add, update or delete sends the change, takes the list in the reply and then
 * reloads through GetRecords, so Records ends up holding the whole set, not just the changed item.
 */
using CoreCommon;
using SoldeLor.Shared.GE;
using System.Net.Http.Json;

namespace SoldeLor.Client.Services.GE;

public class AdminstracionCorporacionUsuarioService : IAdminstracionCorporacionUsuarioService
{
	private readonly HttpClient _http;
	/// <summary>
	/// Starts empty so pages can bind to it before the first load. GetRecord and GetRecords both
	/// overwrite it, so whichever call finished last decides its contents.
	/// </summary>
	public List<AdminstracionCorporacionUsuario> Records { get; set; } = new List<AdminstracionCorporacionUsuario>();

	public AdminstracionCorporacionUsuarioService(HttpClient http)
	{
		_http = http;
	}

	public async Task GetRecords()
	{
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<AdminstracionCorporacionUsuario>>>("api/ge/adminstracioncorporacionusuario");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task GetRecord(int key)
	{
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<AdminstracionCorporacionUsuario>>>($"api/ge/adminstracioncorporacionusuario/{key}");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task AddRecord(AdminstracionCorporacionUsuario record)
	{
		var result = await _http.PostAsJsonAsync("api/ge/adminstracioncorporacionusuario", record);
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<AdminstracionCorporacionUsuario>>>();
		// A reply with Success false is turned into an exception carrying the server message, and
		// Records is left as it was.
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
        if (response != null)
            Records = response.Data;
        await GetRecords();
	}

	public async Task UpdateRecord(AdminstracionCorporacionUsuario record)
	{
		var result = await _http.PutAsJsonAsync("api/ge/adminstracioncorporacionusuario", record);
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<AdminstracionCorporacionUsuario>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
		Records = response!.Data!;
		await GetRecords();
	}

	public async Task DeleteRecord(int key)
	{
		var result = await _http.DeleteAsync($"api/ge/adminstracioncorporacionusuario/{key}");
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<AdminstracionCorporacionUsuario>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
		Records = response!.Data!;
		await GetRecords();
	}
}

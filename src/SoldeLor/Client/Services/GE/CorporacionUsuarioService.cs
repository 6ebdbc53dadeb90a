/*
 * Holds the client-side list of CorporacionUsuario records and loads or changes it through the
 * api/ge/corporacionusuario endpoint. Reads assign the server's list to Records only when the
 * reply carries data, so a reply without data keeps the old list. Writes send the record, take the
 * returned list and then call GetRecords, so after any write Records holds the full, unfiltered
 * list.
 */
using CoreCommon;
using SoldeLor.Shared.GE;
using System.Net.Http.Json;

namespace SoldeLor.Client.Services.GE;

public class CorporacionUsuarioService : ICorporacionUsuarioService
{
	private readonly HttpClient _http;
	public List<CorporacionUsuario> Records { get; set; } = new List<CorporacionUsuario>();

	public CorporacionUsuarioService(HttpClient http)
	{
		_http = http;
	}

	public async Task GetRecords()
	{
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<CorporacionUsuario>>>("api/ge/corporacionusuario");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task GetRecordsAccessibleByUser()
	{
		// Loads only the records the server returns for the signed-in user. The reload that
		// follows any later write drops this filter.
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<CorporacionUsuario>>>("api/ge/corporacionusuario/GetRecordsAccessibleByUser");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task GetRecord(int key)
	{
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<CorporacionUsuario>>>($"api/ge/corporacionusuario/{key}");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task AddRecord(CorporacionUsuario record)
	{
		var result = await _http.PostAsJsonAsync("api/ge/corporacionusuario", record);
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<CorporacionUsuario>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
        if (response != null)
            Records = response.Data;
        await GetRecords();
	}

	public async Task UpdateRecord(CorporacionUsuario record)
	{
		var result = await _http.PutAsJsonAsync("api/ge/corporacionusuario", record);
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<CorporacionUsuario>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
		// This reads the reply without a null check, so it depends on the server always sending a
		// ServiceResponse body with data.
		Records = response!.Data!;
		await GetRecords();
	}

	public async Task DeleteRecord(int key)
	{
		var result = await _http.DeleteAsync($"api/ge/corporacionusuario/{key}");
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<CorporacionUsuario>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
		Records = response!.Data!;
		await GetRecords();
	}
}

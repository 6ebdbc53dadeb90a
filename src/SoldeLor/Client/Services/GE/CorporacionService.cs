/*
 * Caches Corporacion records on the client and keeps them in step with the api/ge/corporacion
 * endpoint. GetRecords loads every record, GetRecordsAccessibleByUser loads the user-specific list
 * and GetRecord loads the reply for one key. Each of these replaces Records, so whichever ran last
 * decides what pages see. Add, update and delete send the change and then reload through
 * GetRecords, which brings back the full list even after a user-filtered load.
 */
using CoreCommon;
using SoldeLor.Shared.GE;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;

namespace SoldeLor.Client.Services.GE;

public class CorporacionService : ICorporacionService
{
	private readonly HttpClient _http;
	public List<Corporacion> Records { get; set; } = new List<Corporacion>();

	public CorporacionService(HttpClient http)
	{
		_http = http;
	}

	public async Task GetRecords()
	{
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<Corporacion>>>("api/ge/corporacion");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task GetRecordsAccessibleByUser()
	{
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<Corporacion>>>("api/ge/corporacion/GetRecordsAccessibleByUser");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task GetRecord(string key)
	{
		// The string key goes into the URL path as given, so key A1 requests
		// api/ge/corporacion/A1.
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<Corporacion>>>($"api/ge/corporacion/{key}");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task AddRecord(Corporacion record)
	{
		var result = await _http.PostAsJsonAsync("api/ge/corporacion", record);
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<Corporacion>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
        if (response != null)
            Records = response.Data;
        await GetRecords();
	}

	public async Task UpdateRecord(Corporacion record)
	{
		var result = await _http.PutAsJsonAsync("api/ge/corporacion", record);
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<Corporacion>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
		// Update expects the server to always send a ServiceResponse body. Its list stays in
		// Records only until the GetRecords call below returns data.
		Records = response!.Data!;
		await GetRecords();
	}

	public async Task DeleteRecord(string key)
	{
		var result = await _http.DeleteAsync($"api/ge/corporacion/{key}");
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<Corporacion>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
		Records = response!.Data!;
		await GetRecords();
	}
}

/*
 * Keeps the browser's list of Empresa records in step with the api/ge/empresa endpoint. Loading
 * all records, only the user's records or the records for one key each replaces Records outright.
 * Every add, update or delete sends the change and then reloads the whole list with GetRecords.
 */
using CoreCommon;
using SoldeLor.Shared.GE;
using System.Net.Http.Json;

namespace SoldeLor.Client.Services.GE;

public class EmpresaService : IEmpresaService
{
	private readonly HttpClient _http;
	/// <summary>
	/// Shared state that pages read after awaiting a load or write call. It is replaced, never
	/// merged.
	/// </summary>
	public List<Empresa> Records { get; set; } = new List<Empresa>();

	public EmpresaService(HttpClient http)
	{
		_http = http;
	}

	public async Task GetRecords()
	{
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<Empresa>>>("api/ge/empresa");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task GetRecordsAccessibleByUser()
	{
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<Empresa>>>("api/ge/empresa/GetRecordsAccessibleByUser");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task GetRecord(string key)
	{
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<Empresa>>>($"api/ge/empresa/{key}");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task AddRecord(Empresa record)
	{
		// PostAsJsonAsync does not throw on an error status, so a failed add is detected only
		// through the Success flag in the body.
		var result = await _http.PostAsJsonAsync("api/ge/empresa", record);
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<Empresa>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
        if (response != null)
            Records = response.Data;
        await GetRecords();
	}

	public async Task UpdateRecord(Empresa record)
	{
		var result = await _http.PutAsJsonAsync("api/ge/empresa", record);
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<Empresa>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
		Records = response!.Data!;
		await GetRecords();
	}

	public async Task DeleteRecord(string key)
	{
		var result = await _http.DeleteAsync($"api/ge/empresa/{key}");
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<Empresa>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
		Records = response!.Data!;
		await GetRecords();
	}
}

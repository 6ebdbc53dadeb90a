/*
 * Manages the client copy of EmpresaUsuario records through the api/ge/empresausuario endpoint.
 * GetRecords, GetRecordsAccessibleByUser and GetRecord each swap Records for the list the server
 * sends when that list holds data. Writes send the record or integer key, take the list in the
 * reply and finish with GetRecords, so callers should await the write before reading Records.
 */
using CoreCommon;
using SoldeLor.Shared.GE;
using System.Net.Http.Json;

namespace SoldeLor.Client.Services.GE;

public class EmpresaUsuarioService : IEmpresaUsuarioService
{
	private readonly HttpClient _http;
	public List<EmpresaUsuario> Records { get; set; } = new List<EmpresaUsuario>();

	public EmpresaUsuarioService(HttpClient http)
	{
		_http = http;
	}

	public async Task GetRecords()
	{
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<EmpresaUsuario>>>("api/ge/empresausuario");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task GetRecordsAccessibleByUser()
	{
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<EmpresaUsuario>>>("api/ge/empresausuario/GetRecordsAccessibleByUser");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task GetRecord(int key)
	{
		// Even a single-key fetch fills Records with a list. For key 7, Records holds only what
		// api/ge/empresausuario/7 returns, until the next load replaces it.
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<EmpresaUsuario>>>($"api/ge/empresausuario/{key}");
		if (result != null && result.Data != null)
			Records = result.Data;
	}

	public async Task AddRecord(EmpresaUsuario record)
	{
		var result = await _http.PostAsJsonAsync("api/ge/empresausuario", record);
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<EmpresaUsuario>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
        if (response != null)
            Records = response.Data;
        await GetRecords();
	}

	public async Task UpdateRecord(EmpresaUsuario record)
	{
		var result = await _http.PutAsJsonAsync("api/ge/empresausuario", record);
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<EmpresaUsuario>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
		Records = response!.Data!;
		await GetRecords();
	}

	public async Task DeleteRecord(int key)
	{
		// The integer key is written straight into the path, so deleting key 7 sends DELETE
		// api/ge/empresausuario/7.
		var result = await _http.DeleteAsync($"api/ge/empresausuario/{key}");
		var response = await result.Content.ReadFromJsonAsync<ServiceResponse<List<EmpresaUsuario>>>();
		if (response != null && !response.Success)
		{
			throw new Exception(response.Message);
		}
		Records = response!.Data!;
		await GetRecords();
	}
}

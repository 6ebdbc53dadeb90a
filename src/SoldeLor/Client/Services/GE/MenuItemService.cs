/*
 * Loads the sidebar menu of the signed-in user from api/menuitem/GetWebMenu into Records.
 */
using CoreCommon;
using SoldeLor.Shared.DTO;
using System.Net.Http.Json;

namespace SoldeLor.Client.Services.GE;

public class MenuItemService : IMenuItemService
{
	private readonly HttpClient _http;
	public List<MenuItem> Records { get; set; } = new List<MenuItem>();

	public MenuItemService(HttpClient http)
	{
		_http = http;
	}

	public async Task GetWebMenu()
	{
		var result = await _http.GetFromJsonAsync<ServiceResponse<List<MenuItem>>>("api/menuitem/GetWebMenu");
		if (result != null && result.Data != null)
			Records = result.Data;
	}
}

/*
 * MenuItemService implements GetWebMenu by filling Records from api/menuitem/GetWebMenu.
 */
using SoldeLor.Shared.DTO;

namespace SoldeLor.Client.Services.GE;

public interface IMenuItemService
{
    List<MenuItem> Records { get; set; }
    Task GetWebMenu();
}

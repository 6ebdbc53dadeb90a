/*
 * AdminstracionCorporacionUsuario operations keyed by int; no method returns data, so Records is
 * the only member that carries any.
 */
using SoldeLor.Shared.GE;

namespace SoldeLor.Client.Services.GE;

public interface IAdminstracionCorporacionUsuarioService
{
    List<AdminstracionCorporacionUsuario> Records { get; set; }
    Task GetRecords();
    Task GetRecord(int key);
    Task AddRecord(AdminstracionCorporacionUsuario record);
    Task UpdateRecord(AdminstracionCorporacionUsuario record);
    Task DeleteRecord(int key);
}

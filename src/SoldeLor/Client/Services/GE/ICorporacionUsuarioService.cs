/*
 * CorporacionUsuario operations keyed by int; none of the Task methods returns data, leaving
 * Records as the only data member.
 */
using SoldeLor.Shared.GE;

namespace SoldeLor.Client.Services.GE;

public interface ICorporacionUsuarioService
{
    List<CorporacionUsuario> Records { get; set; }
    Task GetRecords();
    Task GetRecordsAccessibleByUser();
    Task GetRecord(int key);
    Task AddRecord(CorporacionUsuario record);
    Task UpdateRecord(CorporacionUsuario record);
    Task DeleteRecord(int key);
}

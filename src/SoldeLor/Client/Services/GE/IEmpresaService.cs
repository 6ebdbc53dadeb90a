/*
 * Empresa operations keyed by the string code; no method returns data, so Records is the only data
 * member.
 */
using SoldeLor.Shared.GE;

namespace SoldeLor.Client.Services.GE;

public interface IEmpresaService
{
    List<Empresa> Records { get; set; }
    Task GetRecords();
    Task GetRecordsAccessibleByUser();
    Task GetRecord(string key);
    Task AddRecord(Empresa record);
    Task UpdateRecord(Empresa record);
    Task DeleteRecord(string key);
}

/*
 * Corporacion operations keyed by the string code; no method returns data, so Records is the only
 * data member.
 */
using SoldeLor.Shared.GE;

namespace SoldeLor.Client.Services.GE;

public interface ICorporacionService
{
    List<Corporacion> Records { get; set; }
    Task GetRecords();
    Task GetRecordsAccessibleByUser();
    Task GetRecord(string key);
    Task AddRecord(Corporacion record);
    Task UpdateRecord(Corporacion record);
    Task DeleteRecord(string key);
}

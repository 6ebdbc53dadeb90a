/*
 * Adds a LogUsuarioForma from just a form name; Records holds such entries.
 */
using SoldeLor.Shared.GE;

namespace SoldeLor.Client.Services.GE;

public interface ILogUsuarioFormaService
{
    List<LogUsuarioForma> Records { get; set; }
    Task AddRecord(string form);
}

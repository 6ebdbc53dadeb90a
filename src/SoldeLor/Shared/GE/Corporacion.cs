/*
 * A corporación: its string code, on which the client services key, and its name.
 */
namespace SoldeLor.Shared.GE;

public class Corporacion
{
    public string CodigoCorporacion { get; set; } = string.Empty;
    public string Nombre { get; set; } = string.Empty;
}

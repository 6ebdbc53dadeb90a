/*
 * An empresa: its string code, its name and the code of its corporación.
 */
namespace SoldeLor.Shared.GE;

public class Empresa
{
    public string CodigoEmpresa { get; set; } = string.Empty;
    public string CodigoCorporacion { get; set; } = string.Empty;
    public string Nombre { get; set; } = string.Empty;
}

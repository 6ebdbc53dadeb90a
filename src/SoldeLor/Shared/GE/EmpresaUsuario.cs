namespace SoldeLor.Shared.GE;

/// <summary>Gives a user access to an empresa.</summary>
public class EmpresaUsuario
{
    public int IdEmpresaUsuario { get; set; }
    public int IdUsuario { get; set; }
    public string CodigoEmpresa { get; set; } = string.Empty;
}

namespace SoldeLor.Shared.GE;

/// <summary>Makes a user an administrator of a corporación.</summary>
public class AdminstracionCorporacionUsuario
{
    public int IdAdminstracionCorporacionUsuario { get; set; }
    public int IdUsuario { get; set; }
    public string CodigoCorporacion { get; set; } = string.Empty;
}

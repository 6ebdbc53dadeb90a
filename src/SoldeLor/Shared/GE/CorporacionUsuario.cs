namespace SoldeLor.Shared.GE;

/// <summary>Gives a user access to a corporación.</summary>
public class CorporacionUsuario
{
    public int IdCorporacionUsuario { get; set; }
    public int IdUsuario { get; set; }
    public string CodigoCorporacion { get; set; } = string.Empty;
}

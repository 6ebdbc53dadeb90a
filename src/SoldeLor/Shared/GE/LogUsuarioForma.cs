namespace SoldeLor.Shared.GE;

/// <summary>One visit of a user to a form.</summary>
public class LogUsuarioForma
{
    public int IdLogUsuarioForma { get; set; }
    public int IdUsuario { get; set; }
    public string Forma { get; set; } = string.Empty;
    public DateTime Fecha { get; set; }
}

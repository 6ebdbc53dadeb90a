namespace SoldeLor.Shared.DTO;

/// <summary>One entry of the sidebar menu; Padre holds the parent's CodigoMenuItem, null at the root.</summary>
public class MenuItem
{
    public string CodigoMenuItem { get; set; } = string.Empty;
    public string? Padre { get; set; }
    public string Titulo { get; set; } = string.Empty;
    public string? Url { get; set; }
}

using System.ComponentModel.DataAnnotations;

namespace SoldeLor.Shared.GE.DTO;

public class UserForgotPassword
{
    [Required(ErrorMessage = "El correo electrónico es obligatorio."), EmailAddress(ErrorMessage = "El correo electrónico no es válido.")]
    public string Email { get; set; } = string.Empty;

    /// <summary>The client's base address; the reset link is built on it.</summary>
    public string URL { get; set; } = string.Empty;
}

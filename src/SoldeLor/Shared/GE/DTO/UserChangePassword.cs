/*
 * Form model for changing a password: the old and new passwords are required and the confirmation
 * must equal the new one. No annotation compares the new password with the old.
 */
using System.ComponentModel.DataAnnotations;

namespace SoldeLor.Shared.GE.DTO;

public class UserChangePassword
{
    [Required(ErrorMessage = "La contraseña anterior es obligatoria.")]
    public string OldPassword { get; set; } = string.Empty;

    [Required(ErrorMessage = "La contraseña es obligatoria.")]
    public string Password { get; set; } = string.Empty;

    [Compare(nameof(Password), ErrorMessage = "Las contraseñas no coinciden.")]
    public string ConfirmPassword { get; set; } = string.Empty;
}

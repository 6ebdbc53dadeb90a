// Part of the stand-in for the API server: the account endpoints under api/auth.
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using SoldeLor.Shared.GE.DTO;

namespace Stubs.Server;

public static class AuthEndpoints
{
    private const string Mismatch = "Las contraseñas no coinciden.";

    public static void MapAuth(this WebApplication app)
    {
        var auth = app.MapGroup("api/auth");

        auth.MapPost("register", (UserRegister req, Store store, Mailer mailer) =>
        {
            if (!System.Net.Mail.MailAddress.TryCreate(req.Email, out _)) return Reply.Fail<int>("El correo electrónico no es válido.");
            if (req.Password != req.ConfirmPassword) return Reply.Fail<int>(Mismatch);
            User user;
            lock (store)
            {
                if (Find(store, req.Email) != null) return Reply.Fail<int>("El usuario ya existe.");
                user = new User { Id = store.Users.Count + 1, Email = req.Email, VerificationToken = NewToken() };
                SetPassword(user, req.Password);
                store.Users.Add(user);
            }
            var link = $"{req.URL}verify/{user.VerificationToken}";
            mailer.Send(user.Email, "Verifique su cuenta", $"Para verificar su cuenta abra <a href=\"{link}\">{link}</a>");
            return Reply.Ok(user.Id, "Usuario registrado. Revise su correo para verificar la cuenta.");
        });

        auth.MapGet("verify/{token}", (string token, Store store) =>
        {
            lock (store)
            {
                var user = store.Users.FirstOrDefault(u => u.VerificationToken == token);
                if (user == null) return Reply.Fail<bool>("El enlace de verificación no es válido o ya fue usado.");
                user.Verified = true;
                user.VerificationToken = null;
                return Reply.Ok(true, "Su cuenta ha sido verificada.");
            }
        });

        auth.MapPost("login", (UserLogin req, Store store, SymmetricSecurityKey key) =>
        {
            User? user;
            lock (store) user = Find(store, req.Email);
            if (user == null) return Reply.Fail<string>("Usuario no encontrado.");
            if (!CheckPassword(user, req.Password)) return Reply.Fail<string>("Contraseña incorrecta.");
            if (!user.Verified) return Reply.Fail<string>("Su cuenta no ha sido verificada.");
            var token = new JwtSecurityToken(
                claims: [new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()), new Claim(ClaimTypes.Name, user.Email)],
                expires: DateTime.UtcNow.AddDays(1),
                signingCredentials: new SigningCredentials(key, SecurityAlgorithms.HmacSha512));
            return Reply.Ok(new JwtSecurityTokenHandler().WriteToken(token));
        });

        auth.MapPost("forgot-password", (UserForgotPassword req, Store store, Mailer mailer) =>
        {
            User? user;
            lock (store)
            {
                user = Find(store, req.Email);
                if (user == null) return Reply.Fail<bool>("Usuario no encontrado.");
                user.ResetToken = NewToken();
            }
            var link = $"{req.URL}reset-password/{user.ResetToken}";
            mailer.Send(user.Email, "Restablecer contraseña", $"Para restablecer su contraseña abra <a href=\"{link}\">{link}</a>");
            return Reply.Ok(true, "Se ha enviado un correo electrónico con el enlace para restablecer su contraseña.");
        });

        auth.MapPost("reset-password", (UserResetPassword req, Store store) =>
        {
            if (req.Password != req.ConfirmPassword) return Reply.Fail<bool>(Mismatch);
            lock (store)
            {
                var user = store.Users.FirstOrDefault(u => u.ResetToken != null && u.ResetToken == req.Token);
                if (user == null) return Reply.Fail<bool>("El enlace para restablecer la contraseña no es válido o ya fue usado.");
                SetPassword(user, req.Password);
                user.ResetToken = null;
            }
            return Reply.Ok(true, "Su contraseña ha sido restablecida.");
        });

        auth.MapPost("change-password", (UserChangePassword req, ClaimsPrincipal principal, Store store) =>
        {
            if (req.Password != req.ConfirmPassword) return Reply.Fail<bool>(Mismatch);
            lock (store)
            {
                var user = store.Users.FirstOrDefault(u => u.Id == principal.UserId());
                if (user == null) return Reply.Fail<bool>("Usuario no encontrado.");
                if (!CheckPassword(user, req.OldPassword)) return Reply.Fail<bool>("La contraseña anterior es incorrecta.");
                SetPassword(user, req.Password);
            }
            return Reply.Ok(true, "Su contraseña ha sido cambiada.");
        }).RequireAuthorization();

        auth.MapPost("assign-password", (UserAssignPassword req, ClaimsPrincipal principal, Store store) =>
        {
            if (req.Password != req.ConfirmPassword) return Reply.Fail<bool>(Mismatch);
            lock (store)
            {
                var user = store.Users.FirstOrDefault(u => u.Id == principal.UserId());
                if (user == null || !string.Equals(user.Email, req.Email, StringComparison.OrdinalIgnoreCase))
                    return Reply.Fail<bool>("Solo puede asignar la contraseña de su propia cuenta.");
                SetPassword(user, req.Password);
            }
            return Reply.Ok(true, "La contraseña ha sido asignada.");
        }).RequireAuthorization();
    }

    private static User? Find(Store store, string email) =>
        store.Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

    private static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32));

    private static byte[] Derive(string password, byte[] salt) =>
        Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 100_000, HashAlgorithmName.SHA512, 64);

    private static void SetPassword(User user, string password)
    {
        user.Salt = RandomNumberGenerator.GetBytes(16);
        user.Hash = Derive(password, user.Salt);
    }

    private static bool CheckPassword(User user, string password) =>
        CryptographicOperations.FixedTimeEquals(Derive(password, user.Salt), user.Hash);
}

// Part of the stand-in for the API server: the in-memory store, the reply helpers and the mailer.
using System.Net.Mail;
using System.Net.Mime;
using System.Security.Claims;
using System.Text;
using CoreCommon;
using SoldeLor.Shared.GE;

namespace Stubs.Server;

public class User
{
    public int Id { get; set; }
    public string Email { get; set; } = "";
    public byte[] Salt { get; set; } = [];
    public byte[] Hash { get; set; } = [];
    public bool Verified { get; set; }
    public string? VerificationToken { get; set; }
    public string? ResetToken { get; set; }
}

/// <summary>Everything the server keeps, for as long as it runs; callers lock on the store.</summary>
public class Store
{
    public List<User> Users { get; } = [];
    public List<Corporacion> Corporaciones { get; } = [];
    public List<Empresa> Empresas { get; } = [];
    public List<CorporacionUsuario> CorporacionUsuarios { get; } = [];
    public List<EmpresaUsuario> EmpresaUsuarios { get; } = [];
    public List<AdminstracionCorporacionUsuario> AdminstracionCorporacionUsuarios { get; } = [];
    public List<LogUsuarioForma> Logs { get; } = [];
}

public static class Reply
{
    public static IResult Ok<T>(T data, string message = "") => Results.Ok(new ServiceResponse<T> { Data = data, Message = message });

    public static IResult Fail<T>(string message, T? data = default) =>
        Results.BadRequest(new ServiceResponse<T> { Data = data, Success = false, Message = message });

    public static int UserId(this ClaimsPrincipal user) => int.Parse(user.FindFirstValue(ClaimTypes.NameIdentifier)!);
}

/// <summary>Drops every mail as an .eml file into the pickup folder.</summary>
public class Mailer
{
    private readonly string _dir;
    private readonly string _from;

    public Mailer(IConfiguration config, IHostEnvironment env)
    {
        _dir = Path.GetFullPath(config["Mail:PickupDirectory"] ?? "mail", env.ContentRootPath);
        Directory.CreateDirectory(_dir);
        _from = config["Mail:From"] ?? "no-reply@localhost";
    }

    public void Send(string to, string subject, string body)
    {
        using var smtp = new SmtpClient
        {
            DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory,
            PickupDirectoryLocation = _dir,
        };
        // UTF-8 sent as 8bit keeps the body (and its links) readable in the .eml file.
        using var message = new MailMessage(_from, to, subject, body)
        {
            IsBodyHtml = true,
            BodyEncoding = Encoding.UTF8,
            SubjectEncoding = Encoding.UTF8,
            BodyTransferEncoding = TransferEncoding.EightBit,
        };
        smtp.Send(message);
    }
}

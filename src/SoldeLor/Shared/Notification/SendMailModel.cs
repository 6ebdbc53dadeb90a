/*
 * Recipient, subject and body of a mail passed to IMailService.SendEmail.
 */
namespace SoldeLor.Shared.Notification;

public class SendMailModel
{
    public string To { get; set; } = string.Empty;
    public string Subject { get; set; } = string.Empty;
    public string Body { get; set; } = string.Empty;
}

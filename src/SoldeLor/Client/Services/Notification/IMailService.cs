/*
 * A single call that takes a SendMailModel and answers with a ServiceResponse<bool>.
 */
using CoreCommon;
using SoldeLor.Shared.Notification;

namespace SoldeLor.Client.Services.Notification
{
    public interface IMailService
    {
        Task<ServiceResponse<bool>> SendEmail(SendMailModel request);
    }
}

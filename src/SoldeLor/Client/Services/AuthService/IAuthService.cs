/*
 * The account operations the pages call, each answering with a ServiceResponse; AuthService
 * implements them over api/auth.
 */
using CoreCommon;
using SoldeLor.Shared.GE.DTO;

namespace SoldeLor.Client.Services.AuthService;

public interface IAuthService
{
    Task<ServiceResponse<int>> Register(UserRegister request);
    Task<ServiceResponse<bool>> Verify(string token);
    Task<ServiceResponse<string>> Login(UserLogin request);
    Task<ServiceResponse<bool>> ForgotPassword(UserForgotPassword request);
    Task<ServiceResponse<bool>> ResetPassword(UserResetPassword request);
    Task<ServiceResponse<bool>> ChangePassword(UserChangePassword request);
    Task<ServiceResponse<bool>> AssignPassword(UserAssignPassword request);
}

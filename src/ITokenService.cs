/*
 * Contract for getting an access token through the device flow.
 */
namespace Migration.AccessTokenProvider.Services;

public interface ITokenService
{
    Task<string> RetrieveTokenDeviceFlowAsync();
}

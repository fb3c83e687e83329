using IdentityModel.Client;

namespace Migration.Authentication.OAuth;

/// <summary>
/// Runs the steps of the OAuth device sign-in flow.
/// </summary>
public interface IOAuthClient
{
    Task<DeviceAuthorizationResponse> RequestAuthorizationAsync();

    void OpenBrowser(string url);

    Task<TokenResponse> RequestTokenAsync(DeviceAuthorizationResponse authorization);
}

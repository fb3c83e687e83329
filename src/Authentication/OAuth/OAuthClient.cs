using System.Diagnostics;
using IdentityModel.Client;
using Migration.Core.Settings;

namespace Migration.Authentication.OAuth;

/// <summary>
/// Runs the device sign-in flow against the sign-in service over HTTP.
/// </summary>
public class OAuthClient : IOAuthClient
{
    private readonly HttpClient _httpClient;
    private readonly UserSection _user;

    public OAuthClient(HttpClient httpClient, UserSection user)
    {
        _httpClient = httpClient;
        _user = user;
    }

    public Task<DeviceAuthorizationResponse> RequestAuthorizationAsync() =>
        _httpClient.RequestDeviceAuthorizationAsync(new() { Address = $"{_user.Authority}/oauth/device/code", ClientId = _user.ClientId });

    public void OpenBrowser(string url) => Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });

    public async Task<TokenResponse> RequestTokenAsync(DeviceAuthorizationResponse authorization)
    {
        TokenResponse response;
        do
        {
            await Task.Delay(TimeSpan.FromSeconds(authorization.Interval)).ConfigureAwait(false);
            response = await _httpClient.RequestDeviceTokenAsync(new()
                { Address = $"{_user.Authority}/oauth/token", ClientId = _user.ClientId, DeviceCode = authorization.DeviceCode }).ConfigureAwait(false);
        }
        while (response.Error == "authorization_pending");

        return response;
    }
}

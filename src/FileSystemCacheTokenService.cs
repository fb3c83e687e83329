/*
 * Supplies an access token, reusing one cached in a file whose path comes from the migration
 * settings. RetrieveTokenDeviceFlowAsync reads that file and returns its content when it parses as
 * a JWT that has not yet expired. Otherwise it runs the OAuth device flow through the injected
 * client and writes the new token to the same file. That file is the only state shared between
 * calls.
 */
using System.IdentityModel.Tokens.Jwt;
using IdentityModel.Client;
using Migration.Authentication.OAuth;
using Migration.Core;
using Migration.Core.Services;
using Migration.Core.Settings;

namespace Migration.AccessTokenProvider.Services;

public class FileSystemCacheTokenService : ITokenService
{
    private readonly MigrationSettingsSection _settings;
    private readonly IOAuthClient _authClient;
    private FileService FileCommand { get; } = new();

    public FileSystemCacheTokenService(IOAuthClient authClient, MigrationSettingsSection settings)
    {
        _authClient = authClient;
        _settings = settings;
    }

    public async Task<string> RetrieveTokenDeviceFlowAsync()
    {
        var tokenPathAndName = GetTokenPathName();
        var tokenString = FileCommand.ReadFile(tokenPathAndName);
        string result;

        var tokenHandler = new JwtSecurityTokenHandler();
        if (tokenHandler.CanReadToken(tokenString))
        {
            var token = tokenHandler.ReadJwtToken(tokenString);

            // ValidTo is compared in UTC, so a token whose expiry is now or earlier counts as
            // expired and is replaced.
            if (token.ValidTo.ToUniversalTime() > DateTime.UtcNow)
            {
                result = tokenString;

                Log.Info("--------------------------------------------------------------------------------------------------------------");
                Log.Info("The token have been reused from cache. Token Expiration date in Local Time is {0}", token.ValidTo.ToLocalTime());
                Log.Info("--------------------------------------------------------------------------------------------------------------");
            }
            else
            {
                result = await FetchTokenAsync(tokenPathAndName).ConfigureAwait(false);

                FileCommand.WriteFile(result, tokenPathAndName);
            }
        }
        else
        {
            FileCommand.DeleteFile(tokenPathAndName);

            result = await FetchTokenAsync(tokenPathAndName).ConfigureAwait(false);

            FileCommand.WriteFile(result, tokenPathAndName);
        }

        return result;
    }

    /// <summary>
    /// Runs the device flow: it asks for a device authorization and opens the verification page
    /// only when the server returned a complete URI. It then requests the token with that
    /// authorization response and throws with the server's error text if the response is an error.
    /// </summary>
    private async Task<string> FetchTokenAsync(string tokenPathAndName)
    {
        ArgumentNullException.ThrowIfNull(tokenPathAndName);

        FileCommand.DeleteFile(tokenPathAndName);

        DeviceAuthorizationResponse deviceAuthorizationResponse = await _authClient.RequestAuthorizationAsync();

        if (deviceAuthorizationResponse.VerificationUriComplete != null)
        {
            _authClient.OpenBrowser(deviceAuthorizationResponse.VerificationUriComplete);
        }

        TokenResponse tokenResponse = await _authClient.RequestTokenAsync(deviceAuthorizationResponse);

        if (tokenResponse.IsError)
        {
            throw new InvalidOperationException(tokenResponse.Error);
        }

        // A missing access token becomes an empty string, which the caller still writes to the
        // cache. CanReadToken rejects it on the next call, so a new flow starts.
        return tokenResponse.AccessToken ?? string.Empty;
    }

    private string GetTokenPathName() => _settings.Users.SitecorePortal.TokenCachePathName;
}

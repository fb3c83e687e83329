using System.Text.Json;
using Migration.AccessTokenProvider.Services;
using Migration.Authentication.OAuth;
using Migration.Core.Settings;

var settings = JsonSerializer.Deserialize<MigrationSettingsSection>(File.ReadAllText("appsettings.json"))!;
var tokenService = new FileSystemCacheTokenService(new OAuthClient(new HttpClient(), settings.Users.SitecorePortal), settings);

Console.WriteLine(await tokenService.RetrieveTokenDeviceFlowAsync());

namespace Migration.Core.Settings;

/// <summary>
/// Settings of the migration tool, read from appsettings.json.
/// </summary>
public record MigrationSettingsSection(UsersSection Users);

public record UsersSection(UserSection SitecorePortal);

public record UserSection(string Authority, string ClientId, string TokenCachePathName);

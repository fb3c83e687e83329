namespace Migration.Core.Services;

/// <summary>
/// Reads, writes and deletes text files; a missing file reads as an empty string.
/// </summary>
public class FileService
{
    public string ReadFile(string path) => File.Exists(path) ? File.ReadAllText(path) : string.Empty;

    public void WriteFile(string content, string path) => File.WriteAllText(path, content);

    public void DeleteFile(string path) => File.Delete(path);
}

namespace DALTATIA.Models;

public sealed class ToolDefinition
{
    public string Name { get; init; } = "";
    public string Description { get; init; } = "";
    public string Category { get; init; } = "";
    /// <summary>"Utility" or "Link".</summary>
    public string Kind { get; init; } = "";
    /// <summary>"sha256", "base64" or "json" for a utility, the URL for a link.</summary>
    public string Target { get; init; } = "";
    public string Source { get; init; } = "";
}

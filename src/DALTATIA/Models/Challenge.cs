namespace DALTATIA.Models;

public sealed class Challenge
{
    public string Id { get; init; } = "";
    public string Name { get; init; } = "";
    public string Description { get; init; } = "";
    public string Difficulty { get; init; } = "";
    public string Category { get; init; } = "";
    public string Answer { get; init; } = "";
    public string Hint { get; init; } = "";
    public string Solution { get; init; } = "";
    public DateOnly Added { get; init; }
    /// <summary>The text of an artefact the player analyses, written to a file when launched.</summary>
    public string? Resource { get; init; }
    /// <summary>True for the challenge played on the local SQL lab.</summary>
    public bool Web { get; init; }
}

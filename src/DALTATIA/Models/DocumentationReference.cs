/*
 * A titled link listed among a lab's documentation references.
 */
namespace DALTATIA.Models;

public sealed class DocumentationReference
{
    public string Title { get; init; } = "";
    public string Url { get; init; } = "";
}

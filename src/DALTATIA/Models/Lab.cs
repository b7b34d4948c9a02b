/*
 * One lab's texts and metadata, from theory through detection, prevention and correction to its
 * exercise, with documentation references and their date.
 */
namespace DALTATIA.Models;

public sealed class Lab
{
    public string Name { get; init; } = "";
    public string Description { get; init; } = "";
    public string Difficulty { get; init; } = "";
    public string Category { get; init; } = "";
    public string Platforms { get; init; } = "";
    public string MitreId { get; init; } = "";
    public string Theory { get; init; } = "";
    public string Detection { get; init; } = "";
    public string Prevention { get; init; } = "";
    public string Correction { get; init; } = "";
    public string Exercise { get; init; } = "";
    public string DocumentationDate { get; init; } = "";
    /// <summary>
    /// Starts as an empty list when the data gives none.
    /// </summary>
    public List<DocumentationReference> References { get; init; } = [];
}

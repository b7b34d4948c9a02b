/*
 * Holds the challenges and labs that a catalogue service loads.
 */
namespace DALTATIA.Models;

public sealed class Catalog
{
    public List<Challenge> Challenges { get; init; } = [];
    public List<Lab> Labs { get; init; } = [];
}

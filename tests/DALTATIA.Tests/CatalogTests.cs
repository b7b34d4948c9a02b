/*
 * Loads the shipped catalogue and checks that it has labs, exactly one web challenge, a challenge
 * with a resource and a challenge with neither.
 */
using DALTATIA.Services;

namespace DALTATIA.Tests;

public class CatalogTests
{
    [Fact]
    public void ShippedCatalogueLoadsAndPassesItsChecks()
    {
        var catalog = new EmbeddedCatalogService().Load();
        Assert.NotEmpty(catalog.Labs);
        Assert.Single(catalog.Challenges, c => c.Web);
        Assert.Contains(catalog.Challenges, c => !string.IsNullOrEmpty(c.Resource));
        Assert.Contains(catalog.Challenges, c => !c.Web && string.IsNullOrEmpty(c.Resource));
    }
}

/*
 * Abstracts where the catalogue of challenges and labs comes from.
 */
using DALTATIA.Models;

namespace DALTATIA.Services;

public interface ICatalogService
{
    Catalog Load();
}

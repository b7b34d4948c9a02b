/*
 * Applies a light or dark theme with the given accent.
 */
namespace DALTATIA.Services;

public interface IThemeService
{
    void Apply(bool isDark, string accent);
}

/*
 * Builds a map from resource key to hex colour for the chosen light or dark mode and accent. Each
 * colour becomes a frozen brush stored into the application resources, replacing the previous
 * entry under the same key.
 */
using System.Windows;
using System.Windows.Media;

namespace DALTATIA.Services;

/// <summary>Applies appearance settings by replacing the application's brush resources.</summary>
public sealed class ThemeService : IThemeService
{
    public void Apply(bool isDark, string accent)
    {
        // Any accent other than "Pink" or "Purple", null included, falls to the blue arms;
        // ButtonBrush and HoverBrush ignore isDark.
        var palette=new Dictionary<string,string>{["WindowBrush"]=isDark?"#0C111B":"#F3F5FA",["SidebarBrush"]=isDark?"#101827":"#E8ECF4",["CardBrush"]=isDark?"#151F2E":"#FFFFFF",["InputBrush"]=isDark?"#182536":"#FFFFFF",["TextBrush"]=isDark?"#E3EAF6":"#172033",["BorderBrush"]=isDark?"#44536A":"#A5B0C2",["AccentBrush"]=accent switch{"Pink"=>isDark?"#FF8DC3":"#A61B62","Purple"=>isDark?"#C5A3FF":"#6932AD",_=>isDark?"#78BBFF":"#1458A5"},["ButtonBrush"]=accent switch{"Pink"=>"#A61B62","Purple"=>"#6932AD",_=>"#1458A5"},["ButtonTextBrush"]="#FFFFFF",["HoverBrush"]=accent switch{"Pink"=>"#852052","Purple"=>"#532B87",_=>"#174982"},["SelectedBrush"]=accent switch{"Pink"=>isDark?"#502439":"#F9D9EA","Purple"=>isDark?"#382650":"#E8DDF9",_=>isDark?"#203D5A":"#D7E8FA"}};
        // Each "#RRGGBB" string is parsed to a Color, and freezing makes the brush immutable
        // before it is shared through the resources.
        foreach(var item in palette){var b=new SolidColorBrush((Color)ColorConverter.ConvertFromString(item.Value));b.Freeze();Application.Current.Resources[item.Key]=b;}
    }
}

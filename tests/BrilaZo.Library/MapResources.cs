using System.Collections;
using System.Globalization;
using System.Resources;

/// <summary>
/// A ResourceManager over a dictionary of strings.
/// </summary>
sealed class MapResources : ResourceManager
{
    readonly IDictionary map;

    public MapResources(IDictionary map) { this.map = map; }

    public override string GetString(string name, CultureInfo culture) => map[name] as string;
}

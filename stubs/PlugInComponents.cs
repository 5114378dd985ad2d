// Stand-in for the maker's plug-in components (Dial.PlugInComponents): the article and region
// model that the plug-in lists, and the texts it shows.
using System.Collections.Generic;

namespace Dial.PlugInComponents.Model
{
    /// <summary>
    /// An article as listed from a search table.
    /// </summary>
    public class Article
    {
        public int NodeId { get; set; }

        public string Name { get; set; }

        public string Number { get; set; }

        public int Picture { get; set; }

        public int Ldc { get; set; }

        public Database Database { get; set; }
    }

    /// <summary>
    /// The catalogue an article comes from.
    /// </summary>
    public class Database
    {
        public string InternalName { get; set; }

        public string Label { get; set; }
    }

    /// <summary>
    /// A region with the node ids of the articles sold there.
    /// </summary>
    public class Region
    {
        public string Name { get; set; }

        public List<int> UsedInArticles { get; set; } = new List<int>();
    }
}

namespace Dial.PlugInComponents.Translations
{
    /// <summary>
    /// Texts shown to the user.
    /// </summary>
    public static class Translations
    {
        public static string CantExportDatasheet => "The datasheet can't be exported.";
    }
}

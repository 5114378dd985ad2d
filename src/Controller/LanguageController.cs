namespace Dial.PlugIns.Standard.Offline.Controller
{
    /// <summary>
    /// Holds the language whose texts the catalogues return.
    /// </summary>
    public class LanguageController
    {
        public int LanguageId { get; set; }
    }
}

namespace Dial.PlugIns.Standard.Offline.Model
{
    /// <summary>
    /// Where a catalogue's search table lies; its Catalogue.dxb is in the same folder.
    /// </summary>
    public class SearchTableLocationInformation
    {
        public string DatabaseInternalName { get; set; }

        public string SearchTablePath { get; set; }
    }
}

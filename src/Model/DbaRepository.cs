/*
 * Pairs a catalogue's internal name with its opened DBA and a flag for loading reduced pictures.
 */
using Structure;

namespace Dial.PlugIns.Standard.Offline.Model
{
    /// <summary>
    /// One opened catalogue.
    /// </summary>
    public class DbaRepository
    {
        public string DatabaseInternalName { get; set; }

        public DBA Dba { get; set; }

        public bool UseReducedImages { get; set; }
    }
}

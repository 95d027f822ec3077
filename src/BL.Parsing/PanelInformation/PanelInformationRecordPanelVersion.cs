/*
 * A panel version as four separate integer parts, with setters so a parser can fill each one.
 */
using WeR.Infrastructure.Interfaces.PanelInformation;

namespace BL.Parsing.PanelInformation
{
    public class PanelInformationRecordPanelVersion : IPanelInformationRecordPanelVersion
    {
        public int Major { get; set; }

        public int Minor { get; set; }

        public int Micro { get; set; }

        public int MemoryMap { get; set; }
    }
}

/*
 * A list of panel information record items that also carries three side lists, devices to delete,
 * devices to update and new device identifiers, each created empty.
 */
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Dto;
using WeR.Infrastructure.Interfaces.PanelInformation;

namespace BL.Parsing.PanelInformation;

public class PanelInformationRecordItemCollection
    : List<IPanelInformationRecordItem>,
        IPanelInformationRecordItemCollection
{
    private List<IDeviceAdl> toDelete;
    private List<IDeviceAdl> toUpdate;
    private List<string> newDeviceIdentifiers;

    public PanelInformationRecordItemCollection()
    {
        // All three lists start empty rather than null, though the public setters can later
        // replace them with any value.
        ToDelete = new();
        ToUpdate = new();
        NewDeviceIdentifiers = new();
    }
    /// <summary>
    /// The setter swaps the whole list, so references taken earlier keep the old one.
    /// </summary>
    public List<IDeviceAdl> ToDelete
    {
        get { return toDelete; }
        set { toDelete = value; }
    }
    public List<IDeviceAdl> ToUpdate
    {
        get { return toUpdate; }
        set { toUpdate = value; }
    }
    public List<string> NewDeviceIdentifiers
    {
        get { return newDeviceIdentifiers; }
        set { newDeviceIdentifiers = value; }
    }
}

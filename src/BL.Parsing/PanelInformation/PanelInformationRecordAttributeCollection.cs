/*
 * Maps each panel information attribute type to its string value, so each type holds at most one
 * value.
 */
using PostSharp.Patterns.Contracts;
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.PanelInformation;

namespace BL.Parsing.PanelInformation
{
    public class PanelInformationRecordAttributeCollection
        : Dictionary<PanelInformationRecordAttributeTypeEnum, string>, IPanelInformationRecordAttributeCollection
    {
    }
}

// Types of BL.PanelDetections.ParsingMessageConsumer that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Api;

namespace BL.PanelDetections.ParsingMessageConsumer
{
    public class AdlSendMessageFromPanelValidator : IAdlSendMessageFromPanelValidator
    {
    }
}

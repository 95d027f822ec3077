/*
 * Parses events with code "AAI": it supplies that code and resolves the accelerometer activity
 * information message object from the IoC container, without reading the input.
 */
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;

namespace BL.Parsing
{
    public class EventMessageParserAccelerometerActivityInformation :EventMessageParserBase
    { 
        protected override string GetEventCode()
        {
            return "AAI";
        }
        
        protected override IEHCP_EVENT_MESSAGE GetSpecific(EventMessageParserInputDto input)
        {
            return IocManager.Instance.Resolve<IEHCP_EVENT_Accelerometer_Activity_Information>();
        }
    }
}

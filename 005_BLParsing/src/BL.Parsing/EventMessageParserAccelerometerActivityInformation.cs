using ElraRa.Infrastructure.Infrastructure.Ioc;
using ElraRa.Infrastructure.Interfaces.AdlEventModel;
using ElraRa.Infrastructure.Interfaces.Parsing;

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

// Types of BL.PanelDetections.HourlySteps that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Panel.BatchCommandHandler;

namespace BL.PanelDetections.HourlySteps
{
    /// <summary>
    /// This implements IDeviceStepCountInformation, while StepCountInformation below implements the
    /// separate IStepCountInformation; the two classes are unrelated in code.
    /// </summary>
    public class DeviceStepCountInformation : IDeviceStepCountInformation
    {
    }

    public class ResidentHourlyEpaComplianceRecord : IResidentHourlyEpaComplianceRecord
    {
    }

    /// <summary>
    /// Each record type here has its own handler class, and each handler is bound only to its own
    /// handler interface.
    /// </summary>
    public class ResidentHourlyEpaComplianceRecordsHandler : IResidentHourlyEpaComplianceRecordsHandler
    {
    }

    public class ResidentHourlyStep : IResidentHourlyStep
    {
    }

    public class ResidentHourlyStepRecordHandler : IResidentHourlyStepRecordHandler
    {
    }

    public class StepCountInformation : IStepCountInformation
    {
    }
}

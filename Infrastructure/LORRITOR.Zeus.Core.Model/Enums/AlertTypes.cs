/*
 * Names the alert groups, one value per group, in alphabetical order and with no explicit numbers.
 */
namespace LORRITOR.Zeus.Core.Model.Enums
{
    /// <summary>
    /// The alert types (groups) a user chooses to get and that logical events map to.
    /// </summary>
    public enum AlertTypes
    {
        /// <summary>
        /// Without explicit values the members are numbered from 0 in declaration order, Activity 0
        /// through WaterValve 44. Inserting a name in its alphabetical place renumbers every member
        /// after it wherever these numbers are stored or compared.
        /// </summary>
        Activity,
        AirLinePressure,
        AppointmentCancellation,
        AppointmentChange,
        AppointmentConfirmation,
        AppointmentReminder,
        Biofeedback,
        BookTestFromKiosk,
        CareNeeded,
        CareReview,
        CoronavirusTestResult,
        Disk,
        Door,
        ExcessiveActivity,
        ExtremeTemperature,
        Fall,
        Gas,
        HeatFlow,
        KeyPad,
        LowActivity,
        LowVoltage,
        MSB,
        Muscle,
        NoActivityInTheMorning,
        Panic,
        Peripherals,
        Power,
        PrescriptionChange,
        PrescriptionReadyForCollection,
        PrescriptionReminder,
        PrescriptionRequestConfirmation,
        Presence,
        ReportEvents,
        Smoke,
        Supervision,
        SystemState,
        Technical,
        Temprature,
        TestReminder,
        TestResultAvailable,
        UnexpectedEntryExit,
        WaterLeak,
        WaterLevel,
        WaterPump,
        WaterValve
    }
}

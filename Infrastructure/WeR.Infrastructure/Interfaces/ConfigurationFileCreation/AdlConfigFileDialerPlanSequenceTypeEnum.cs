namespace WeR.Infrastructure.Interfaces.ConfigurationFileCreation
{
    /// <summary>
    /// How a dial plan goes through its destinations, by the number the panel gives it.
    /// </summary>
    public enum AdlConfigFileDialerPlanSequenceTypeEnum
    {
        SequenceUseAllFirstDestinations,
        SequenceUseOnlyFirstSuccessfulDestinationInSequence,
        SequenceUseOnlyFirstSuccessfulDestinationInSequenceAndReStartFromBeginning,
        SequenceUseOnlyFirstDestinationRepeat,
        SequenceDestinationInOrder,
        SequenceDestinationInOrderUntilFoundSuccessful,
        SequenceUseBackup,
        SequenceUseWindowsSchedule
    }
}

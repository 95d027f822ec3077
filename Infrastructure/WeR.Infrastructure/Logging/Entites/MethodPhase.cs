namespace WeR.Infrastructure.Logging.Entites
{
    /// <summary>
    /// The phase of a method that a log line is written in.
    /// </summary>
    public enum MethodPhase
    {
        None = 0,
        Start = 1,
        End = 2,
        BEGIN,
        END,
        IN,
        IN_PROGRESS,
        MID,
        StartMethod,
        EndMethod,
        Starting,
        Ending
    }
}

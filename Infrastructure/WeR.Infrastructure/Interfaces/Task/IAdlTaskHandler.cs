namespace WeR.Infrastructure.Interfaces.Task
{
    /// <summary>
    /// The tasks that send a configuration set to a panel.
    /// </summary>
    public interface IAdlTaskHandler
    {
        /// <summary>Creates the task that sends the configuration set to the panel; false when it could not.</summary>
        bool CreateNewTask(int panelId, int configSetId);
    }
}

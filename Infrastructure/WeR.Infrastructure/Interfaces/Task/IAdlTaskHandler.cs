namespace WeR.Infrastructure.Interfaces.Task
{
    /// <summary>
    /// Creates the tasks that send a panel its configuration.
    /// </summary>
    public interface IAdlTaskHandler
    {
        bool CreateNewTask(int panelId, int scenarioId);
    }
}

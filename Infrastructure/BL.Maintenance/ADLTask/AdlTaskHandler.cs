using System;
using WeR.Infrastructure.Interfaces.Task;

namespace BL.Maintenance.ADLTask
{
    public class AdlTaskHandler : IAdlTaskHandler
    {
        public bool CreateNewTask(int panelId, int scenarioId) => throw new NotImplementedException();
    }
}

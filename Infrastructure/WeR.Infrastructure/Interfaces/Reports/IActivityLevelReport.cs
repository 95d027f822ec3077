/*
 * Gives a patient's activity level as a float percentage.
 */
namespace WeR.Infrastructure.Interfaces.Reports
{
    public interface IActivityLevelReport
    {
        float GetActivityLevelPercentage(int PatientId);
    }
}

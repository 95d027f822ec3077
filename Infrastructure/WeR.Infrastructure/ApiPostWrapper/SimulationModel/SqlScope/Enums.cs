namespace WeR.Infrastructure.ApiPostWrapper.SimulationModel.SqlScope
{
    /// <summary>
    /// The databases and stored-procedure groups that <see cref="DbCntAttribute"/> names.
    /// </summary>
    public static class Enums
    {
        public enum eDbName
        {
            CustCmpName
        }

        public enum eSqlPrc
        {
            ParmCnfig
        }
    }
}

using System;

namespace WeR.Infrastructure.ApiPostWrapper.SimulationModel.SqlScope
{
    /// <summary>
    /// Names the database and the stored-procedure group that a class works with.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DbCntAttribute : Attribute
    {
        public DbCntAttribute(Enums.eDbName dbName, Enums.eSqlPrc sqlPrc)
        {
            DbName = dbName;
            SqlPrc = sqlPrc;
        }

        public Enums.eDbName DbName { get; }
        public Enums.eSqlPrc SqlPrc { get; }
    }
}

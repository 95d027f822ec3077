using System.Reflection;
using ADLResources;
using LORRITOR.IocConfiguration.Additional;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace Adl.Tests.Infrastructure
{
    /// <summary>
    /// What a job runs on: a database made anew from schema.sql and the container as the start builds it
    /// (<c>new CoreIocInstaller().Register(IocManager.Instance)</c>), over whatever an earlier test registered; the
    /// resource helper, a singleton holding what it resolved and read, is made again on first use.
    /// </summary>
    internal static class Container
    {
        public static void Build()
        {
            TestDatabase.Use();
            new CoreIocInstaller().Register(IocManager.Instance);
            // ResourceHelper keeps what it resolved in the private static _instance. Clearing it
            // makes the next use build a new one on this container and database. Renaming the
            // field makes GetField return null here.
            typeof(ResourceHelper).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}

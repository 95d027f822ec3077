using System;

namespace LORRITOR.EventUploader.Infrastructure.Interfaces
{
    /// <summary>
    /// Loads the event uploader's extension assemblies (formatters, transmitters, filters) and finds their types.
    /// </summary>
    public interface IExtensionsAssembliesManager
    {
        void LoadAssemblyList();

        Type GetDynamicType(string fullTypeName);
    }
}

/*
 * Downloads extension DLLs from a storage container into a new time-stamped folder under the temp
 * directory, then loads every .dll in that folder into the process and keeps the loaded assemblies
 * in AssembliesList. The folder path is computed once by the lazy DllPath property. Both
 * LoadAssemblyList and RefreshAssemblyList reuse it, so a refresh reloads from the same folder
 * rather than downloading again. GetDynamicType searches every assembly loaded in the current
 * AppDomain, not only those in the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LORRITOR.EventUploader.Common;
using LORRITOR.EventUploader.Infrastructure.Interfaces;
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.EnvironmentVariables;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.StorageAccount;

namespace LORRITOR.EventUploader.Extensions
{
    public class ExtensionsAssembliesManager : IExtensionsAssembliesManager
	{
        private static readonly Logger _logger = new Logger(typeof(ExtensionsAssembliesManager), WeRLogicalUnit.Eup);

        private string _dllPath;

        /// <summary>
        /// The download runs only on the first read. The download method always returns a non-empty
        /// path, so later reads reuse that folder even when the download reported failure.
        /// </summary>
        private string DllPath => string.IsNullOrEmpty(_dllPath)
                                ? _dllPath = DownloadEupDllsFilesToLocalPath()
                                : _dllPath;


        private string DownloadEupDllsFilesToLocalPath() 
        {           
            var dllContainerName = ConfigurationReaderHandler.Instance.GetValue<string>(EnvironmentVariableTypesEnum.EupDlls);

            // The folder name ends with a UTC stamp down to ten-thousandths of a second, so each
            // download lands in a folder of its own.
            string targetPath = Path.Combine(Path.GetTempPath(), $"{CloudSolutionConsts.EupDlls}_{DateTime.UtcNow.ToString("yyyyMMddHHmmssffff")}");

            // The return value only decides whether success is logged. The path is returned either
            // way, and a missing folder surfaces later as an InitException from
            // ValidateDirectoryExists.
            if (StorageAccountHelper.DownloadFilesFromContainerAsync(dllContainerName, targetPath))
            {
                _logger.Info($"Download EupDlls finished");
            }

            return targetPath;
        }


        #region IExtensionsAssembliesManager implementation
        public List<Assembly> AssembliesList { get; set; }

		public void LoadAssemblyList()
		{
			// This replaces any earlier list instance, so references to the previous list keep
			// their old contents.
			AssembliesList = new List<Assembly>();
            if (string.IsNullOrEmpty(DllPath))
            {
                return;
            }
			GetDllListFromPath(DllPath);
		}

		public void RefreshAssemblyList()
		{
            if (string.IsNullOrEmpty(DllPath))
            {
                return;
            }

            // Unlike LoadAssemblyList, this keeps the existing list instance when there is one, so
            // holders of that reference see the refreshed contents.
            if (AssembliesList == null)
            {
				AssembliesList = new List<Assembly>();
			}
			else
			{
				AssembliesList.Clear();
			}
			GetDllListFromPath(DllPath);
		}

		private void GetDllListFromPath(string path)
		{
			try
			{
				ValidateDirectoryExists(path);

				// Only the top folder is searched. If a load fails partway, the assemblies loaded
				// before it remain in AssembliesList.
				foreach (var file in Directory.GetFiles(path, "*.dll"))
				{
					AssembliesList.Add(Assembly.LoadFrom(file));
				}
			}
			catch (ApplicationException)
			{
				// ApplicationException and its subclasses pass through unchanged. Any other
				// failure, such as a .dll that is not a managed assembly, is wrapped in
				// InitException below.
				throw;
			}
			catch (Exception ex)
			{
				throw new InitException("load 3d party dlls failed", ex);
			}
		}
		#endregion

		#region private

		private void ValidateDirectoryExists(string path)
		{
			if (!Directory.Exists(path))
			{
				throw new InitException($"Directory {path} not exists ");
			}
		}

		public Type GetDynamicType(string fullTypeName)
		{
			// Everything from the first comma on is dropped, so "My.Ns.Type, MyAsm" becomes
			// "My.Ns.Type". A comma at position 0 leaves the name untouched.
			var delimiterPosition = fullTypeName.IndexOf(',');
			var typeName = fullTypeName;
			if (delimiterPosition > 0)
				typeName = fullTypeName.Substring(0, delimiterPosition).Trim();
			// Assemblies whose full name contains "Microsoft" are skipped. The first match wins if
			// several assemblies define the same full name, and null is returned when nothing
			// matches.
			var result = AppDomain.CurrentDomain.GetAssemblies()
					.Where(assembly => !assembly.FullName.Contains("Microsoft"))
					.SelectMany(assembly => assembly.GetTypes(), (assembly, type) => new { assembly, type })
					.Where(v => v.type.FullName == typeName)
					.Select(v => v.type)
					.FirstOrDefault();
			return result;
		}
		#endregion
	}
}

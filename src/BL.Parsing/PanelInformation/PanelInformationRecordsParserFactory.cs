using System;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.PanelInformation;

namespace BL.Parsing.PanelInformation
{
    /// <summary>
    /// Factory for IPanelInformationRecordsParser instances based on actual raw data type.
    /// </summary>
    public class PanelInformationRecordsParserFactory : IPanelInformationRecordsParserFactory
    {
        #region Public functions

        /// <summary>
        /// Parses the specified raw data.
        /// </summary>
        /// <param name="rawData">The raw data.</param>
        /// <returns></returns>
        public IPanelInformationRecords Parse(
            PanelInformationRecordsRawDataBase rawData)
        {
            // The catch blocks here and in GetParserBy rethrow with a bare throw, so an exception
            // from resolving or parsing reaches the caller with its original stack trace.
            var returnValue = default(IPanelInformationRecords);
            try
            {
                returnValue = GetParserBy(rawData).Parse(rawData);
            }
            catch (Exception exception)
            {
                throw;
            }
            
            return returnValue;
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Resolves the panel information records parser based on raw data
        /// </summary>
        /// <param name="rawData">raw data</param>
        /// <returns>panel information records parser</returns>
        private IPanelInformationRecordsParser GetParserBy(
            PanelInformationRecordsRawDataBase rawData)
        {
            var returnValue = default(IPanelInformationRecordsParser);
            try
            {
                // The parser is looked up by name, and that name is the ToString of RawDataType.
                // Each parser must be registered under that enum member's name, so renaming a
                // member breaks the lookup. A null rawData throws here before any resolution.
                returnValue = IocManager.Instance.Resolve<IPanelInformationRecordsParser>(rawData.RawDataType.ToString());
            }
            catch (Exception exception)
            {
                throw;
            }

            return returnValue;
        }
        #endregion
    }
}

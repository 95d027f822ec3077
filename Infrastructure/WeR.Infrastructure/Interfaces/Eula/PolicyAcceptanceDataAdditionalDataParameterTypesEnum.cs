/*
 * Keys of additional-data parameters; the mobile application identifier is the only one.
 */
namespace WeR.Infrastructure.Interfaces.Eula
{
    public enum PolicyAcceptanceDataAdditionalDataParameterTypesEnum
    {
        MobileApplicationIdentifier
    }
}

// Types of WeR.Infrastructure.Interfaces.Vendors that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Vendors
{
    public interface IVendorAddOrUpdateValidatior
    {
    }

    public interface IVendorConfigurationSettings
    {
    }

    public interface IVendorEulaRecord
    {
    }

    public interface IVendorValidator
    {
    }

    public interface IVendorsDefaultHandler
    {
    }

    public interface IVendorsHandler
    {
    }
}

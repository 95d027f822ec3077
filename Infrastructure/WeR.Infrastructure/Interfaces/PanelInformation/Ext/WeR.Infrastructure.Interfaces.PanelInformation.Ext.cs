// Types of WeR.Infrastructure.Interfaces.PanelInformation.Ext that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.PanelInformation.Ext
{
    public interface IAuthorizeActionExtValidator
    {
    }
}

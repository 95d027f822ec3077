/*
 * Kinds of temporary token; ResetPassword, the only one, is 0.
 */
namespace WeR.Infrastructure.Interfaces.TempToken
{
    public enum TempTokenTypeEnum
    {
        ResetPassword
    }
}

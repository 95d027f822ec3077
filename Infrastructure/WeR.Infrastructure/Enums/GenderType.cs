/*
 * A person's gender: Male is 0, Female is 1.
 */
namespace WeR.Infrastructure.Enums
{
    public enum GenderType
    {
        Male,
        Female
    }
}

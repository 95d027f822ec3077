/*
 * The direction a list is sorted in: Ascending (0) or Descending (1).
 */
namespace WeR.Infrastructure.Enums.Sort
{
    public enum SortDirectionTypes
    {
        Ascending,
        Descending
    }
}

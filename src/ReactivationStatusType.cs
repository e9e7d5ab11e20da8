/*
 * Three states; None is zero, so unassigned fields of this type read as None.
 */
namespace Startup
{
    public enum ReactivationStatusType
    {
        None = 0,
        Needed = 1,
        Started = 2
    }
}

/*
 * Four save-location choices numbered from one, so default(SaveFolder) matches none of them.
 */
namespace Startup
{
    public enum SaveFolder
    {
        SAVEFOLDER_APPLICATION = 1,
        SAVEFOLDER_LAST = 2,
        SAVEFOLDER_CUSTOM = 3,
        SAVEFOLDER_MYDOCUMENTS = 4
    }
}

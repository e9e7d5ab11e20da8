/*
 * Named integer constants with fixed, explicit, non-contiguous values.
 */
namespace Startup
{
    public enum HelpConstants
    {
        createOnePDF = 1325,
        mergeDocs = 1562,
        printSetttings = 1563,
        about = 1564
    }
}

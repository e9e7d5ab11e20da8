/*
 * Three save-prompt modes; PROMPT_SAVE_STNANDARD is zero and therefore the default value.
 */
namespace Startup
{
    public enum SaveDlgType
    {
        PROMPT_SAVE_STNANDARD = 0,
        PROMPT_SAVE_NONE = 1,
        PROMPT_SAVE_SIMPLE = 2
    }
}

// Stand-in for the maker's ServiceClient library: the program only creates its user preferences.
namespace ServiceClient
{
    public class UserPreferences
    {
    }
}

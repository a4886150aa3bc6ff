/*
 * Declares an internal License class that has no members.
 */
namespace GeneralLibrary
{
    class License
    {
    }
}

/*
 * Declares an empty class with no members in this resources namespace.
 */
namespace DrawingBoard.Resources
{
    public class AppResource
    {
    }
}

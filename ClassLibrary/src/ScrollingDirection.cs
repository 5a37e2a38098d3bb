/*
 * Four scroll directions, numbered clockwise from Up at 0 to Left at 3.
 */
namespace ClassLibrary
{
    public enum ScrollingDirection
    {
        Up = 0,
        Right = 1,
        Down = 2,
        Left = 3
    }
}

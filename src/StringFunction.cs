/*
 * Delegate type for a parameterless method that returns a string.
 */
namespace Wish
{
    public delegate string StringFunction();
}

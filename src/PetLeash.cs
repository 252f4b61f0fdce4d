/*
 * Declares a use item adding nothing to UseItem's behavior.
 */
namespace Wish
{
    public class PetLeash : UseItem
    {
        
    }
}

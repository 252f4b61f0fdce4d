/*
 * Toggles riding: a mounted player dismounts, otherwise this whistle's mount is assigned and then
 * summoned.
 */
namespace Wish
{
    public class MountWhistle : UseItem
    {
        public PlayerMount mount;
        
        public override void UseDown1()
        {
            if (player.Mounted)
            {
                player.UnMount();
            }
            else
            {
                player.ChangeMount(mount);
                player.SummonMount();
            }
        }
    }
}

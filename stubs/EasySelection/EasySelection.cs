// Stand-in for the Easy Selection editor plug-in (absent): its selection helper, which the game switches off at start.
public static class EasySelection
{
    public static bool SelectionOn { get; private set; } = true;

    public static void EasySelectOff()
    {
        SelectionOn = false;
    }
}

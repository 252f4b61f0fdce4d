/*
 * Race options, valued from Human at zero up to Demon at six.
 */
using System;

namespace Wish
{
    [Serializable]
    public enum Race
    {
        Human,
        Elf,
        Amari,
        Naga,
        Elemental,
        Angel,
        Demon
    }
}

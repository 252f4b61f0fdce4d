/*
 * Flag values 2, 4 and 8 combine by bitwise OR, so Items|Kill is 10, and no member is zero.
 */
using System;

namespace Wish
{
    [Flags]
    public enum QuestRequirementEnum
    {
        Items = 2,
        Progress = 4,
        Kill = 8
    }
}

/*
 * Serializable pair of portal descriptions, held by value because Portal is a struct.
 */
using System;

namespace Wish
{
    [Serializable]
    public struct Link
    {
        public Portal portal1;
        public Portal portal2;
    }
}

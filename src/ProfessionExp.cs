using System;

namespace Wish
{
    /// <summary>
    /// An amount of experience in one profession, as a reward entry set in the inspector.
    /// </summary>
    [Serializable]
    public class ProfessionExp
    {
        public ProfessionType profession;
        public float exp;
    }
}

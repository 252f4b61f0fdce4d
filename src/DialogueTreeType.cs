using Sirenix.OdinInspector;
using UnityEngine;
using Sirenix.Serialization;

/// <summary>
/// Values are explicit, and stored numbers keep their meaning only while these numbers stay fixed.
/// </summary>
public enum DialogueTreeType
{
    /// <summary>
    /// Only one root dialogue tree with only one paragraph
    /// Should only have one dialogue tree
    /// </summary>
    Single = 0,
    /// <summary>
    /// Only one root dialogue tree with non-linear dialogue flow
    /// Only one dialogue tree should exist
    /// </summary>
    SingleWithResponse = 1,
    /// <summary>
    /// Two Root Dialogue Trees with non-linear dialogue flow
    /// There should only be two dialogue trees: NPC and Player.
    /// </summary>
    DoubleTree = 2
}

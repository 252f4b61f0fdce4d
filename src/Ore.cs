/*
 * Declares an empty component that adds no fields or behaviour.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;

namespace Wish
{
    public class Ore : MonoBehaviour
    {
        
    }
}

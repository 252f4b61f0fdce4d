/*
 * Declares a MonoBehaviour component with no fields or behaviour.
 */
namespace Wish
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.Events;

    public class QuestCompleteTrigger : MonoBehaviour
    {

    }
}

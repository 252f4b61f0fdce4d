/*
 * Declares an empty Unity component with no fields, methods or behaviour.
 */
using UnityEngine;

namespace Wish
{
    public class AnimalManager : MonoBehaviour
    {

    }
}

/*
 * Declares an empty main menu player component with no behaviour.
 */
namespace Wish
{
	using UnityEngine;

	public class PlayerMainMenu : MonoBehaviour
    {
    }
}

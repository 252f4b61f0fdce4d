/*
 * Opens the address in url through Application.OpenURL whenever Open is called.
 */
using UnityEngine;

namespace Wish
{
    public class OpenURL : MonoBehaviour
    {
        public string url;

        public void Open()
        {
            Application.OpenURL(url);
        }
    }
}

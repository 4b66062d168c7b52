/*
 * Stores a string that SetText overwrites, and draws nothing itself.
 */
using UnityEngine;

namespace TelreTro
{
    public class LocalText : MonoBehaviour
    {
        public string text;

        public void SetText(string text)
        {
            this.text = text;
        }
    }
}

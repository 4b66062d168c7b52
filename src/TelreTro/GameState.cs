using UnityEngine;

namespace TelreTro
{
    /// <summary>
    /// A screen of the game, shown either as a state or as a popup above it.
    /// </summary>
    public class GameState : Base
    {
        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        public virtual void Back()
        {
            Close();
        }

        public void Close()
        {
            gameManager.Close(this);
        }
    }
}

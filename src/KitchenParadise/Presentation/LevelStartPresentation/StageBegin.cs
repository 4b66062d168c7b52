using UnityEngine;

namespace KitchenParadise.Presentation.LevelStartPresentation
{
    /// <summary>
    /// The intro shown when a level starts.
    /// </summary>
    public class StageBegin : MonoBehaviour
    {
        public void Finish()
        {
            gameObject.SetActive(false);
        }
    }
}

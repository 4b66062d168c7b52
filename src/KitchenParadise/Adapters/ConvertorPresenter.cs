using UnityEngine;

namespace KitchenParadise.Adapters
{
    public class ConvertorPresenter : MonoBehaviour
    {
        public ConvertorConfig convertorRef;

        /// <summary>
        /// Scales how fast this convertor cooks; 1 is its normal speed.
        /// </summary>
        public float convertorTimeModifier = 1f;

        public void SetConvertorTimeModifier(float modifier)
        {
            convertorTimeModifier = modifier;
        }
    }
}

/*
 * Shows a 0 to 1 progress value on an Image, either by sliding the image along its width or height
 * or through Unity's filled-image mode. Only the progress setter redraws the bar.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI 
{
    [ExecuteInEditMode]
    public class ProgressBar : MonoBehaviour
    {
        public Image bar;
        public Type progressType;
        public bool horizontalOrVertical = true;
        public enum Type
        {
            Mask,
            Fill
        }

        [Range(0, 1)]
        [SerializeField]
        private float m_progress = 1;
        public float progress
        {
            set
            {
                // Equal values skip the redraw; the stored value is clamped, so 1.5 becomes 1.
                if (m_progress != value)
                {
                    m_progress = value;
                    m_progress = Mathf.Clamp01(m_progress);
                    UpdateBar();
                }

            }

            get
            {
                return m_progress;
            }
        }
       
        // Use this for initialization
        void Start()
        {

        }



        void UpdateBar()
        {
            if (bar)
            {
                if (progressType == Type.Mask)
                {
                    bar.type = Image.Type.Simple;
                    Vector2 pos = bar.rectTransform.anchoredPosition;
                    // The image keeps its size and is moved back by the unfilled share: width 200
                    // at progress 0.25 gives x = -150.
                    if (horizontalOrVertical)
                        pos.x = -bar.rectTransform.sizeDelta.x * (1-m_progress);
                    else
                        pos.y = -bar.rectTransform.sizeDelta.y * (1-m_progress);
                    bar.rectTransform.anchoredPosition = pos;
                }
                else
                {
                    bar.type = Image.Type.Filled;
                    bar.fillMethod = horizontalOrVertical?Image.FillMethod.Horizontal: Image.FillMethod.Vertical;
                    // Clears any offset left by Mask mode so fillAmount alone crops the image.
                    bar.rectTransform.anchoredPosition = Vector2.zero;
                    bar.fillAmount = m_progress;
                }
            }

        }


    }

}

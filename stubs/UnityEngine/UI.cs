// Part of the Unity engine stand-in: UnityEngine.UI (Graphic, Image). Nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform
        {
            get { return (RectTransform)gameObject.AddComponent(typeof(RectTransform)); }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }
}

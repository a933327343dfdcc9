using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace DressDesigner
{
    /// <summary>
    /// On the Load list's ScrollRect it shows the thumbnails of the buttons in view and drops the
    /// others (as LazyLoadManager does); on a button "Button_&lt;id&gt;" it loads and drops the
    /// thumbnail of design &lt;id&gt; into image.
    /// </summary>
    public class LazyLoadMenuLoad : MonoBehaviour
    {
        public Image image;
        private Texture2D texture;

        void Awake()
        {
            if (GetComponent<ScrollRect>() != null)
            {
                GetComponent<ScrollRect>().onValueChanged.AddListener(a => {
                    ChangedPosition();
                });
            }
        }

        /// <summary>
        /// A button counts as in view when it overlaps the visible part of the content (buttons are
        /// stacked from the top).
        /// </summary>
        public void ChangedPosition()
        {
            ScrollRect scrollR = GetComponent<ScrollRect>();
            float viewHeight = (transform as RectTransform).rect.height;
            float start = (scrollR.content.rect.height - viewHeight) * (1f - scrollR.verticalNormalizedPosition);
            float end = start + viewHeight;
            float y = 0f;
            foreach (Transform t in scrollR.content)
            {
                if (t.gameObject.activeSelf)
                {
                    float height = (t as RectTransform).rect.height;
                    if (y + height >= start && y <= end)
                        t.GetComponent<LazyLoadMenuLoad>().LoadTexture();
                    else
                        t.GetComponent<LazyLoadMenuLoad>().DeleteTexture();
                    y += height;
                }
            }
        }

        void LoadTexture()
        {
            string path = Path.Combine(Application.dataPath, "DressDesignerProject/Resources/SAVED_DESIGNS/thumbnails/Design_" + name.Substring(name.IndexOf('_') + 1) + ".png");
            if (texture == null && File.Exists(path))
            {
                texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(path));
                image.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0f, 0f));
                image.enabled = true;
            }
        }

        public void DeleteTexture()
        {
            if (texture != null)
            {
                Destroy(image.sprite);
                Destroy(texture);
                texture = null;
                image.sprite = null;
            }
        }
    }
}

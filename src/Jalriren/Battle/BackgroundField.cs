/*
 * Copies the background sprite from a stage intro object's "BgImage" child onto this component's
 * own image, and clears that sprite again on dispose.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Battle
{
    public class BackgroundField : MonoBehaviour
    {
        [SerializeField] private Image _image;

        public BackgroundField()
        {
        }

        public void Init(GameObject stageIntroGO)
        {
            var originImage = stageIntroGO.FindDeep("BgImage", true);
            var sprite = originImage.GetComponent<Image>().sprite;

            _image.sprite = sprite;
            // White leaves the copied sprite untinted and fully opaque.
            _image.color = Color.white;
        }

        public void Dispose()
        {
            _image.sprite = null;
        }
    }
}

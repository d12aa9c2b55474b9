/*
 * Displays one buff as a texture on the required RawImage and remembers the Buff it was built for.
 * BattleBuffFrame compares that Buff when deciding whether a new buff reuses this icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;

namespace Jalriren.Battle
{
    [RequireComponent(typeof(RawImage))]
    public class BattleBuffIcon : MonoBehaviour
    {
        public BattleInfo.Buff buff
        {
            get;
            private set;
        }

        public void Initialize(Texture2D a_texture, BattleInfo.Buff a_buff)
        {
            GetComponent<RawImage>().texture = a_texture;
            
            var valueText = this.transform.FindDeep("ValueText", true).GetComponent<Text>();
            
            if(a_buff.value > 0)
            {
                valueText.enabled = false;
            }
            else
            {
                valueText.enabled = false;
            }

            // The stored buff keeps the data from the first notice, because UpdateBuffValue does
            // not replace it.
            buff = a_buff;
        }

        public void UpdateBuffValue(int buffValue)
        {
            var valueText = this.transform.FindDeep("ValueText", true).GetComponent<Text>();

            if (buffValue > 0)
            {
                valueText.enabled = false;
            }
            else
            {
                valueText.enabled = false;
            }
        }

        public void UpdateBuffTexture(Texture2D a_texture)
        {
            GetComponent<RawImage>().texture = a_texture;
        }

        void OnDestroy()
        {
            // Drops the texture reference when the icon is destroyed, for example by
            // BattleBuffFrame's Clear or RemoveBuffIcon.
            GetComponent<RawImage>().texture = null;
        }
    }
}

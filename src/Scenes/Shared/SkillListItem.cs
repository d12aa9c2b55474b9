/*
 * Fills a skill list entry from an active ability master record: the name, MP cost, recast seconds
 * and description are set at once, while the icon texture arrives later through an asset bundle
 * load.
 */
namespace Scenes.Shared
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Jalriren.Core;
    using Jalriren.VO;
    using UnityEngine.UI;
    using VO = Jalriren.VO;

    public class SkillListItem : MonoBehaviour
    {
        [SerializeField] private Text _nameText;
        [SerializeField] private GameObject _skillAttributesGO;
        [SerializeField] private RawImage _skillIconTexture;
        [SerializeField] private GameObject _mpctGO;
        [SerializeField] private Text _descriptionText;

        private IDisposable _loadSubscription;

        public void Initialize(VO.ActiveAbilityMasterVO vo)
        {
            // Any earlier icon load is disposed first, so a reused entry keeps one pending load at
            // a time; the callback clears the field once the texture is set.
            DisposeLoadSubscription();
            _loadSubscription = SceneLoader.Instance.LoadAssetBundleAsync(vo.icon_image_path, (UnityEngine.Object asset) => {
                _skillIconTexture.texture = (Texture2D) asset;
                DisposeLoadSubscription();
            });

			_nameText.text = vo.name;
            this.SetSkillTypeIcon(vo);
            // MpValue and CtValue are looked up by name under the MP/CT group, so the prefab must
            // contain children with those names.
            _mpctGO.FindDeep("MpValue", false).GetComponent<Text>().text = vo.mp.ToString();
            _mpctGO.FindDeep("CtValue", false).GetComponent<Text>().text = vo.recast_sec.ToString();
            _descriptionText.text = vo.description;
        }

        private void DisposeLoadSubscription()
        {
            if (this._loadSubscription != null)
            {
                this._loadSubscription.Dispose();
                this._loadSubscription = null;
            }
        }


        private void SetSkillTypeIcon(VO.ActiveAbilityMasterVO vo)
        {
            List<RawImage> attributeIcons = new List<RawImage>();
            // Indices 0 to 2 map to children named Attr1 to Attr3 under the attributes group.
            for (int index = 0; index < 3; ++index)
            {
                RawImage component = this._skillAttributesGO.FindDeep("Attr" + (index + 1), false).GetComponent<RawImage>();
                attributeIcons.Add(component);
            }
        }
    }
}

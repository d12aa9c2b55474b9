/*
 * Title list cell that shows a cursor on the selected title before drawing the base title content.
 * Selection comes from the isSelected callback supplied by TitleSelectScrollView.
 */
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;

namespace Scenes.Home
{
    /// <summary>
    /// 設定画面のタイトル一覧画面のセル
    /// </summary>
    public class ProfileTitleItem : TitleItem
    {
        [SerializeField]
        private GameObject _currentSelectedCursorGO;

        public override void UpdateContent(ProfileTitleItemData data)
        {
            _currentSelectedCursorGO.SetActive(data.isSelected());
            base.UpdateContent(data);
        }
    }

    /// <summary>
    /// ProfileTitleItem用のData
    /// </summary>
    public class ProfileTitleItemData : TitleItemData
    {
        public System.Func<bool> isSelected;
    }
}

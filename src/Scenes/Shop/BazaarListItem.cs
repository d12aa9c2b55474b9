/*
 * One row of the main bazaar list, showing name, exhibit count and have_num_in_bazaar.
 * UpdateContent dims inactive rows to 40% opacity. Both click handlers evaluate isActive again
 * when clicked, so a dimmed row ignores taps and its detail button does too.
 */
using Jalriren.UI;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shop 
{
    public class BazaarListItem : TableViewCell<BazaarListItemData>
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private ItemIcon _itemIcon;
        [SerializeField] private Text _itemNameText;
        [SerializeField] private GameObject _weaponIconGO;
        [SerializeField] private Text _exhibitNumText;
        [SerializeField] private Text _haveNumText;

        private const float ITEM_ICON_SIZE = 64;

        private BazaarListItemData _listItemData;

        public override void UpdateContent(BazaarListItemData listItemData)
        {
            _listItemData = listItemData;
            
            // isActive is called on every redraw, so the alpha follows the screen's current state,
            // such as a newly added own listing.
            _canvasGroup.alpha = listItemData.isActive() ? 1.0f: 0.4f;
            _itemIcon.Initialize(listItemData.itemMaster.code, ITEM_ICON_SIZE, 0);
            _itemNameText.text = listItemData.itemMaster.name;
            // The weapon icon is shown only for items whose kind is -1.
            _weaponIconGO.SetActive(listItemData.itemMaster.kind == -1);
            _exhibitNumText.text = listItemData.exhibitNum.ToString();
            _haveNumText.text = listItemData.itemMaster.have_num_in_bazaar.ToString();
        }

        public void OnClick()
        {
            if (_listItemData.isActive())
            {
                _listItemData.onClick();  
            }
        }
        
        public void OnClickDetailButton() {
            if (_listItemData.isActive())
            {
                _listItemData.onClickDetailButton();   
            }
        }
    }
}

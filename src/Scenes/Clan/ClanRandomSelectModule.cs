/*
 * Fills a card list with one card per clan master and lends each card three delegates. The scroll
 * rect's horizontal flag doubles as the drag state: a card drag turns horizontal scrolling off,
 * IsDragging reports that, and a finished drag runs the callback given to SetData.
 */
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Clan;
using System;
using UnityEngine;

namespace Scenes.Clan
{
    public class ClanRandomSelectModule : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.ScrollRect _cardScrollRect;
        [SerializeField]
        private Transform _cardListParent;
        [SerializeField]
        private GameObject _cardPrefab;

        private Action _onAfterSetCard;

        public void SetData(Action onAfterSetCard, ClanBattleMasterVO clanBattleMaster)
        {
            _onAfterSetCard = onAfterSetCard;
            // Only the count of clan masters is used; each card gets the same delegates and no
            // clan data.
            for (int i = 0; i < clanBattleMaster.clanMasters.Count; i++)
            {
                GameObject cardPrefab = Instantiate(_cardPrefab);
                cardPrefab.SetActive(true);
                cardPrefab.transform.GetChild(0).GetComponent<ClanRandomSelectCard>().SetData(IsDragging, OnCardDrag, OnDragComplete);
                cardPrefab.transform.SetParent(_cardListParent, false);
            }
        }

        private bool IsDragging()
        {
            return !_cardScrollRect.horizontal;
        }

        private void OnCardDrag(bool isStartDrag)
        {
            // Turning scrolling off while a card is dragged keeps the list from scrolling under
            // the finger.
            _cardScrollRect.horizontal = !isStartDrag;
        }

        private void OnDragComplete()
        {
            _onAfterSetCard();
        }
    }
}

/*
 * Shows a badge either as a "new" image or as a numbered image with a count, using a fixed table
 * that gives each badge kind a display style. Set hides all three parts when it is inactive.
 * Otherwise it enables the image for the kind's style, and for numbered styles it writes the
 * count.
 */
using System.Collections.Generic;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Home {
  public class BadgeIcon : MonoBehaviour {
    enum Kinds {
      New,
      Number
    }

    [SerializeField] Image _newImage = null;
    [SerializeField] Image _numberImage = null;
    [SerializeField] Text _numberText = null;

    /// <summary>
    /// If an active badge's kind is missing from this table, the lookup in Set throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<BadgeVO.Kinds, Kinds> _kinds = new Dictionary<BadgeVO.Kinds, Kinds> {
      { BadgeVO.Kinds.Unit, Kinds.New },
      { BadgeVO.Kinds.Gacha, Kinds.New },
      { BadgeVO.Kinds.Bounty, Kinds.Number },
      { BadgeVO.Kinds.Achievement, Kinds.Number },
      { BadgeVO.Kinds.Present, Kinds.Number },
      { BadgeVO.Kinds.Tower, Kinds.Number },
      { BadgeVO.Kinds.Information, Kinds.New },
      { BadgeVO.Kinds.MainQuest, Kinds.New },
      { BadgeVO.Kinds.World, Kinds.New },
      { BadgeVO.Kinds.Garden, Kinds.New },
      { BadgeVO.Kinds.MageWar, Kinds.New },
      { BadgeVO.Kinds.Achievement_And_Bounty, Kinds.Number },
      { BadgeVO.Kinds.Book_Achievement, Kinds.Number },
      { BadgeVO.Kinds.Shop, Kinds.New },
      { BadgeVO.Kinds.ClanPT, Kinds.New }
    };

    public void Set(bool active, BadgeVO.Kinds kind, string text = null) {
      if (!active) {
        _newImage.gameObject.SetActive(false);
        _numberImage.gameObject.SetActive(false);
        _numberText.gameObject.SetActive(false);
        return;
      }

      // The lookup runs only after the inactive check, so hiding works for any kind.
      var iconKind = _kinds[kind];
      _newImage.gameObject.SetActive(iconKind == Kinds.New);
      _numberImage.gameObject.SetActive(iconKind == Kinds.Number);

      switch (iconKind) {
        case Kinds.Number:
          _numberText.gameObject.SetActive(true);

          var number = 0;
          // The text is rewritten only when it parses as an int. "7" shows "7" and "120" shows
          // "+99", while null or non-numeric text leaves the previous label visible.
          if (int.TryParse(text, out number)) {
            _numberText.text = number >= 100 ? "+99" : text;
          }
          break;

        default:
          _numberText.gameObject.SetActive(false);
          break;
      }
    }
  }
}

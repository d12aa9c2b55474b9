/*
 * Keeps one home-screen badge icon in step with a single reactive value on the app-wide badge
 * object, picked by the serialized kind. Start and Update call Subscribe whenever App.core.badgeVO
 * is a different object from the cached one. Subscribe drops the old subscriptions, pushes the
 * current value to the icon, and subscribes for later changes. SetIcon turns each value into a
 * shown or hidden state and optional text.
 */
using UnityEngine;
using Jalriren.VO;
using System.Collections.Generic;
using Jalriren.Core;
using System;
using UniRx;

namespace Scenes.Home {
  public class Badge : MonoBehaviour {
    [SerializeField] BadgeIcon _icon = null;
    [SerializeField] BadgeVO.Kinds _kind = BadgeVO.Kinds.Unit;
    BadgeVO _badgeVO = null;
    /// <summary>
    /// Created in Start, and Subscribe adds to it without a null check, so Subscribe needs Start to
    /// have run first.
    /// </summary>
    List<IDisposable> _subscriptions = null;

    void Start() {
      _subscriptions = new List<IDisposable>();
      Subscribe();
    }

    void Update() {
      // This is a reference comparison, so it re-subscribes only when the badge object itself is
      // replaced. If the object turns null, Subscribe returns early every frame and the old
      // subscriptions stay in place.
      if (_badgeVO == App.core.badgeVO) return;
      Subscribe();
    }

    void OnDestroy() {
      _badgeVO = null;

      // The list is still null if Start never ran.
      if (_subscriptions != null) {
        _subscriptions.ForEach(_ => {
          _.Dispose();
        });
        _subscriptions = null;
      }
    }

    public void Subscribe() {
      var badgeVO = App.core.badgeVO;
      // With no badge object, the current subscriptions and the cached reference are left
      // untouched, so Update keeps retrying.
      if (badgeVO == null) {
        return;
      }

      // The old subscriptions are disposed before clearing so that properties of a replaced badge
      // object stop calling SetIcon.
      _subscriptions.ForEach(_ => {
        _.Dispose();
      });
      _subscriptions.Clear();
      _badgeVO = badgeVO;

      // Each kind maps to one ReactiveProperty. A kind not listed here gets no subscription, and
      // the icon keeps its last state.
      switch (_kind) {
        case BadgeVO.Kinds.Unit:
          SubscribeFor(_kind, badgeVO.unit);
          break;

        case BadgeVO.Kinds.Gacha:
          SubscribeFor(_kind, badgeVO.gacha);
          break;

        case BadgeVO.Kinds.Bounty:
          SubscribeFor(_kind, badgeVO.bounty);
          break;

        case BadgeVO.Kinds.Achievement:
          SubscribeFor(_kind, badgeVO.achievement);
          break;

        case BadgeVO.Kinds.Present:
          SubscribeFor(_kind, badgeVO.presentProperty);
          break;

        case BadgeVO.Kinds.Tower:
          SubscribeFor(_kind, badgeVO.tower);
          break;

        case BadgeVO.Kinds.Information:
          SubscribeFor(_kind, badgeVO.information);
          break;

        case BadgeVO.Kinds.MainQuest:
          SubscribeFor(_kind, badgeVO.mainQuest);
          break;

        case BadgeVO.Kinds.World:
          SubscribeFor(_kind, badgeVO.world);
          break;

        case BadgeVO.Kinds.Garden:
          SubscribeFor(_kind, badgeVO.garden);
          break;

        case BadgeVO.Kinds.MageWar:
          SubscribeFor(_kind, badgeVO.mageWar);
          break;
        
        case BadgeVO.Kinds.Achievement_And_Bounty:
          SubscribeFor(_kind, badgeVO.achievementAndBounty);
          break;
        
          case BadgeVO.Kinds.Book_Achievement:
          SubscribeFor(_kind, badgeVO.achievementInBook);
          break;
        
        case BadgeVO.Kinds.Shop:
          SubscribeFor(_kind, badgeVO.shop);
          break;
        
          case BadgeVO.Kinds.ClanPT:
          SubscribeFor(_kind, badgeVO.clanPt);
          break;
      }
    }

    /// <summary>
    /// The icon is set right away from the current value, then again on every value the property
    /// emits.
    /// </summary>
    void SubscribeFor<T>(BadgeVO.Kinds kind, UniRx.ReactiveProperty<T> property) {
      SetIcon(kind, property.Value);
      var subscription = property.Subscribe((_) => SetIcon(kind, _));
      _subscriptions.Add(subscription);
    }

    void SetIcon<T>(BadgeVO.Kinds kind, T value) {
      // A value equal to its type's default hides the badge. For example, int 0 is hidden, 3 is
      // shown as "3", bool false is hidden, and a null string is hidden.
      var active = !EqualityComparer<T>.Default.Equals(value, default(T));

      // T is generic, so the casts go through object. An int becomes text, a string is passed as
      // it is, and any other type only toggles visibility.
      if (value is int) {
        _icon.Set(active, kind, ((int)(object)value).ToString());
      } else if (value is string) {
        _icon.Set(active, kind, (string)(object)value);
      } else {
        _icon.Set(active, kind);
      }
    }
  }
}

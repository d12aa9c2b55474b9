/*
 * Lifts one UI object tagged "Tutorial" out of its layout onto a modal layer so it sits above the
 * rest of the screen, and points a hand at it. Set shows the modal, clears any earlier highlight,
 * and hands SetData to Utils.NextFrameCall. SetData swaps the target with an invisible clone that
 * keeps its place, and hooks Clean to the target's Button. Clicking the target runs Clean, which
 * fires the stored callback once and puts the target back. ForceStop drops everything without
 * calling back.
 */
using System;
using System.Collections.Generic;
using Jalriren.Util;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Jalriren.Core;

namespace Jalriren.Core.Tutorial {
  public class TutorialModalManager : MonoBehaviour {
    [SerializeField] private Transform _tutorialModalTr;
    [SerializeField] private GameObject _tutorialHandPrefab;

    /// <summary>
    /// _dummyGO is the transparent clone that holds the target's place in its original parent.
    /// Clean acts only while both this field and _targetGO are set.
    /// </summary>
    private GameObject _dummyGO;
    private GameObject _targetGO;
    private Action _callback;

    public void Set(string objectName, Action callback = null) {
      _tutorialModalTr.gameObject.SetActive(true);
      Clean();
      _callback = callback;

      Utils.NextFrameCall(() =>{
          SetData(objectName);
        });
    }

    private void SetData(string objectName) {
      _tutorialModalTr.gameObject.SetActive(true);
      var gos = new List<GameObject>();
      gos.AddRange(GameObject.FindGameObjectsWithTag("Tutorial"));
      // The match is by exact object name among the tagged objects, and the first match wins.
      _targetGO = gos.Find(a => a.name == objectName);
      _dummyGO = GameObject.Instantiate(_targetGO);
      _dummyGO.GetRectTransform().sizeDelta = _targetGO.GetRectTransform().sizeDelta;

      _dummyGO.GetRectTransform().position = _targetGO.GetRectTransform().position;

      Transform parent = _targetGO.transform.parent;
      var idx = _targetGO.transform.GetSiblingIndex();
      _targetGO.GetComponent<Button>().onClick.AddListener(Clean);
      // Passing true for worldPositionStays keeps the target at the same place on screen while it
      // moves under the modal.
      _targetGO.transform.SetParent(_tutorialModalTr, true);
      _targetGO.GetRectTransform().position = _dummyGO.GetRectTransform().position;
      // The clone takes the target's old parent and sibling index, so a layout group keeps the gap
      // instead of closing it.
      _dummyGO.transform.SetParent(parent, true);
      _dummyGO.transform.SetSiblingIndex(idx);

      _dummyGO.AddComponent<CanvasGroup>().alpha = 0f;



      var hand = _targetGO.FindDeep("Hand");
      if (hand != null) {
        hand.SetActive(true);

      }
      else {
        hand = Instantiate(_tutorialHandPrefab);
        hand.transform.SetParent(_tutorialModalTr, false);
        hand.transform.position = _targetGO.transform.position;

        //人差し指の位置を定数的に調整
        var baseHandPos = hand.GetRectTransform().anchoredPosition;
        // Offsets the hand from the target: x moves right by width/2.5 and y moves down by
        // height/4 from the centre, and the pivot term corrects for a pivot that is not at the
        // centre. Example: width 200 with pivot 0.5 gives +80, and pivot 0 adds another 100 for
        // +180, because that pivot sits on the left edge.
        var handPos = new Vector2(
          baseHandPos.x + _targetGO.GetRectTransform().sizeDelta.x / 2.5f + (_targetGO.GetRectTransform().pivot.x - 0.5f) * -1f * _targetGO.GetRectTransform().sizeDelta.x,
          hand.GetRectTransform().anchoredPosition.y - _targetGO.GetRectTransform().sizeDelta.y / 4 + (_targetGO.GetRectTransform().pivot.y - 0.5f) * - 1f * _targetGO.GetRectTransform().sizeDelta.y
        );
        hand.GetRectTransform().anchoredPosition = handPos;
      }
    }

    private void Clean() {


      if (_dummyGO == null || _targetGO == null) {
        return;
      }
      if (_callback != null) {
        _callback();
        _callback = null;
      }


      // These are read before Destroy so the target can return to the clone's exact slot.
      var id = _dummyGO.transform.GetSiblingIndex();
      var parent = _dummyGO.transform.parent;
      Destroy(_dummyGO);
      var hand = _targetGO.FindDeep("Hand", false);
      if (hand != null) {
        hand.SetActive(false);
      }


      // The target must leave the modal before the loop below, which destroys every remaining
      // modal child, including a hand made from the prefab.
      _targetGO.transform.SetParent(parent, true);
      _targetGO.transform.SetSiblingIndex(id);
      _targetGO.GetComponent<Button>().onClick.RemoveListener(Clean); 
      _targetGO = null;
      foreach (Transform child in _tutorialModalTr) {
        Destroy(child.gameObject);
      }

      _tutorialModalTr.gameObject.SetActive(false);
    }

    public void ForceStop() {
      if (_dummyGO != null) {
        Destroy(_dummyGO);
      }
      // Unlike Clean, this leaves the target where it is and still hooked to its Button, and it
      // drops the callback without calling it.
      _dummyGO = _targetGO = null;
      _callback = null;
      foreach (Transform child in _tutorialModalTr) {
        Destroy(child.gameObject);
      }
      _tutorialModalTr.gameObject.SetActive(false);
    }


  }
}

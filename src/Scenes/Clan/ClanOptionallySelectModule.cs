/*
 * Shows one clan at a time from a shuffled list, with its face scene, an optional speech line and
 * a position counter. It lets the player page through the clans and confirm one. SetData must run
 * first: it stores the decide callback, shuffles the clans and starts loading every clan's select
 * asset in one batch into _objects. SetImage clears the previous face scene and starts a coroutine
 * that waits for the batch before it builds the new one. On destroy, the coroutine is stopped and
 * the load handles are disposed.
 */
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.SceneController;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Clan
{
    public class ClanOptionallySelectModule : MonoBehaviour
    {

        [SerializeField] private FaceSceneController _clanImageFaceSceneController = null;
        [SerializeField] private Animator _clanSerifAnimator = null;
        [SerializeField] private Text _clanSerifText = null;
        [SerializeField] private Shared.ClanInfo _clanInfo = null;
        [SerializeField] private Text _clanNumText = null;

        private Action<string> _onClickDecideButton = null;
        private int _currentIndex = 0;

        private List<IDisposable> _loadSubs = null;
        Coroutine _currentCoroutine;

        public List<ClanMasterVO> _clanMasters { get; private set; }
        public void SetData(Action<string> onClickDecideButton, ClanBattleMasterVO clanBattleMaster)
        {
            _onClickDecideButton = onClickDecideButton;

            // Ordering by a fresh Guid per element shuffles the clans, so the browsing order
            // differs on each call; the random pick in ClanOptionallySelectPlayer also draws from
            // this list.
            _clanMasters = clanBattleMaster.clanMasters.OrderBy(_ => Guid.NewGuid()).ToList();

            // One load covers every clan's select asset, and SetWait later indexes the resulting
            // dictionary by select_asset_path; until the callback runs, _objects stays null and
            // SetWait keeps waiting.
            _loadSubs = SceneLoader.Instance.LoadAssetBundlesAsync(_clanMasters.Select(a => a.select_asset_path).ToList(), asset =>
            {
                _objects = asset;
            });
        }

        public void SetCurrentClanInfo()
        {
            var clanMaster = _clanMasters[_currentIndex];
            // A clan without a line hides the bubble; Rebind restarts the bubble's animation so it
            // replays on every page change.
            if (!string.IsNullOrEmpty(clanMaster.serif))
            {
                _clanSerifAnimator.gameObject.SetActive(true);
                _clanSerifAnimator.Rebind();
                _clanSerifText.text = clanMaster.serif;
            }
            else
            {
                _clanSerifAnimator.gameObject.SetActive(false);
            }

            SetImage(clanMaster);

            // At index 0 of five clans this reads "- 1/5 -".
            _clanNumText.text = "- " + (_currentIndex + 1) + "/" + _clanMasters.Count + " -";
        }

        Dictionary<string, UnityEngine.Object> _objects = null;

        public void SetImage(ClanMasterVO clanMaster)
        {
            _clanInfo.Set(clanMaster.code);
            _clanImageFaceSceneController.Dispose();
            _clanImageFaceSceneController.transform.DestroyAllChild(string.Empty);
            // Only the latest selection may build a face scene, so a coroutine still waiting from
            // an earlier page is stopped first.
            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
            }
            _currentCoroutine = StartCoroutine(SetWait(clanMaster.select_asset_path));
        }

        public void OnClickArrowButton(int num)
        {
            // Adding Count keeps the sum non-negative when stepping back: with 5 clans at index 0
            // and num -1, (0 - 1 + 5) % 5 = 4, the last clan; stepping forward from 4 gives 0.
            _currentIndex = (_currentIndex + num + _clanMasters.Count) % _clanMasters.Count;
            SetCurrentClanInfo();
        }

        public void OnClickDecideButton()
        {
            var currentMaster = _clanMasters[_currentIndex];
            // The accept action passes the captured clan code to the callback given to SetData;
            // the reject action is null.
            YesNoDialog dialog = YesNoDialog.Build("クラン選択", $"所属するクランを「{currentMaster.name}」に決定します。\nよろしいですか？",
                () => { _onClickDecideButton(currentMaster.code); }, null, "決定", "戻る");
            DialogManager.Open(dialog, true, false);
        }

        private IEnumerator SetWait(string path)
        {
            // Waits until the face controller object is active and the batch load has delivered
            // its assets.
            yield return new WaitWhile(() => !_clanImageFaceSceneController.gameObject.activeSelf || _objects == null);
            _clanImageFaceSceneController.CreateFaceScene(_objects[path] as GameObject, "GlobalMenu", 1);
        }
        private void OnDestroy()
        {
            DisposeLoad();
        }

        private void DisposeLoad()
        {
            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
                _currentCoroutine = null;
            }
            if (_loadSubs != null && _loadSubs.Count > 0)
            {
                _loadSubs.ForEach(a =>
                {
                    if (a != null)
                    {
                        a.Dispose();
                    }
                });
                _loadSubs = null;
            }
        }
    }
}

/*
 * Shows a paged carousel of enemy descriptions while a battle loads, with one description page and
 * one indicator dot per enemy. Initialize builds the pages and dots, and scroll callbacks move the
 * current index and refresh the view through PageUpdate. Update attaches each enemy's chip once
 * its asset appears in the scene loader's asset map. SendLoadComplete swaps the loading icon for a
 * finished icon only after SetCallBack has supplied a callback. PushLoadButton then plays a sound
 * and animation, waits one second, invokes the callback and tears the pages down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;

public class BattleLoadTipsControl : MonoBehaviour {

    [SerializeField]
    GameObject _dotBase;
    [SerializeField]
    GameObject _descriptionBase;
    [SerializeField]
	CarouselScrollView _scrollView;
    [SerializeField]
    GameObject _loadingIcon;
    [SerializeField]
    GameObject _loadingfinishIcon;
    [SerializeField]
    GameObject _rightArrow;
	[SerializeField]
	GameObject _leftArrow;
    [SerializeField]
    Transform _descriptionParent;
    [SerializeField]
    Transform _dotBaseParent;
	[SerializeField]
	Sprite _dotRed;
	[SerializeField]
	Sprite _dot;
    [SerializeField]
    Image _fadeImage;
    [SerializeField]
    SEData _battleStartSE;

	/// <summary>
	/// Zero-based index of the visible page; the carousel reports one-based pages, hence the -1 and
	/// +1 conversions in Initialize.
	/// </summary>
	int _nowIndex;

	List<UnityEngine.UI.Image> _dotList = new List<Image>();
    List<GameObject> _descriptionList = new List<GameObject>();
    /// <summary>
    /// Indices of enemies whose chip already exists, so Update creates each chip only once.
    /// </summary>
    List<int> _createdChipIndex = new List<int>();

    System.Action _callback;

    /// <summary>
    /// Guards PushLoadButton so the completion coroutine starts only once per Initialize.
    /// </summary>
    bool _buttonPushed;

    List<EnemyUnitMasterVO> _enemys;

    public void Initialize(List<EnemyUnitMasterVO> enemys)
    {
        // A null list hides the control and leaves _enemys unset, so Update keeps returning early.
        if (enemys == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        Time.timeScale = BattleSpeed.normal;

        _buttonPushed = false;

        _enemys = enemys;

		_nowIndex = 0;

        foreach (var enemy in enemys)
        {
            GameObject nowDescription = Instantiate(_descriptionBase,_descriptionParent);
            nowDescription.FindDeep("Name").GetComponent<Text>().text = enemy.name;
            nowDescription.FindDeep("Text").GetComponent<Text>().text = enemy.description;
            _descriptionList.Add(nowDescription);
			GameObject dot = Instantiate(_dotBase,_dotBaseParent);
			dot.SetActive(true);
			_dotList.Add(dot.GetComponent<Image>());
        }

		// The scroll view counts pages from 1, so page 1 maps to _nowIndex 0.
		_scrollView.Initialize((int newPage) => {
			_nowIndex = newPage - 1;
			PageUpdate();
		}, _nowIndex + 1);

        _loadingIcon.SetActive(true);
        _loadingfinishIcon.SetActive(false);
		PageUpdate();
        this.gameObject.SetActive(true);

		_fadeImage.colorTo(1f,Color.clear);

        // With a single enemy there is nothing to page through, so scrolling is turned off.
        if (enemys.Count == 1)
        {
            _scrollView.enabled = false;
        }else
        {
            _scrollView.enabled = true;
        }
        SceneLoader.Instance.SetOverlayCanvasCamera(this.GetComponent<Camera>());
    }

    private void Update()
    {
        if (_enemys == null)
        {
            return;
        }
        // Polls every frame because chip assets can arrive after Initialize; with three enemies
        // and only the second asset loaded, only index 1 gets a chip, and indices 0 and 2 are
        // retried next frame.
        for (int i = 0; i < _enemys.Count; i++)
        {
            if (!_createdChipIndex.Contains(i))
            {
                if (SceneLoader.Instance.assetBundleNameToAssetMap.ContainsKey(_enemys[i].chip_path))
                {
                    Transform chipBase = _descriptionList[i].FindDeep("EnemyChip").transform;
                    ChipController chip = ChipController.Create((GameObject)SceneLoader.Instance.assetBundleNameToAssetMap[_enemys[i].chip_path], chipBase, 0.8f);
                    chip.SetSortingGroup("Overlay",13);
                    _createdChipIndex.Add(i);
                }
            }
        }
    }

    void PageUpdate()
    {
		for (int i = 0; i < _dotList.Count; i++)
		{
			_dotList[i].sprite = (i != _nowIndex) ? _dot : _dotRed;
		}
		for (int i = 0; i < _descriptionList.Count; i++)
		{
            _descriptionList[i].SetActive(i == _nowIndex);
		}
        // With 3 pages, index 2 hides the right arrow and index 0 hides the left; with one page
        // both are hidden.
        _rightArrow.SetActive(_nowIndex != _dotList.Count-1);
        _leftArrow.SetActive(_nowIndex != 0);
    }

    public void SendLoadComplete()
    {
        // Completion is shown only if a callback is registered; if SetCallBack has not been called
        // yet, the loading icon stays.
        if (_callback != null)
        {
            _loadingIcon.SetActive(false);
            _loadingfinishIcon.SetActive(true);
        }
    }

    public void PushLoadButton()
    {
        if (_buttonPushed == true)
        {
            return;
        }
        _buttonPushed = true;
        StartCoroutine(WaitLoadCompleteAnimation());
    }

	public void SetCallBack(System.Action callback)
	{
        _callback = callback;
	}

    IEnumerator WaitLoadCompleteAnimation()
    {
        SoundManager.Instance.PlaySE(_battleStartSE);
        _loadingfinishIcon.GetComponent<Animator>().Play("load_finish_push");
        // Hides the current page while the push animation plays.
        if (_nowIndex < _descriptionList.Count)
        {
            _descriptionList[_nowIndex].SetActive(false);
        }
        // Gives the sound and animation one second before the callback runs.
        yield return new WaitForSeconds(1);
		// Requires SetCallBack to have been called before PushLoadButton.
		_callback();
        _descriptionParent.DestroyAllChild("");
        _dotBaseParent.DestroyAllChild("");
        // Dispose clears the lists and nulls _enemys, which stops Update's polling until the next
        // Initialize.
        Dispose();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// メモリ解放
    /// </summary>
    void Dispose()
    {
        _dotList.Clear();
        _descriptionList.Clear();
        _createdChipIndex.Clear();
        _enemys = null;
    }
}

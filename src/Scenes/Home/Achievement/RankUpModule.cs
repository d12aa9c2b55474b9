/*
 * Drives a rank-up panel through a small state machine. Initialize fills the before and after
 * values for rank, max AP and max unit level, flattens the stat rows and sets state to TANKO.
 * ShowInfoAsync is a coroutine that plays the effect and expands each row in turn, moving state to
 * POPNUM and then CLOSE. OnClick passes the current state as an int to the caller's handler, so
 * the handler can tell which phase was clicked. The tween methods return slide animations for the
 * ribbon and the main content, which the caller runs.
 */
#pragma warning disable 649
namespace Scenes.Home.Achievement
{
	using System.Collections;

	using System.Collections.Generic;

	using UnityEngine;

	using UnityEngine.UI;
	using Jalriren.VO;
	using Scenes.Shared;
	using Jalriren.Util;

	public class RankUpModule : MonoBehaviour
	{
		private RankUpVO _rankUpVO;

		[SerializeField]
		private RectTransform _ribonRt;

		[SerializeField]
		private RectTransform _mainContentRt;

		[SerializeField]
		private ImageNum _beforeRankNum;

		[SerializeField]
		private ImageNum _afterRankNum;

		[SerializeField]
		private Text _beforeApText;

		[SerializeField]
		private Text _afterApText;

		[SerializeField]
		private Text _beforeMaxJobLevelText;

		[SerializeField]
		private Text _afterMaxJobLevelText;

		[SerializeField]
		private RectTransform _apHealedRt;

		[SerializeField]
		private Text _apHealedText;

		[SerializeField]
		private Button _button;

		[SerializeField]
		private ParticleSystem _effect;

		private System.Action<int> _onClick;

		/// <summary>
		/// OnClick passes the ordinal, so the handler receives TANKO 0, POPNUM 1, CLOSE 2 and NONE
		/// 3; reordering the entries changes those numbers.
		/// </summary>
		public enum STATE
		{
			TANKO,
			POPNUM,
			CLOSE,
			NONE
		}

		public STATE state = STATE.NONE;
		
		public void Initialize(RankUpVO rankUpVO, int healAP, System.Action<int> onClick)
		{
			state = STATE.TANKO;

			this.gameObject.SetActive(true);
			this._button.interactable = true;
			(this._beforeApText.transform as RectTransform).localScale = new Vector3(2f, 0, 1);
			(this._afterApText.transform as RectTransform).localScale = new Vector3(2f, 0, 1);
			(this._beforeMaxJobLevelText.transform as RectTransform).localScale = new Vector3(2f, 0, 1);
			(this._afterMaxJobLevelText.transform as RectTransform).localScale = new Vector3(2f, 0, 1);
			this._apHealedRt.localScale = new Vector3(2f, 0, 1);

			this._onClick = onClick;

			_rankUpVO = rankUpVO;
			_afterRankNum.CreateNum(rankUpVO.after_rank, ImageNum.ALIGNMENT.RIGHT);
			_beforeRankNum.CreateNum(rankUpVO.before_rank, ImageNum.ALIGNMENT.RIGHT);

			_beforeApText.text = Utils.ConvertIntegerToCommaString(rankUpVO.before_max_ap);
			_beforeMaxJobLevelText.text = Utils.ConvertIntegerToCommaString(rankUpVO.before_max_unit_level);
			_afterApText.text = Utils.ConvertIntegerToCommaString(_rankUpVO.after_max_ap);
			_afterMaxJobLevelText.text = Utils.ConvertIntegerToCommaString(_rankUpVO.after_max_unit_level);

			// Message saying how much AP was recovered, built from healAP.
			_apHealedText.text = "APが" + healAP + "回復しました";
		}

		public IEnumerator ShowInfoAsync()
		{
			state = STATE.POPNUM;
			_effect.Play();
			// Each row starts 0.2 s after the previous one and its tween lasts 0.2 s; six waits of
			// 0.2 s mean state becomes CLOSE about 1.2 s after the coroutine starts.
			yield return new WaitForSeconds(0.2f);
			(this._beforeApText.transform as RectTransform).scaleTo(0.2f, new Vector3(1, 1, 1), GoEaseType.Linear);
			yield return new WaitForSeconds(0.2f);
			(this._afterApText.transform as RectTransform).scaleTo(0.2f, new Vector3(1, 1, 1), GoEaseType.Linear);
			yield return new WaitForSeconds(0.2f);
			(this._beforeMaxJobLevelText.transform as RectTransform).scaleTo(0.2f, new Vector3(1, 1, 1), GoEaseType.Linear);
			yield return new WaitForSeconds(0.2f);
			(this._afterMaxJobLevelText.transform as RectTransform).scaleTo(0.2f, new Vector3(1, 1, 1), GoEaseType.Linear);
			yield return new WaitForSeconds(0.2f);
			this._apHealedRt.scaleTo(0.2f, new Vector3(1, 1, 1), GoEaseType.Linear);
			yield return new WaitForSeconds(0.2f);

			state = STATE.CLOSE;
		}

		public void OnClick()
		{
			// Sends the state as an int, so the same button can serve every phase.
			this._onClick(((int)state));
		}

		public void Dispose()
		{
			// Turned off before hiding, so the button no longer takes clicks.
			this._button.interactable = false;

			this.gameObject.SetActive(false);
		}

		public GoTween RibonFadeInTween()
		{
			// Moves the ribbon to Y 0 over 0.5 s; the fade-out methods move to Y 640 instead,
			// using ease-in curves.
			return _ribonRt.anchoredPositionTo(0.5f, new Vector2(_ribonRt.anchoredPosition.x, 0), GoEaseType.ExpoOut);
		}

		public GoTween MainFadeInTween()
		{
			return _mainContentRt.anchoredPositionTo(0.5f, new Vector2(_mainContentRt.anchoredPosition.x, 0), GoEaseType.BackOut);
		}

		public GoTween RibonFadeOutTween()
		{
			return _ribonRt.anchoredPositionTo(0.5f, new Vector2(_ribonRt.anchoredPosition.x, 640), GoEaseType.ExpoIn);
		}

		public GoTween MainFadeOutTween()
		{
			return _mainContentRt.anchoredPositionTo(0.5f, new Vector2(_mainContentRt.anchoredPosition.x, 640), GoEaseType.BackIn);
		}
	}
}

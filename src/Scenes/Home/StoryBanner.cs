/*
 * Shows one story chapter on the home banner: title, part and chapter text, a background chosen by
 * episode, a continuation marker and a badge. Initialize starts from the chapter
 * GetCurrentChapter(0) returns. If there is none, it falls back to the last saved episode or
 * SATANAEL and shows the pager. The pager steps through the four episodes in a fixed cycle,
 * copying the old content aside for the paging animation. Clicking the banner saves the episode,
 * so a later fallback returns to it, then opens that story.
 */
using System;
using Jalriren.UI;
using Jalriren.Core;
using Jalriren.Extensions;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Home
{
	public class StoryBanner : MonoBehaviour
	{

		[SerializeField] Text _titleText;
		[SerializeField] Text _numberText;
		[SerializeField] RawImage _backgroundImage;
		[SerializeField] Texture2D _mainStoryTexture2D;
		[SerializeField] Texture2D _storyWithSaturnaelTexture2D;
		[SerializeField] Texture2D _storyWithBeelzebubTexture2D;
		[SerializeField] Texture2D _storyWithAzazelTexture2D;
		[SerializeField] Texture2D _storyWithSamaelTexture2D;
		[SerializeField] GameObject _pager;
		[SerializeField] Animator _pagingAnimator;
		[SerializeField] GameObject _toBeContinued;
		[SerializeField] GameObject _content;
		[SerializeField] Transform _prevContentContainer;
		
		[SerializeField] BadgeIcon _badgeIcon;

		/// <summary>
		/// Chapter being shown. It is null until SetAttributesBy runs, and GetNextChapterMasterVO
		/// uses that to choose the saved or first episode.
		/// </summary>
		ChapterMasterVO _chapterMasterVO;

		public void OnClickPager () {
			// prevContentContainer内を空にする
			_prevContentContainer.DestroyAllChild ();
			// prevContentContainerにcontentをコピー
			GameObject prevContent = Instantiate (_content, _prevContentContainer);
			prevContent.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
			// paging animatorをアクティブに
			_pagingAnimator.gameObject.SetActive (true);
			// paging animatorの再生
			_pagingAnimator.Play ();
			
			var nextChapterMasterVO = GetNextChapterMasterVO ();
			SetAttributesBy(nextChapterMasterVO);
		}

		public void OnClickBanner () {
			StoryBannerStatus.Instance.currentBanner = _chapterMasterVO.episode;
			StoryBannerStatus.Instance.Save();
			
			// ストーリーシーンへ
			Jalriren.SceneController.WorldStorySceneController.Load(_chapterMasterVO.episode);
		}

		public void Initialize()
		{
			// 一番新しく開いているストーリーを抽出
			ChapterMasterVO chapterMasterVO = ChapterMasterVO.GetCurrentChapter(0);
			// なければサタナエルストーリー1ページ目
			if (chapterMasterVO == null) {
				chapterMasterVO = GetNextChapterMasterVO();
				_pager.SetActive(true);
			}
			SetAttributesBy (chapterMasterVO);
		}

		public void SetAttributesBy (ChapterMasterVO chapterMasterVO) {
			_chapterMasterVO = chapterMasterVO;
			_titleText.text = chapterMasterVO.title;
			_numberText.text = BuildNumberText ();
			_backgroundImage.texture = PickBackgroundTexture ();
			// HasNext drives both the continuation marker and the badge: with no further chapter,
			// the marker shows and the badge gets false.
			_toBeContinued.SetActive (!HasNext ());
			
			_badgeIcon.Set(HasNext(), BadgeVO.Kinds.MainQuest);
		}

		bool HasNext () {
			return ChapterMasterVO.GetCurrentChapter (_chapterMasterVO.episode) != null;
		}

		ChapterMasterVO GetNextChapterMasterVO () {
			// 未指定の場合
			if (_chapterMasterVO == null) {
				// 前回表示したものがあれば
				if (
				    Enum.IsDefined(typeof(ChapterMasterVO.EPISODE_KIND), StoryBannerStatus.Instance.currentBanner)
				    && StoryBannerStatus.Instance.currentBanner != 0){
					// そのエピソード
					return ChapterMasterVO.GetCurrentChapter(StoryBannerStatus.Instance.currentBanner, false);
				}
				// 最初はサタナエルから順に表示していく
				return ChapterMasterVO.GetCurrentChapter((int)ChapterMasterVO.EPISODE_KIND.SATANAEL, false);
			}

			// Cycle order is SATANAEL, BEELZEBUB, SAMAEL, AZAZEL, then back to SATANAEL; any other
			// episode yields null.
			switch((ChapterMasterVO.EPISODE_KIND)_chapterMasterVO.episode)
			{
			case ChapterMasterVO.EPISODE_KIND.SATANAEL:
				return ChapterMasterVO.GetCurrentChapter((int)ChapterMasterVO.EPISODE_KIND.BEELZEBUB, false);
			case ChapterMasterVO.EPISODE_KIND.BEELZEBUB:
				return ChapterMasterVO.GetCurrentChapter((int)ChapterMasterVO.EPISODE_KIND.SAMAEL, false);
			case ChapterMasterVO.EPISODE_KIND.SAMAEL:
				return ChapterMasterVO.GetCurrentChapter((int)ChapterMasterVO.EPISODE_KIND.AZAZEL, false);
			case ChapterMasterVO.EPISODE_KIND.AZAZEL:
				return ChapterMasterVO.GetCurrentChapter((int)ChapterMasterVO.EPISODE_KIND.SATANAEL, false);
			default:
				return null;
			}
		}

		/// <summary>
		/// Any episode outside the four routes gets the main story image.
		/// </summary>
		Texture2D PickBackgroundTexture () {
			switch((ChapterMasterVO.EPISODE_KIND)_chapterMasterVO.episode)
			{
			case ChapterMasterVO.EPISODE_KIND.SAMAEL:
				return _storyWithSamaelTexture2D;
			case ChapterMasterVO.EPISODE_KIND.BEELZEBUB:
				return _storyWithBeelzebubTexture2D;
			case ChapterMasterVO.EPISODE_KIND.AZAZEL:
				return _storyWithAzazelTexture2D;
			case ChapterMasterVO.EPISODE_KIND.SATANAEL:
				return _storyWithSaturnaelTexture2D;
			default:
				return _mainStoryTexture2D;
			}
		}

		string BuildNumberText () {
			// Example: part 2, an episode name and chapter 3 give the part digits plus 部, the name
			// plus 編, then the chapter digits plus 章; an empty name drops the middle piece.
			string partText = _chapterMasterVO.part.ToString ().ToFullWidth () + "部 ";
			string episodeNameText = !string.IsNullOrEmpty (_chapterMasterVO.episodeName) ? (_chapterMasterVO.episodeName + "編 ") : string.Empty;
			string chapterText = _chapterMasterVO.chapter.ToString ().ToFullWidth () + "章";
			return partText + episodeNameText + chapterText;
		}
	}
}

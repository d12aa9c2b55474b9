/*
 * Runs the force selection screen as chains of coroutines, where animations on the base animator
 * alternate with dialogue lines that each wait for a tap on the front modal. Initialize plays the
 * intro, or a longer tutorial version if tutorial 12 is not yet unlocked, then hides the modal so
 * a card can be chosen. Picking a card asks the player proxy to set the group. Its callback shows
 * the chosen force's card art, replays the tap-driven dialogue with the force name filled in and
 * finally calls the close callback.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.MageWars
{
	public class MageWarsForceSelectScreen : ScreenBase
	{
		public override Action onReturnClick => null;

		[SerializeField] private Animator _baseAnimator;
		[SerializeField] private List<RawImage> _selectedCardRawImage;
		[SerializeField] private Text _ownerSerifText;
		[SerializeField] private GameObject _frontModal;

		[SerializeField] private SEData _decideMageSE;

		[SerializeField]
		private Texture _azazelTexture;
		[SerializeField]
		private Texture _beelzebubTexture;
		[SerializeField]
		private Texture _samaelTexture;
		[SerializeField]
		private Texture _satanaelTexture;



		/// <summary>
		/// Maps group ids 1 to 4 to force names, in the same order OnClickCard uses for the card
		/// textures; ReplaceSerif uses it to fill the (force) placeholder.
		/// </summary>
		public static Dictionary<int, string> unitGroupDic = new Dictionary<int, string>()
        {
            { 1, "サマエル" },
            { 2, "ベルゼブブ" },
            { 3, "アザゼル" },
            { 4, "サタナエル" }
        };

		List<string> _firstSerif = new List<string>()
		{
			"お疲れ様です。主様、今回も魔道戦が開催されます。\nでは、さっそく…勢力を決めますので、\nこの4枚のカードから1枚カードを選んでください",
		};
		List<string> _firstTutorialSerif = new List<string>()
		{
			"お疲れ様です。主様、戦いには慣れてきましたか？\nそれではこれから、主様の「勢力」を決めたいと思います。",
		};

		List<string> _secondTutorialSerif = new List<string>()
		{
			"勢力とはかの天界大戦争時、魔導師と堕天使たちを率いていた、\n4人の女神がそれぞれ率いる勢力のことを指します。",
			"こちらの勢力は、魔導戦などで使用されます。\n主様は戦線に復帰されたばかりなので、\nもっと戦い方になれてきたら、魔導戦に挑戦しましょう。",
			"またこちらの勢力は一定期間ごと切り替わります。\n魔導戦参加のタイミングはエルがお知らせいたします。",
		};

		List<string> _thirdTutorialSerif = new List<string>()
		{
				"では、さっそく…勢力を決めます。\nこの4枚のカードから1枚カードを選んでください。",
		};

		List<string> _afterSelectSerif = new List<string>()
		{
			"主様は(force)勢力のようですね。",
			"それでは勢力決めはこちらで終了です。\n何かわからなくなりましたらヘルプをご参照ください。",
		};

		string ANIM_IN = "MageWars_Entrance_in";
		string ANIM_FAST_IN = "MageWars_fast_in";
		string MEGAMI_IN = "MageWars_Megami_in";
		string ANIM_FAST_CARD_IN = "MageWars_fast_card_in";
		string ANIM_DEFAULT = "MageWars_Entrance_Default";
		string ANIM_CARD = "MageWars_Card";
		string ANIM_OUT = "MageWars_Entrance_out";

		private bool tapModal;
		private Action _closeCallback;
		private IDisposable _faceSceneLoadSub;

		public void Initialize(Action closeCallback)
		{
			_closeCallback = closeCallback;

			List<IEnumerator> coroutines = new List<IEnumerator>()
			{
				PlayAnimation(ANIM_IN),
				PlayOwnerSerif(_firstSerif, true),
				PlayAnimation(ANIM_DEFAULT),
			};

			if (!App.core.playerVO.IsUnlockTutorial(12))
			{
				App.proxy.tutorialProxy.Show(12, null);
				coroutines = new List<IEnumerator>()
				{
					PlayAnimation(ANIM_FAST_IN),
					PlayOwnerSerif(_firstTutorialSerif, true),
					PlayAnimation(MEGAMI_IN),
					PlayOwnerSerif(_secondTutorialSerif, true),
					PlayAnimation(ANIM_FAST_CARD_IN),
					PlayOwnerSerif(_thirdTutorialSerif, true),
					PlayAnimation(ANIM_DEFAULT),
				};
			}


			StartCoroutine(Play(coroutines, () =>
			{
				_frontModal.SetActive(false);
			}));
		}

		/// <summary>
		/// Each step is started and awaited before the next, so the list runs strictly in order and
		/// the callback runs only after the last step.
		/// </summary>
		private IEnumerator Play(List<IEnumerator> coroutines, Action callback)
		{
			foreach(var coroutine in coroutines)
			{
				yield return StartCoroutine(coroutine);
			}

			callback();
		}

		private IEnumerator PlayOwnerSerif(List<string> serifs, bool isClose = true)
		{
			for (var i = 0; i < serifs.Count; i++)
			{
				// Reset for each line so a tap made for the previous line cannot skip this one.
				tapModal = false;
				_ownerSerifText.text = ReplaceSerif(serifs[i]);
				// With isClose true, every line waits for a tap; with false, the last line does
				// not wait, so for three lines only i = 0 and 1 block.
				yield return new WaitWhile(() => { return !tapModal && (isClose || i < serifs.Count - 1); });
			}
		}

		string ReplaceSerif(string serif)
		{
			// A group missing from the dictionary yields an empty force name.
			var forceName = !unitGroupDic.ContainsKey(App.core.playerVO.group) ? string.Empty : unitGroupDic[App.core.playerVO.group];
			return serif.Replace("(player)", App.core.playerVO.name)
				.Replace("(force)", forceName);
		}

		private IEnumerator PlayAnimation(string animationName, float waitSecond = 0.0f)
		{
			_baseAnimator.Play(animationName);
			// Waiting one frame lets the Animator enter the new state before normalizedTime is
			// read; otherwise the previous state's time could end the wait at once.
			yield return null;
			yield return new WaitWhile(() => { return _baseAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f; });
			yield return new WaitForSeconds(waitSecond);
		}

		public void OnClickCard(int index)
		{
			App.proxy.playerProxy.SetGroup(() =>
			{
				SoundManager.Instance.PlaySE(_decideMageSE);
				_frontModal.SetActive(true);
				Texture backTexture = null;
				switch(App.core.playerVO.group) 
				{
					case 1:
						backTexture = _samaelTexture;
						break;
					case 2:
						backTexture = _beelzebubTexture;
						break;
					case 3:
						backTexture = _azazelTexture;
						break;
					case 4:
						backTexture = _satanaelTexture;
						break;
				}
				foreach(var selectedCardRawImage in _selectedCardRawImage) 
				{
					selectedCardRawImage.texture = backTexture;
				}

				List<IEnumerator> coroutines = new List<IEnumerator>()
				{
					PlayAnimation(ANIM_CARD + index),
					PlayOwnerSerif(_afterSelectSerif, true),
					PlayAnimation(ANIM_OUT),
				};
				_ownerSerifText.text = string.Empty;

				StartCoroutine(Play(coroutines, _closeCallback));

				// Runs right after the sequence starts, without waiting for it to finish.
				SceneLoader.Instance.globalMenu.Initialize();
			});
		}

		public void OnClickFrontModal()
		{
			tapModal = true;
		}

		private void DisposeFaceSceneLoadCallBack()
		{
			// Clearing the field makes repeated calls do nothing.
			if (_faceSceneLoadSub != null)
			{
				_faceSceneLoadSub.Dispose();
				_faceSceneLoadSub = null;
			}
		}
	}
}

/*
 * Shows a daily login bonus with an NPC face, the NPC's name and a voice line. Initialize stores
 * the data and the finish callback. Create then activates the object, builds the item list and
 * plays the voice after a short delay. Clicks are ignored until the item list reports it is done.
 * The first accepted click opens the item dialog, and closing that dialog plays the out animation
 * and calls the stored callback.
 */
using System;
using System.Collections.Generic;
using Jalriren.VO;
using Jalriren.Util;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Sound;
using Jalriren.Core;
using Jalriren.SceneController;

namespace Scenels.LoginBonus
{
	public class NormalLoginBonus : MonoBehaviour 
	{
		const int END_DAY = 7;

		[SerializeField]
		private FaceSceneController _npcSceneController;
		[SerializeField]
		private Text _voiceText; 
		[SerializeField]
		private Text _npcText;
		[SerializeField]
		private Animator _anim;
		[SerializeField]
		private LoginBonusItemList _itemList;

		private LoginBonusVO _loginBonus;
		private VoiceMasterVO _pickVoice;
		private NpcMasterVO _npc;

		private System.Action _onClickAfterDialogShowed;
		/// <summary>
		/// Set true only by the item list's completion callback and cleared by the first accepted
		/// click, so OnClick opens at most one dialog per Create.
		/// </summary>
		private bool _ableToNext;

		public void Initialize(LoginBonusVO loginBonus, VoiceMasterVO pickVoice, NpcMasterVO npcMaster, System.Action onClickAfterDialogShowed)
		{
			_loginBonus = loginBonus;
			_pickVoice = pickVoice;
			_npc = npcMaster;

			_onClickAfterDialogShowed = onClickAfterDialogShowed;
		}

		public void Create()
		{
			gameObject.SetActive(true);
			_ableToNext = false;

			CreateNpc();

			_itemList.CreateItemList(_loginBonus, ()=> 
			{
				_ableToNext = true;
			});

			Utils.DelayCall (0.2f, () => 
			{
				PlayVoice();
			});	
		}

		private void CreateNpc()
		{
			// Without an NPC, the face scene and both texts are left as they were.
			if(_npc == null) 
			{
				return;
			}
			GameObject npcObj = (GameObject)SceneLoader.Instance.assetBundleNameToAssetMap[_npc.FaceScenePath()];
			_npcSceneController.CreateFaceScene(npcObj);

			_npcText.text = _npc.name;
			_voiceText.text = _pickVoice.message;
		}

		public void PlayVoice()
		{
			GameObject voiceObj = (GameObject)SceneLoader.Instance.assetBundleNameToAssetMap[_pickVoice.voice_path];
			VoiceData voice = voiceObj.GetComponent<VoiceData>();
			SoundManager.Instance.PlayVoice(voice);
		}


		public void OnClick()
		{
			if(!_ableToNext) return;
			_ableToNext = false;

			ItemVO itemVO = _itemList.getItemVO;
			List<ItemVO> itemVOs = new List<ItemVO>(){ itemVO };

			var dialog = GetItemDialog.Build(itemVOs, _loginBonus.master.name + "として以下のアイテムを入手しました", ()=> 
			{
				_anim.Play("LoginBonus_out");
				_onClickAfterDialogShowed();
			});
			DialogManager.Open(dialog, true);
		}
	}
}

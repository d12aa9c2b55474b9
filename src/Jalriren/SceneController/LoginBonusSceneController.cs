/*
 * Drives the login bonus scene. The static Load takes the first common bonus and every non-common
 * bonus available now, and picks a random NPC and voice for the common one. It hands these to the
 * scene through two callbacks: one queues asset bundle names, the other calls Initialize. On
 * entry, the normal bonus is shown if there is one; otherwise the specials start. Each finished
 * bonus calls ShowNextLoginBonus, which steps through the specials in list order and, after the
 * last, clears the pending bonuses and returns to the default scene.
 */
using System;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using System.Collections.Generic;
using Scenels.LoginBonus;
using UnityEngine;

namespace Jalriren.SceneController
{
	public class LoginBonusSceneController : SceneControllerBase {
		public override string sceneName { get { return "LoginBonus"; } }
		
		public override bool ableToReturnButton { get { return false; } }

		[SerializeField] private NormalLoginBonus _normalLoginBonus;
		[SerializeField] private SpecialLoginBonus _specialLoginBonus;
		
		private LoginBonusVO _loginBonusVO;
		private List<LoginBonusVO> _specialLoginBonusVOs;
		
		/// <summary>
		/// Index of the next special bonus to show; only ShowNextLoginBonus advances it.
		/// </summary>
		private int _specialLoginBonusIndex = 0;

		protected override void Awake ()
		{
			base.Awake ();
			onBeforeEnter += ()=>{
				
				// シーン遷移の際に残ってるとゲーム続行できないので破棄
				SceneLoader.Instance.QuitGlobalMenu(true);

				if (_loginBonusVO != null) {
					_normalLoginBonus.Create ();
				} else {
					ShowNextLoginBonus ();
				}
			};
		}

		public static void Load (List<LoginBonusVO> loginBonusVOs) {
			// 未受け取りのログインボーナスがあれば通常ログインボーナスを探す
			LoginBonusVO commonLoginBonusVO = loginBonusVOs.Find(a => a.master.isCommon);
			// 未受け取りのログインボーナスがあれば特別ログインボーナスを探す
			List<LoginBonusVO> specialLoginBonusVOs = loginBonusVOs.FindAll(a => !(a.master.isCommon) && a.master.IsAvailable(App.Now));
			// 通常報酬用にランダムなキャラクターを設定
			NpcMasterVO npcMaster = null;
			VoiceMasterVO pickVoice = null;
			// The NPC and voice are picked only when a common bonus exists; otherwise both stay
			// null and no bundle is queued for them.
			if (commonLoginBonusVO != null) {
				// Random.Range with int bounds excludes the maximum, so any of the four groups can
				// be drawn; each group maps to a fixed NpcMasterDic key.
				switch(_loginBonusNpcList[UnityEngine.Random.Range(0, _loginBonusNpcList.Count)])
				{
				case Jalriren.VO.UnitMasterVO.GROUP.AZAZEL:
					npcMaster = MasterVO.Instance.NpcMasterDic[25.ToString()];
					break;
				case Jalriren.VO.UnitMasterVO.GROUP.SAMAEL:
					npcMaster = MasterVO.Instance.NpcMasterDic[26.ToString()];
					break;
				case Jalriren.VO.UnitMasterVO.GROUP.SATURNAEL:
					npcMaster = MasterVO.Instance.NpcMasterDic[23.ToString()];
					break;
				case Jalriren.VO.UnitMasterVO.GROUP.BEELZEBUB:
					npcMaster = MasterVO.Instance.NpcMasterDic[24.ToString()];
					break;
				}
				pickVoice = npcMaster != null ? VoiceMasterVO.PickVoice (15, 0, npcMaster.code) : null;
			}

			SceneLoader.Instance.LoadSceneAsync ("LoginBonus", (c) => {
				var sceneController = c as LoginBonusSceneController;
				sceneController.BuildLoadAsseBundleNameList (specialLoginBonusVOs, pickVoice, npcMaster);
			}, (c) => {
				var sceneController = c as LoginBonusSceneController;
				sceneController.Initialize (commonLoginBonusVO, specialLoginBonusVOs, pickVoice,npcMaster);
			});
		}

		public void Initialize (LoginBonusVO loginBonusVO, List<LoginBonusVO> specialLoginBonusVOs, VoiceMasterVO pickVoice, NpcMasterVO npcMaster) {
			_loginBonusVO = loginBonusVO;
			// ShowNextLoginBonus is passed as the completion callback, so closing the normal bonus
			// leads into the specials.
			_normalLoginBonus.Initialize (_loginBonusVO, pickVoice, npcMaster,ShowNextLoginBonus);
			_specialLoginBonusVOs = specialLoginBonusVOs;
			_specialLoginBonus.Initialize (ShowNextLoginBonus);
		}

		void ShowNextLoginBonus () {
			// Example with two specials: the first and second calls create them at index 0 and 1,
			// and the third call ends the scene; with none, the first call ends it.
			if (_specialLoginBonusIndex >= _specialLoginBonusVOs.Count) {
				// ログインボーナスおしまい
				App.core.loginBonusVOs.Clear ();
				App.LoadDefaultScene ();
			} else {
				_specialLoginBonus.Create (_specialLoginBonusVOs [_specialLoginBonusIndex]);
				_specialLoginBonusIndex++;
			}
		}

		void BuildLoadAsseBundleNameList (List<LoginBonusVO> specialLoginBonusVOs, VoiceMasterVO pickVoice, NpcMasterVO npcMaster) {

			// ボイス
			if (pickVoice != null) {
				SceneLoader.Instance.loadAssetBundleNameList.Add (pickVoice.voice_path);
			}
		
			// キャラクター
			if (npcMaster != null) {
				SceneLoader.Instance.loadAssetBundleNameList.Add (npcMaster.FaceScenePath(-1));
			}
			
			// 特別ログインボーナス分
			specialLoginBonusVOs.ForEach(a => {
				SceneLoader.Instance.loadAssetBundleNameList.Add (a.master.image_path);
			});
		}
		
		static List<Jalriren.VO.UnitMasterVO.GROUP> _loginBonusNpcList = new List<VO.UnitMasterVO.GROUP>()
		{
			Jalriren.VO.UnitMasterVO.GROUP.AZAZEL,
			Jalriren.VO.UnitMasterVO.GROUP.SAMAEL,
			Jalriren.VO.UnitMasterVO.GROUP.SATURNAEL,
			Jalriren.VO.UnitMasterVO.GROUP.BEELZEBUB
		};
	}
}

/*
 * Plays battle visual effects from prefabs already loaded into BattleAssets, along with their
 * sound when a matching sound asset was loaded. Ordinary effects are spawned at a position and
 * destroy themselves after one play of "anime_1". A special skill effect is kept as the single
 * chain effect. While it plays, Update reads its screen_control chain every frame and moves both
 * the effect and the camera against it. When it completes, the camera returns to default before
 * onComplete runs.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Core.AssetBundle;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.Sound;

namespace Jalriren.Battle
{
    public class BattleEffectManager : MonoBehaviour
    {
        /// <summary>
        /// Scale given to every spawned AnimController; Update divides it by the combined scale of
        /// the screen chain.
        /// </summary>
        static float SCALE = 0.02f;
        [SerializeField]
        CameraController _cameraController;

        AnimController _chainEffectController;
        List<Transform> _chainSreenControllerParts;

        public void InitCameraScale(float scale)
        {
            _cameraController.InitDefaultCameraSize(scale);
        }

        public void PlayEffect(string effectName,Vector3 pos,int priority)
        {
            // Effect prefabs are looked up as effect_chip_path + name + "/" + name + "_control";
            // if none is loaded, the call does nothing, not even the sound.
            var loadedEffectPrefab = BattleAssets.Instance.GetAsset<GameObject>(AssetBundlePaths.effect_chip_path + effectName + "/" + effectName + "_control");
            if (loadedEffectPrefab == null)
            {
                 return;
            }
            GameObject seData = BattleAssets.Instance.GetAsset<GameObject>(AssetBundlePaths.se_path + "se_" + effectName);

            if(seData != null)
            {
                var seSrc = seData.GetComponent<SEData>();
                SoundManager.Instance.PlaySE(seSrc);
            }

            var effect = GameObject.Instantiate(loadedEffectPrefab,transform);
            var effectController = effect.AddComponent<AnimController>();
            effectController.SetScale(SCALE);
            // Sorting order is 2 plus priority within the Default layer, so a higher priority
            // draws above lower ones.
            effectController.SetSortingGroup("Default",2+priority);
            // Vector3.back shifts the effect one unit toward negative z from the given position.
            effectController.transform.position = pos + Vector3.back;

            // Refresh and Play are deferred through Utils.NextFrameCall, so they run after the new
            // object has been in the scene for a frame.
            Utils.NextFrameCall(()=>{

                effectController.gameObject.Refresh();
                effectController.Play("anime_1", false,()=>{
                    GameObject.Destroy(effectController.gameObject);
                }, false, 1);

            });
        }

        public void PlaySpecialSkillEffect(GameObject loadedEffectPrefab,string effectName,System.Action onComplete)
        {
            // Only one chain effect exists at a time, so any running one is destroyed first.
            ClearPlayingChainEffect();

            var effect = GameObject.Instantiate(loadedEffectPrefab,transform);

            _chainEffectController = effect.AddComponent<AnimController>();
            _chainEffectController.SetScale(SCALE);
            _chainEffectController.SetSortingGroup("Overlay", -1);

            GameObject seData = BattleAssets.Instance.GetAsset<GameObject>(AssetBundlePaths.se_path + "se_" + effectName);

            if (seData != null)
            {
                var seSrc = seData.GetComponent<SEData>();
                SoundManager.Instance.PlaySE(seSrc);
            }

            Utils.NextFrameCall(() => {

                _chainEffectController.gameObject.Refresh();

                // The screen_control part and its chain of first children down to a leaf are
                // collected, so Update can read their combined transform.
                var screenController = effect.FindDeep("screen_control", false);
                if(screenController != null)
                {
                    _chainSreenControllerParts = new List<Transform>();
                    _chainSreenControllerParts.Add(screenController.transform);

                    Transform t = screenController.transform.GetChild(0);
                    while(t != null)
                    {
                        _chainSreenControllerParts.Add(t);
                        if (t.childCount > 0)
                        {
                            t = t.GetChild(0);
                        }
                        else
                        {
                            t = null;
                        }
                    }

                }

                _chainEffectController.Play("anime_1", false, () =>
                {
                    OnEndChainEffect();
                    onComplete();
                }, false, 1);

            });
        }

        void Update()
        {
            if (_chainSreenControllerParts == null || _chainEffectController == null)
            {
                return;
            }

            Vector3 difPos = Vector3.zero;
            _chainSreenControllerParts.ForEach(a => {
                // Each part's local position is scaled by 0.01136 and summed; parts at x 10 and x
                // 5 give an x offset of about 0.17.
                difPos += a.localPosition * 0.01136f;
            });

            float difScale = 1f;
            _chainSreenControllerParts.ForEach(a => {
                // Local x scales are multiplied together; parts scaled 2 and 1.5 give 3, so the
                // effect is drawn at 0.02/3 and the camera receives 1/3.
                difScale *= a.localScale.x;
            });

            // The effect and the camera both receive the negated offset.
            _chainEffectController.transform.localPosition = -1f * difPos;
            _chainEffectController.SetScale(SCALE * 1f / difScale);
            _cameraController.UpdateCameraTransform(-1f * difPos, 1f/difScale);
        }

        void OnEndChainEffect()
        {
            // The camera is reset before the effect is destroyed, and the caller's onComplete runs
            // after both.
            _cameraController.ReturnToDefault();
            ClearPlayingChainEffect();
        }

        /// <summary>
        /// The screen-part list is cleared along with the controller, so Update stops.
        /// </summary>
        public void ClearPlayingChainEffect()
        {
            
            Debug.Log(_chainEffectController);
            if (_chainEffectController != null)
            {
                GameObject.Destroy(_chainEffectController.gameObject);
                _chainEffectController = null;
                _chainSreenControllerParts = null;
            }
        }
    }
}

/*
 * Sweeps a highlight across a UI graphic. Awake assigns the material and forwards each change of
 * _brightestU to the shader property. GetBrightTween resets the value to -1 and returns a tween
 * that carries it to 2 over the given seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jalriren.UI.Shader
{
    public class PartialBright : MonoBehaviour
    {
        [SerializeField]
        MaskableGraphic _graphic;

        [SerializeField]
        UnityEngine.Material _mat;

        ReactiveProperty<float> _brightestU = new ReactiveProperty<float>(-1f);

        void Awake()
        {
            _graphic.material = _mat;

            _brightestU.Subscribe(a =>
            {
                _mat.SetFloat("_brightestU" , a);
            });
        }

        public GoTween GetBrightTween(float sec = 0.5f)
        {
            _brightestU.Value = -1;
            var conf = new GoTweenConfig();
            conf.floatProp("Value", 2);
            var tween = Go.to(_brightestU, sec, conf);
            return tween;
        }

    }
}

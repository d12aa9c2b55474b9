/*
 * Builds and animates a one-shot label sprite for a special attack result, then removes itself. A
 * caller adds the component to a new GameObject and calls Init or InitAsMiss once. Each of these
 * creates a Sprites/Default material for the instance, adds a child SpriteRenderer on the Overlay
 * layer, and plays a GoKit tween on this object's transform and material. The completion handler
 * destroys the tween and the whole GameObject.
 */
using Jalriren.Core;
using UnityEngine;

namespace Jalriren.Battle.Unit
{
    /// <summary>
    /// 特殊エフェクト表示クラス
    /// </summary>
	public class SpecialAttackEffect : MonoBehaviour
    {
        /// <summary>
        /// Created on each Init call and assigned to the child renderer; the miss fade animates it
        /// directly.
        /// </summary>
        public Material material
        {
            get;
            private set;
        }

        public void Init(Sprite sprite, Vector3 pos, float scale)
        {
            var shader = Shader.Find("Sprites/Default");
            material = new Material(shader);

            CreateObject(sprite, pos, scale);
        }

        private void CreateObject(Sprite sprite, Vector3 pos, float scale)
        {
            // The 0.25 s fades are multiplied by this value but the 0.5 s hold is not, so a scale
            // of 1 gives 0.25 + 0.5 + 0.25 = 1 s in total and a scale of 2 gives 1.5 s.
            var speedScale = SavableSingleton<BattleSpeed>.Instance.scale;

            // テキスト作成
            var textObject = new GameObject("DoubleAttackLabel");
            // Set before parenting with worldPositionStays false, so pos and scale end up as
            // offsets within this object.
            textObject.transform.localPosition = pos;
            textObject.transform.localScale *= scale;

            // マテリアル変更
            var spriteRenderer = textObject.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = sprite;
            spriteRenderer.material = material;
            spriteRenderer.sortingLayerName = "Overlay";
            spriteRenderer.sortingOrder = 10;

            textObject.transform.SetParent(transform, false);

            // アニメーション作成
            var chain = new GoTweenChain();
            var flow = new GoTweenFlow();
            var fadeIn = GoKitTweenExtensions.colorTo(spriteRenderer.material, 0.25f * speedScale, Color.white, "_Color");
            var scaleUp = GoKitTweenExtensions.scaleTo(this.transform, 0.25f * speedScale, Vector3.one * 2 + new Vector3(0f, 0f, 0.5f), GoEaseType.Linear, false);
            // When the flow starts, the root is reset to a clear colour and a scale of (6,6,7.5),
            // replacing any scale the caller set, and then shrinks to (2,2,2.5) while fading in.
            flow.setOnInitHandler((AbstractGoTween t) =>
            {
                spriteRenderer.material.color = Color.clear;
                transform.localScale = Vector3.one * 6 + new Vector3(0f, 0f, 1.5f);
            });
            flow.insert(0f, fadeIn);
            flow.insert(0f, scaleUp);
            var fadeOut = GoKitTweenExtensions.colorTo(spriteRenderer.material, 0.25f * speedScale, Color.clear, "_Color");
            chain.append(flow);
            chain.appendDelay(0.5f);
            chain.append(fadeOut);
            chain.setOnCompleteHandler((AbstractGoTween t) =>
            {
                t.destroy();
                Destroy(this.gameObject);
            });
            chain.play();
        }

        public void InitAsMiss(Sprite sprite, Vector3 pos)
        {
            var shader = Shader.Find("Sprites/Default");
            material = new Material(shader);

            CreateObjectAsMiss(sprite, pos);
        }

        private void CreateObjectAsMiss(Sprite sprite, Vector3 pos)
        {
            var flow = new GoTweenFlow();

            // テキスト作成
            var textObject = new GameObject("DoubleAttackLabel");
            textObject.transform.localPosition = pos;
            textObject.transform.localScale = Vector3.one * 2 + new Vector3(0f, 0f, 0.5f);

            // マテリアル変更
            var spriteRenderer = textObject.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = sprite;
            spriteRenderer.material = material;
            spriteRenderer.sortingLayerName = "Overlay";
            spriteRenderer.sortingOrder = 10;

            textObject.transform.SetParent(transform, false);

            // Miss timing ignores battle speed: the root rises 2 units (relative) over 1 s while
            // the fade runs from 0.75 s to 1 s, so both end together.
            float time = 1.0f;
            var move = GoKitTweenExtensions.localPositionTo(this.transform, time, Vector3.up * 2, true);
            float d = 0.75f;
            var fade = GoKitTweenExtensions.colorTo(material, time - d, Color.clear, "_Color");
            flow.insert(0f, move);
            flow.insert(d, fade);
            flow.setOnCompleteHandler((AbstractGoTween t) =>
            {
                t.destroy();
                Destroy(this.gameObject);
            });
            flow.play();
        }
    }
}

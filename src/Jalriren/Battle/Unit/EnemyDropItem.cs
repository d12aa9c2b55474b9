/*
 * Plays a drop animation for an item. It pops to a random x in [-1, 1] over 1 s, then bounce-lands
 * at y -1.5 over 0.5 s. Meanwhile it tilts to a random angle within ±45°, and from 1.25 s it
 * bounces back upright, so the whole animation lasts 1.75 s.
 */
using UnityEngine;

namespace Jalriren.Battle.Unit
{
    public class EnemyDropItem : MonoBehaviour
    {

        public void Create()
        {
            Vector2 pos = new Vector2(Random.Range(-1f, 1f), 0);
            // The object is activated before the tweens start so that they play visibly.
            this.transform.gameObject.SetActive(true);

            GoTweenFlow flow = new GoTweenFlow();
            GoTweenChain chain = new GoTweenChain();
            var rTra = transform as RectTransform;
            var tween1 = rTra.anchoredPositionTo(1f, pos, GoEaseType.CircOut, false);  // 上にポップアップ
            var tween2 = rTra.anchoredPositionTo(0.5f, new Vector2(pos.x, -1.5f), GoEaseType.BounceOut, false);    // 下に着地
            chain.append(tween1);
            chain.append(tween2);

            float rot = Random.Range(-45f, 45f);
            var tween3 = transform.localRotationTo(1f, new Vector3(0, 0, rot), GoEaseType.Linear, false);
            var tween4 = transform.localRotationTo(0.5f, Vector3.zero, GoEaseType.BounceOut, false);
            flow.insert(0f, chain);
            flow.insert(0f, tween3);
            // Starts after the 1 s tilt, while the 0.5 s landing is still underway.
            flow.insert(1.25f, tween4);
            flow.play();
        }
    }
}

/*
 * Instantiates an accessory prefab under a serialized parent, pushes that parent's Rigidbody2D
 * sideways by a random amount, and later destroys every child of the parent.
 */
using Jalriren.VO;
using Jalriren.Core;
using UnityEngine;
using UnityEngine.UI;


namespace Scenes.Shared
{
    public class Accessory : MonoBehaviour
    {
        public void SetAccessoryImage(GameObject prefab)
        {
            _accessoryGO = Instantiate(prefab);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // new parent instead of preserving its world placement.
            _accessoryGO.transform.SetParent(_accessoryObjectParent, false);
            //素材がはみ出ないように力を足している
            _accessoryObjectParent.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-150f, 150f), 0));
        }

        // 生成したアクセサリーを破棄する
        public void Dispose()
        {
            // Every child of the parent is destroyed, not only the last one stored in
            // _accessoryGO.
            foreach(Transform child in _accessoryObjectParent)
            {
                Destroy(child.gameObject);
            }
        }

        [SerializeField]
        Transform _accessoryObjectParent;

        GameObject _accessoryGO;
    }
}

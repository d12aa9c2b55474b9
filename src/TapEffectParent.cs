/*
 * Spawns a tap effect under this object whenever a touch begins, unless it is turned off through
 * the write-only enableEffect property.
 */
using UnityEngine;

public class TapEffectParent : MonoBehaviour
{
    [SerializeField] private GameObject canvasEffectPrefab;
    private bool _enableEffect = true;

    public bool enableEffect
    {
        set { this._enableEffect = value; }
    }
    
    void Update()
    {
        if (!_enableEffect)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Vector3 clickPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f);
                var worldPosition = Camera.main.ScreenToWorldPoint(clickPosition);
                var tapEffect = Instantiate(canvasEffectPrefab).transform;
                tapEffect.SetParent(transform, false);
                tapEffect.position = worldPosition;
                // Each effect is parented without keeping its world position, then placed at the
                // converted tap point and removed after one second.
                Destroy(tapEffect.gameObject, 1f);
            }
        }
    }
}

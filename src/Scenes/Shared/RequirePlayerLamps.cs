/*
 * Rebuilds the lamp row from the matching's member count. Old children are destroyed, then
 * member_count lamps are added, and more are added until there are LAMP_COUNT. One member gives 1
 * + 2 = 3 lamps. Four members give 4 lamps and no extras.
 */
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Shared
{
    public class RequirePlayerLamps : MonoBehaviour
    {
        [SerializeField]
        GameObject _playerLampPrefab;

        const int LAMP_COUNT = 3;

        public void InstantiatePlayerLamps(MatchingVO matchingVO)
        {
            var memberCount = matchingVO.member_count;
            // Destroy is deferred to the end of the frame, so old lamps stay until then.
            ClearPlayerLamp();
            for (int i = 0; i < memberCount; i++)
            {
                var playerLamp = GameObject.Instantiate(_playerLampPrefab).transform;
                playerLamp.SetParent(this.transform, false);
            }

            // Filler lamps use the same prefab as member lamps.
            for(int i = memberCount; i < LAMP_COUNT; i++)
            {
                var subLamp = GameObject.Instantiate(_playerLampPrefab).transform;
                subLamp.SetParent(this.transform, false);
            }
           
        }

        void ClearPlayerLamp()
        {
            foreach (Transform child in this.transform)
            {
                Destroy(child.gameObject);
            }
        }
    }
}

/*
 * Shows an enemy's five elemental resistances, or a "no resistance" panel when the raw values add
 * to zero. Initialize picks which of the two panels is shown and fills the five entries through
 * SetResistanceValue.
 */
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared
{
    public class EnemyResistance : MonoBehaviour
    {
        public void Initialize(EnemyUnitMasterVO vo)
        {
            var total = vo.resistance_attr10 + vo.resistance_attr11 + vo.resistance_attr12 + vo.resistance_attr20 + vo.resistance_attr21;
            // The test is on the sum, so values that cancel out, such as 50 and -50, also show the
            // "no resistance" panel.
            if (total != 0)
            {
                _resistanceGroup.SetActive(true);
                _noResitsance.SetActive(false);

                SetResistanceValue(_fire, vo.resistance_attr10);
                SetResistanceValue(_water, vo.resistance_attr11);
                SetResistanceValue(_wind, vo.resistance_attr12);
                SetResistanceValue(_light, vo.resistance_attr20);
                SetResistanceValue(_dark, vo.resistance_attr21);
            }
            else
            {
                _resistanceGroup.SetActive(false);
                _noResitsance.SetActive(true);
            }
        }

        void SetResistanceValue(GameObject go, int value)
        {
            // Only positive values are scaled. Integer division by 10 drops the remainder, so 155
            // shows "15%" and 5 shows "0%".
            if (value > 0)
            {
                value /= 10;
                go.SetActive(true);
                go.FindDeep("Value", true).GetComponent<Text>().text = value.ToString() + "%";
            }
            else
            {
                // Zero and negative values still activate the entry and display "0%".
                go.SetActive(true);
                go.FindDeep("Value", true).GetComponent<Text>().text = 0 + "%";
            }
        }

        [SerializeField]
        GameObject _resistanceGroup;
        [SerializeField]
        GameObject _fire;
        [SerializeField]
        GameObject _water;
        [SerializeField]
        GameObject _wind;
        [SerializeField]
        GameObject _light;
        [SerializeField]
        GameObject _dark;
        [SerializeField]
        GameObject _noResitsance;
    }
}

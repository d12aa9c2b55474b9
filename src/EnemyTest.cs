/*
 * Builds a debug viewer for the children of one enemy container. Start adds one button per child
 * to a scroll list, hides every child, and finally hides the template button. Clicking a button
 * runs the closure from RegistEnemy, which shows only that child and records it as the current
 * enemy. The stay and attack handlers then replay animator states on that enemy's "Base" object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class EnemyTest : MonoBehaviour
{
    [SerializeField]
    private ScrollRect scrollRect; //スクロールビューのcontent

    [SerializeField]
    private GameObject enemy;

    [SerializeField]
    private GameObject item; //ボタン付きのオブジェクト

    private GameObject currentEnemy;

    [SerializeField]
    private Text currentEnemyName;

    void Start()
    {
        foreach (Transform a_transform in enemy.transform)
        {
            // The template is cloned while it is still active and is only deactivated after the
            // loop, so each copy is activated explicitly here.
            GameObject copy = Instantiate(item);
            copy.FindDeep("Text").GetComponent<Text>().text = a_transform.name;
            copy.GetComponent<Button>().onClick.AddListener(RegistEnemy(a_transform, a_transform.name));
            copy.SetActive(true);
            copy.transform.SetParent(scrollRect.content.transform, false);

            GameObject baseGameObject = a_transform.gameObject.FindDeep("Base");
            EventRegister eventRegister = baseGameObject.GetComponent<EventRegister>();
            // Children without an EventRegister on their Base object are still listed; they just
            // get no event logging.
            if (eventRegister != null)
            {
                eventRegister.callback = (String eventName) => {
                    Debug.Log(string.Format("eventName:{0}", eventName));
                };
            }

            a_transform.gameObject.SetActive(false);
        }

        item.SetActive(false);
    }

    UnityAction RegistEnemy(Transform enemyTransform, string enemyName)
    {
        return () =>
        {
            // Hiding every child first keeps exactly one enemy visible, including when the same
            // button is clicked twice.
            foreach (Transform n_transform in enemy.transform)
            {
                n_transform.gameObject.SetActive(false);
            }

            Debug.Log(string.Format("name:{0}", enemyTransform.name));
            enemyTransform.gameObject.SetActive(true);
            currentEnemy = enemyTransform.gameObject;
            currentEnemyName.text = enemyName;
        };
    }

    public void OnClickStayButton()
    {
        // Does nothing until a button has been clicked, since currentEnemy is only set inside
        // RegistEnemy's closure.
        if (currentEnemy == null)
        {
            return;
        }
        // Layer 0 and normalized time 0 restart the state from its first frame even if it is
        // already playing.
        currentEnemy.FindDeep("Base").GetComponent<Animator>().Play("astay_f", 0, 0f);
    }

    public void OnClickAttackButton()
    {
        if (currentEnemy == null)
        {
            return;
        }
        currentEnemy.FindDeep("Base").GetComponent<Animator>().Play("attack_f", 0, 0f);
    }

}

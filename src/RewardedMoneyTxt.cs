/*
 * On each enable, raises and shrinks the reward label over 90 frames. It then hides itself and
 * resets its position to (0, -100) and its scale to 1 for the next showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardedMoneyTxt : MonoBehaviour
{
    private Text thisText;

    private void Awake()
    {
        thisText = gameObject.GetComponent<Text>();
    }

    private void OnEnable()
    {
        StartCoroutine(Anim());
    }

    IEnumerator Anim()
    {
        for (int i = 1; i < 91; i++)
        {
            // Integer division moves the height in whole units, reaching 296 on the last frame.
            thisText.rectTransform.anchoredPosition = new Vector2(0f, (300 * i)/91);
            thisText.rectTransform.localScale -= Vector3.one * 1/91;
            yield return 0;
        }

        gameObject.SetActive(false);
        thisText.rectTransform.anchoredPosition = new Vector2(0f, -100);
        thisText.rectTransform.localScale = Vector3.one;
    }
}

/*
 * Plays a stage-cleared text animation each time the object is enabled: over 120 frames the text
 * rises toward 400 units up and shrinks, then hides itself.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class StageCleared : MonoBehaviour
{
    Text thisText;
    // Use this for initialization
    void Awake()
    {
        thisText= this.gameObject.GetComponent<Text>();
    }

    private void OnEnable()
    {
        StartCoroutine(Anim());
    }

    IEnumerator Anim()
    {
        for (int i = 1; i <= 120; i++)
        {
            thisText.rectTransform.anchoredPosition = new Vector2(0f, 400 * i / 121);
            thisText.rectTransform.localScale -= Vector3.one * 1f / 121;
            yield return 0;
        }
        this.gameObject.SetActive(false);
        // Position and scale are reset so the next enable starts at the center at full size.
        thisText.rectTransform.anchoredPosition = new Vector2(0f, 0f);
        thisText.rectTransform.localScale = Vector3.one;
    }

}

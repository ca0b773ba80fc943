/*
 * Over 90 frames after enabling, slides the object toward the screen's top-left corner while
 * shrinking it, then destroys it.
 */
using UnityEngine;
using System.Collections;

public class Scoring : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(ScoreAnim());
    }

    IEnumerator ScoreAnim()
    {
        Vector3 posIni = transform.position;
        for (int i = 1; i <= 90; i++)
        {
            // Steps of 1/91 of the start offset stop it 90/91 of the way there.
            transform.position += (Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.05f, Screen.height * 0.95f, 0)) - posIni) / 91;
            transform.localScale = Vector3.one * (0.7f - 0.7f / 91 * i);

            yield return 0;
        }

        Destroy(this.gameObject);
    }
}

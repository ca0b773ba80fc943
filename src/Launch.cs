using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Boot scene script that immediately loads the main scene.
/// </summary>
public class Launch : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        SceneManager.LoadScene("MainScene");
    }
}

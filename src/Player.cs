/*
 * Spins the player about its z axis at rotationSpeed degrees per second. On a touch that begins
 * during play, it fires one projectile if charges remain, and each shot uses one charge through
 * GameManager.gm.ChangeCharge.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public float rotationSpeed;
    bool touched;

    public GameObject projectilePrefab;


    // Update is called once per frame
    void Update()
    {
        transform.eulerAngles += new Vector3(0f,0f, rotationSpeed * Time.deltaTime);

        if (Input.touchCount > 0 && !GameManager.gm.menu && !GameManager.gm.gameIsEnded && !GameManager.gm.pause)
        {
            touched = false;

            // Several touches beginning in one frame still fire only a single shot.
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    touched = true;
                }
            }

            if (touched)
            {
                InstantiateProjectile();
            }
        }
    }

    
    void InstantiateProjectile()
    {
        if (GameManager.gm.charges > 0)
        {
            GameObject p = Instantiate(projectilePrefab, Vector3.zero, Quaternion.identity);

            // Parented to the rotating player at local x 0.65, so the shot starts on the player's
            // current facing.
            p.transform.SetParent(this.gameObject.transform);
            p.transform.localPosition = new Vector3(0.65f, 0, 0);

            GameManager.gm.ChangeCharge(-1);
        }
    }
}

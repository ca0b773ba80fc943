/*
 * Spawns asteroids on a fixed timer while the game is neither in the menu nor paused, placing each
 * on a circle of radius 8 around the origin and giving it hit points and a tint chosen from the
 * current stage of StageManager.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{

    public GameObject asteroidPrefab;
    private float spawnTimer = 0f;
    public float timeToSpawn;

    // Update is called once per frame
    void Update()
    {
        if (!GameManager.gm.menu)
        {
            if (!GameManager.gm.pause)
            {

                // The spawn happens on the frame after the timer reaches timeToSpawn, and the
                // timer restarts from zero rather than carrying over the excess.
                if (spawnTimer < timeToSpawn)
                {
                    spawnTimer += Time.deltaTime;
                }
                else
                {
                    spawnTimer = 0f;
                    SpawnEnnemy();
                }
            }
        }
    }

    void SpawnEnnemy()
    {
        float angle = Random.Range(0.0f, 360.0f);
        Vector3 spawnPos = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f).normalized * 8f;

        // Stages 6 to 8 mix one-hit and two-hit asteroids; Random.Range with int bounds excludes
        // the upper bound, so each pick is 50/50.
        if (StageManager.sm.GetStage() > 5 && StageManager.sm.GetStage() <= 8)
        {
            GameObject ennemy = Instantiate(asteroidPrefab, spawnPos, Quaternion.identity);
            if (Random.Range(0, 2) == 0)
            {
                ennemy.GetComponent<SpriteRenderer>().color = new Color(0.99f, 0.68f, 0.22f); //mid
                ennemy.GetComponent<Ennemy>().life = 2;
            }
            else
            {
                ennemy.GetComponent<Ennemy>().life = 1; //low
            }

        }
        else if (StageManager.sm.GetStage() > 8 && StageManager.sm.GetStage() <= 11)
        {
            // Stages 9 to 11 drop one-hit asteroids for two-hit and three-hit ones.
            GameObject ennemy = Instantiate(asteroidPrefab, spawnPos, Quaternion.identity);
            if (Random.Range(0, 2) == 0)
            {
                ennemy.GetComponent<SpriteRenderer>().color = new Color(0.99f, 0.68f, 0.22f); //mid
                ennemy.GetComponent<Ennemy>().life = 2;
            }
            else
            {
                ennemy.GetComponent<SpriteRenderer>().color = new Color(0.99f, 0.22f, 0.22f); //high
                ennemy.GetComponent<Ennemy>().life = 3;
            }
        }
        else if (StageManager.sm.GetStage() > 11f)
        {
            // From stage 12 onward asteroids take three or four hits.
            GameObject ennemy = Instantiate(asteroidPrefab, spawnPos, Quaternion.identity);
            if (Random.Range(0, 2) == 0)
            {
                ennemy.GetComponent<SpriteRenderer>().color = new Color(0.99f, 0.22f, 0.22f); //high
                ennemy.GetComponent<Ennemy>().life = 3;
            }
            else
            {
                ennemy.GetComponent<SpriteRenderer>().color = new Color(0.38f, 0.2f, 0.62f); //super
                ennemy.GetComponent<Ennemy>().life = 4;
            }
        }
        else
        {
            // Stages 1 to 5 only produce one-hit asteroids with the prefab's own color.
            GameObject ennemy = Instantiate(asteroidPrefab, spawnPos, Quaternion.identity); //low
            ennemy.GetComponent<Ennemy>().life = 1;
        }
    }
}

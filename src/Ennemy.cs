/*
 * Moves an enemy toward the world origin and settles each trigger contact by the other object's
 * tag. Thrown projectiles damage it, a planet contact costs the player a life, and an explosion
 * destroys it without score. Update freezes it once GameManager.gm reports the game ended. Every
 * destruction spawns ExplosionPrefab tinted with the enemy's sprite colour.
 */
using UnityEngine;

public class Ennemy : MonoBehaviour
{
    Rigidbody2D rb;

    public GameObject ExplosionPrefab;

    public GameObject MoonBlasted;

    public int life;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Heads straight at the origin at 2 units per second until the enemy first comes into
        // view.
        rb.velocity = -transform.position.normalized * 2;
    }

    void OnBecameVisible()
    {
        // Speed becomes distance divided by 14, so the origin is reached about 14 seconds of
        // scaled time after entering view. For example, an enemy 7 units out moves at 0.5.
        rb.velocity = -transform.position.normalized * (transform.position.magnitude / 14);
    }

    private void Update()
    {
        if (GameManager.gm.gameIsEnded)
        {
            rb.velocity = Vector2.zero;
        }
    }

    private void OnTriggerEnter2D(Collider2D othercoll)
    {

        if (othercoll.gameObject.tag.Equals("Projectile"))
        {
            if (othercoll.GetComponent<Projectile>().thrown == true)
            {
                // Each hit removes powerLvl + 1, so at power level 2 an enemy with life 3 falls in
                // one hit.
                life -= GameManager.gm.powerLvl + 1;

                if (life <= 0)
                {
                    StageManager.sm.AsteroidDestroyed();

                    GameManager.gm.Score(othercoll.transform.position);

                    GameObject ps = Instantiate(ExplosionPrefab, transform.position, Quaternion.identity);
                    ParticleSystem.MainModule main = ps.GetComponent<ParticleSystem>().main;
                    main.startColor = GetComponent<SpriteRenderer>().color;

                    // Marks the projectile as having hit, so its OnBecameInvisible does not reset
                    // the bonus streak.
                    othercoll.GetComponent<Projectile>().ennemyBlasted = true;

                    Destroy(gameObject);
                }
                else
                {
                    // A surviving enemy consumes the projectile and leaves a MoonBlasted effect
                    // where it was.
                    othercoll.GetComponent<Projectile>().ennemyBlasted = true;
                    Destroy(othercoll.gameObject);
                    Instantiate(MoonBlasted, othercoll.transform.position, Quaternion.identity);
                }
            }
        } 
        
        else if (othercoll.gameObject.tag.Equals("Planet"))
        {
            GameObject ps = Instantiate(ExplosionPrefab, transform.position, Quaternion.identity);
            ParticleSystem.MainModule main = ps.GetComponent<ParticleSystem>().main;
            main.startColor = GetComponent<SpriteRenderer>().color;

            GameManager.gm.ChangeLife(-1);
            Handheld.Vibrate();

            Destroy(gameObject);
        }

        else if (othercoll.gameObject.tag.Equals("Explosion"))
        {
            GameObject ps = Instantiate(ExplosionPrefab, transform.position, Quaternion.identity);
            ParticleSystem.MainModule main = ps.GetComponent<ParticleSystem>().main;
            main.startColor = GetComponent<SpriteRenderer>().color;
            Destroy(gameObject);
        }
    }
}

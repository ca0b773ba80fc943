/*
 * Drives a moon projectile. Instances with original unset launch outward at speed, while an
 * original instance stays put and also tints BGFX. Every instance restyles itself each frame from
 * the GameManager bonus streak. One that leaves the screen without having hit resets that streak.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float speed;
    /// <summary>
    /// Set by Ennemy on a hit so OnBecameInvisible does not count a miss.
    /// </summary>
    public bool ennemyBlasted;
    /// <summary>
    /// Ennemy only reacts to projectiles with thrown set, so an unthrown instance never deals
    /// damage.
    /// </summary>
    public bool thrown;
    public bool original;

    Rigidbody2D rb;
    SpriteRenderer sr;
    public SpriteRenderer BGFX;
    public GameObject GlowFX;

    public ParticleSystem FireFX;
    public ParticleSystem SmokeFX;
    ParticleSystem.EmissionModule psFire;
    ParticleSystem.EmissionModule psSmoke;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();

        psFire = FireFX.emission;
        psSmoke = SmokeFX.emission;

        if (!original)
        {
            thrown = true;
            gameObject.transform.SetParent(null);
            // Velocity follows the direction of the body's position from the world origin, so the
            // shot travels away from the origin.
            rb.velocity = rb.position.normalized * speed;
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (original)
        {
            if (GameManager.gm.GetBonusPoints() < 3)
            {
                // Streaks below five ease the tint toward blue by 5 percent per frame, and five or
                // more ease it toward orange.
                if (BGFX.color != new Color(0.42f, 0.4f, 1, 0.5f))
                    BGFX.color = Color.Lerp(BGFX.color, new Color(0.42f, 0.4f, 1, 0.5f), 0.05f);
            }
            else if (GameManager.gm.GetBonusPoints() < 5)
            {
                if (BGFX.color != new Color(0.42f, 0.4f, 1, 0.5f))
                    BGFX.color = Color.Lerp(BGFX.color, new Color(0.42f, 0.4f, 1, 0.5f), 0.05f);
            }
            else if (GameManager.gm.GetBonusPoints() >= 5)
            {
                if (BGFX.color != new Color(1, 0.62f, 0.13f, 0.5f))
                    BGFX.color = Color.Lerp(BGFX.color, new Color(1, 0.62f, 0.13f, 0.5f), 0.05f);
            }
        }

        // Under 3 kills the sprite is white, with no particles and the glow shrinking to zero. At
        // 3 or 4 kills it turns gold, with smoke only and the glow growing to scale 2. At 5 or
        // more it adds fire to the smoke. Colour and glow move 1 percent of the way each frame, so
        // changes show gradually.
        if (GameManager.gm.GetBonusPoints() < 3)
        {

            if (sr.color != Color.white || psFire.enabled || psSmoke.enabled || GlowFX.transform.localScale != Vector3.zero)
            {
                sr.color = Color.Lerp(sr.color, Color.white, 0.01f);

                psFire.enabled = false;
                psSmoke.enabled = false;

                GlowFX.transform.localScale = Vector3.Lerp(GlowFX.transform.localScale, Vector3.zero, 0.01f);
            }
        }
        else if (GameManager.gm.GetBonusPoints() < 5)
        {

            if (sr.color != new Color(1, 0.82f, 0.35f) || psFire.enabled || !psSmoke.enabled || GlowFX.transform.localScale != (Vector3.one * 2))
            {
                sr.color = Color.Lerp(sr.color, new Color(1, 0.82f, 0.35f), 0.01f);

                psFire.enabled = false;
                psSmoke.enabled = true;

                GlowFX.transform.localScale = Vector3.Lerp(GlowFX.transform.localScale, Vector3.one * 2, 0.01f);
            }
        }
        else if (GameManager.gm.GetBonusPoints() >= 5)
        {
            if (sr.color != new Color(1, 0.82f, 0.35f) || !psFire.enabled || !psSmoke.enabled || GlowFX.transform.localScale != (Vector3.one * 2))
            {
                sr.color = Color.Lerp(sr.color, new Color(1, 0.82f, 0.35f), 0.01f);

                psFire.enabled = true;
                psSmoke.enabled = true;

                GlowFX.transform.localScale = Vector3.Lerp(GlowFX.transform.localScale, Vector3.one * 2, 0.01f);
            }
        }
    }

    void OnBecameInvisible()
    {
        if (ennemyBlasted == false)
            GameManager.gm.EnnemyMissed();
    }
}

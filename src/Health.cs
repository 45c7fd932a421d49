/*
 * Tracks hit points for a character. Update applies timed regeneration, a lifetime limit and the
 * Hpmax cap. ApplyDamage subtracts damage and, at zero, replaces the body with a spawned corpse or
 * explosion prefab that carries the last hit's velocity.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
    public GameObject Deadbody;
    public GameObject DeadbodyExplosion;
    public GameObject Oldbody;
    public GameObject RootBody;

    public AudioClip[] Hitsound;
    public float Hp = 100;
    public float Hpmax = 100;
    public float Hpregen;
    public float LifeTime;

    float starttime;
    Vector3 velositydamage;
    AudioSource audioSource;
    private float lastRegenTime;

    void Start()
    {
        // Example: Hp 150 with Hpmax 100 raises Hpmax to 150, so the clamp in Update never cuts
        // starting health.
        if (Hpmax <= 0 || Hpmax < Hp)
        {
            Hpmax = Hp;
        }

        lastRegenTime = Time.time;
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        starttime = Time.time;
    }

    void Update()
    {
        if (LifeTime > 0 && Time.time > starttime + LifeTime)
            Dead();
        // Hpregen is added once whenever more than a second has passed since the last tick, giving
        // roughly Hpregen per second.
        if (Time.time > lastRegenTime + 1)
        {
            Hp += Hpregen;
            lastRegenTime = Time.time;
        }
        if (Hp > Hpmax)
            Hp = Hpmax;
    }

    void AfterDead() { }

    public void ApplyDamage(float damage, Vector3 velosity)
    {
        // A dead character ignores further damage, so the death branch below is reached only once.
        if (Hp <= 0)
            return;

        Hp -= damage;
        velositydamage = velosity;
        if (Hp <= 0)
        {
            // The int overload of Random.Range excludes its upper bound, so 6 to 9 out of 0 to 9
            // picks the explosion, a 40% chance.
            if (Random.Range(0, 10) > 5)
            {
                AfterDead();
                ExplosionBody();
            }
            else
            {
                AfterDead();
                Dead();
            }
        }

        if (Hitsound.Length > 0)
        {
            audioSource.maxDistance = 200;
            audioSource.clip = Hitsound[Random.Range(0, Hitsound.Length)];
            audioSource.Play();
        }
    }
    void ExplosionBody()
    {
        if (DeadbodyExplosion)
        {
            GameObject dbody = Instantiate(DeadbodyExplosion, Oldbody.transform.position, Oldbody.transform.rotation);
            Destroy(dbody, 3);
        }

        Destroy(RootBody);

    }

    void Dead()
    {
        if (Hitsound.Length > 0)
            AudioSource.PlayClipAtPoint(Hitsound[Random.Range(0, Hitsound.Length)], transform.position);

        if (Deadbody)
        {
            GameObject dbody = Instantiate(Deadbody, Oldbody.transform.position, Oldbody.transform.rotation);
            CopyTransformsRecurse(Oldbody.transform, dbody);
            Destroy(dbody, 3);
        }

        Destroy(RootBody);
    }

    void CopyTransformsRecurse(Transform src, GameObject dst)
    {
        dst.transform.position = src.position;
        dst.transform.rotation = src.rotation;
        dst.transform.localScale = src.localScale;

        // The velocity comes from the last ApplyDamage, so each rigidbody part starts moving with
        // the killing hit.
        if (dst.GetComponent<Rigidbody>())
            dst.GetComponent<Rigidbody>().velocity = velositydamage;
        foreach (Transform child in dst.transform)
        {
            // Children are matched by name among src's children; a corpse part with no match keeps
            // its prefab pose, together with its own subtree.
            Transform curSrc = src.Find(child.name);
            if (curSrc)
            {
                CopyTransformsRecurse(curSrc, child.gameObject);
            }
        }
    }
}

/*
 * Pooled health pickup with the same life cycle as the artifact prop. PropsSpawner fills in the
 * node, rewards, heal amount, TTL and a reference to itself, then calls Init. Init adds a HUD
 * marker and a map marker and starts the TTL countdown. When the player touches it, GameController
 * grants the points, the credits and GainHp; when it expires, it is removed with no reward.
 * Despawn frees the waypoint, lowers HpOnScene and returns the prop and its marker to their pools.
 */
using UnityEngine;
using PathologicalGames;

public class HpProp : MonoBehaviour
{
    Transform cTransform;
    public PropsSpawner PropsSpawner { get; set; }

    public PropsHudFollow targetHud;

    public WaypointNode WpNode { get; set; }
    public int GainPoints { get; set; }
    public int GainCredits { get; set; }
    public float GainHp { get; set; }

    public float TTL { get; set; }

    bool _isInited = false;
    MapMarker mapMarker;

    // Use this for initialization
    void Awake()
    {
        cTransform = GetComponent<Transform>();
        mapMarker = GetComponent<MapMarker>();
    }

    void LateUpdate()
    {
        if (_isInited)
        {
            TTL -= Time.deltaTime;
            // Expiry despawns without sound; only a pickup by the player plays the pickup sound.
            if (TTL <= 0)
                Despawn();
        }
    }

    public void Init()
    {
        targetHud = PoolManager.Pools["HUD"].Spawn("HpHud", Singleton<GameController>.Instance.hudParentGo.transform).
            GetComponent<PropsHudFollow>();
        targetHud.Target = WpNode;
        targetHud.Init();
        mapMarker.isActive = true;
        _isInited = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Singleton<GameController>.Instance.AddIgReward(GainPoints, GainCredits);
            Singleton<GameController>.Instance.AddHpBonus(GainHp);
            Despawn(true);
        }
    }

    void Despawn(bool withSound = false)
    {
        _isInited = false;
        WpNode.PropsSpawned = false;
        // Lets PropsSpawner place another health prop while the count is under maxHpProps.
        PropsSpawner.HpOnScene--;
        mapMarker.isActive = false;
        mapMarker.hide();


        PoolManager.Pools["HUD"].Despawn(targetHud.cTransform);
        PoolManager.Pools["PropsPool"].Despawn(cTransform);

        PoolManager.Pools["PropsPool"].Spawn("HpPickup", cTransform.position, Quaternion.Euler(-90, 0, 0));

        if (withSound)
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3AndForget("PropsPickup", cTransform.position);
    }
}

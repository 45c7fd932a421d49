/*
 * Pooled loot pickup with the same life cycle as the other props: PropsSpawner sets it up, Init
 * adds the HUD and map markers and starts the TTL, and Despawn frees the node and lowers
 * LootOnScene. Its pickup is different. Besides the fixed points and credits, it rolls a random
 * reward: either one to three units of a supply item, or extra credits. It then saves the player's
 * global state.
 */
using UnityEngine;
using SmartLocalization;
using PathologicalGames;

public class LootProp : MonoBehaviour
{
    Transform cTransform;
    public PropsSpawner PropsSpawner { get; set; }

    public PropsHudFollow targetHud;

    public WaypointNode WpNode { get; set; }
    public int GainPoints { get; set; }
    public int GainCredits { get; set; }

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
            if (TTL <= 0)
                Despawn();
        }
    }

    public void Init()
    {
        targetHud = PoolManager.Pools["HUD"].Spawn("LootHud", Singleton<GameController>.Instance.hudParentGo.transform).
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
            // The int Random.Range excludes its maximum, so rnd is 1, 2 or 3. It is the number of
            // supply units given to PlayerConf and shown in the announcement.
            int rnd = Random.Range(1, 4);
            // About 70% of pickups grant a supply plus 100 credits; the other 30% grant 300
            // credits.
            if (Random.value > 0.3f)
            {
                // Each test draws a new Random.value. Supply 1 wins on about 30% of supply rolls.
                // Supply 3 wins on about 70% of the remaining 70%, which is 49%. Supply 2 takes
                // the rest, about 21%.
                if (Random.value >= 0.7f)
                {
                    Singleton<GlobalController>.Instance.PlayerConf.AddSupply(1, rnd);
                    Singleton<IngameSupplyManager>.Instance.AddSupply(1);
                    Singleton<GameController>.Instance.AnnouncerManager.ShowAnnouncement("+" + rnd.ToString() + " " + LanguageManager.Instance.GetTextValue("IGStore.SupplyName1"), 2f);
                }
                else if (Random.value >= 0.3f)
                {
                    Singleton<GlobalController>.Instance.PlayerConf.AddSupply(3, rnd);
                    Singleton<IngameSupplyManager>.Instance.AddSupply(3);
                    Singleton<GameController>.Instance.AnnouncerManager.ShowAnnouncement("+" + rnd.ToString() + " " + LanguageManager.Instance.GetTextValue("IGStore.SupplyName3"), 2f);
                }
                else
                {
                    Singleton<GlobalController>.Instance.PlayerConf.AddSupply(2, rnd);
                    Singleton<IngameSupplyManager>.Instance.AddSupply(2);
                    Singleton<GameController>.Instance.AnnouncerManager.ShowAnnouncement("+" + rnd.ToString() + " " + LanguageManager.Instance.GetTextValue("IGStore.SupplyName2"), 2f);
                }
                Singleton<GameController>.Instance.AddIgReward(0, 100);
            }
            else
            {
                Singleton<GameController>.Instance.AddIgReward(0, 300);
            }
            // Reached on both reward branches, before the prop despawns.
            Singleton<GlobalController>.Instance.SaveState();
            Despawn(true);
        }
    }

    void Despawn(bool withSound = false)
    {
        _isInited = false;
        WpNode.PropsSpawned = false;
        PropsSpawner.LootOnScene--;
        mapMarker.isActive = false;
        mapMarker.hide();


        PoolManager.Pools["HUD"].Despawn(targetHud.cTransform);
        PoolManager.Pools["PropsPool"].Despawn(cTransform);

        PoolManager.Pools["PropsPool"].Spawn("LootPickup", cTransform.position, Quaternion.Euler(-90, 0, 0));

        if (withSound)
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3AndForget("PropsPickup", cTransform.position);
    }
}

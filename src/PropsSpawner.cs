/*
 * Places artifact, health and loot pickups on waypoints near the player. Each kind has its own
 * cooldown, cap and reward settings. LateUpdate runs the three cooldowns down only while State is
 * Spawning. A coroutine started in Start wakes every cycleTime seconds. For each kind whose
 * cooldown has expired and whose count is under its cap, it picks a random node from
 * GetPropsWaypointsAround and spawns a pooled prop there. The per-kind counts are public because
 * each prop lowers its own count when it despawns; the prop also clears the node's PropsSpawned
 * flag, which is set here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class PropsSpawner : MonoBehaviour
{
    [Header("General")]
    public SpawnerState State;
    public PlayerController Player;
    public WaypointManager waypointManager;
    /// <summary>
    /// Cooldown until the next artifact may appear. It stays at or below zero while the cap is
    /// full, so a freed slot is filled on the next cycle.
    /// </summary>
    float cTimeToSpawnArtifacts;
    public int ArtifactsOnScene;

    float cTimeToSpawnHp;
    public int HpOnScene;

    float cTimeToSpawnLoot;
    public int LootOnScene;

    /// <summary>
    /// Seconds between spawn checks, so a prop can appear up to this long after its cooldown ends.
    /// </summary>
    public float cycleTime = 1.0f;

    [Space(3)]
    [Header("Artifacts")]
    public int maxArtifactsProps = 2;
    public float timeToSpawnArtifacts = 20;
    public float ArtifactsPropsTTL = 30;
    public int ArtifactsGainPoints = 100;
    public int ArtifactsGainCredits = 20;

    [Space(3)]
    [Header("Hp")]
    public int maxHpProps = 1;
    public float timeToSpawnHp = 30;
    public float HpPropsTTL = 30;
    public int HpGainPoints = 100;
    public int HpGainCredits = 20;
    public float HpGainHp = 20;

    [Header("Loot")]
    [Space(3)]
    public int maxLootProps = 1;
    public float timeToSpawnLoot = 30;
    public float LootPropsTTL = 30;
    public int LootGainPoints = 300;
    public int LootGainCredits = 20;


    void Awake()
    {
        cTimeToSpawnArtifacts = timeToSpawnArtifacts;
        cTimeToSpawnHp = timeToSpawnHp;
        cTimeToSpawnLoot = timeToSpawnLoot;
        // Cooldowns start full, so the first prop of each kind waits its whole timeToSpawn
        // interval of spawning time.
        State = SpawnerState.Idle;
    }

    void Start()
    {
        StartCoroutine(ObjectSpawner());
    }

    public void StartSpawn()
    {
        State = SpawnerState.Spawning;
    }

    public void StopSpawn()
    {
        State = SpawnerState.Idle;
    }

    public void PauseSpawn()
    {
        State = SpawnerState.Idle;
    }

    /// <summary>
    /// A delayed resume changes no cooldowns or counts. The delayed call only starts spawning if
    /// the game is still in the Play state.
    /// </summary>
    public void ResumeSpawn(float delay = 0.0f)
    {
        if (delay > 0)
        {
            LeanTween.delayedCall(delay, () =>
            {
                if (Singleton<GameController>.Instance.GameState == GameState.Play)
                    State = SpawnerState.Spawning;
            });
        }
        else
        {
            State = SpawnerState.Spawning;
        }
    }

    void LateUpdate()
    {
        if (State == SpawnerState.Spawning)
        {
            cTimeToSpawnArtifacts -= Time.deltaTime;
            cTimeToSpawnHp -= Time.deltaTime;
            cTimeToSpawnLoot -= Time.deltaTime;
        }
    }

    IEnumerator ObjectSpawner()
    {
        while (true)
        {
            yield return new WaitForSeconds(cycleTime);

            // The three kinds are checked one after another in the same cycle, so several props
            // can appear at once.
            if (cTimeToSpawnArtifacts <= 0 && State == SpawnerState.Spawning && Player.PlayerState != PlayerState.Dead &&
                ArtifactsOnScene < maxArtifactsProps)
            {
                WaypointNode currPlayerWnode = waypointManager.GetWaypoint(Player.cTransform.position);
                List<WaypointNode> wpNodes = waypointManager.GetPropsWaypointsAround(currPlayerWnode);

                WaypointNode spawnNode = null;
                // When the list is empty, spawnNode stays null and the cooldown is not reset, so
                // the spawn is tried again next cycle.
                if (wpNodes.Count > 0)
                    spawnNode = wpNodes[Random.Range(0, wpNodes.Count)];

                if (spawnNode != null)
                {
                    // Marks the node as occupied; the prop clears this flag when it despawns.
                    spawnNode.PropsSpawned = true;
                    // The int Random.Range gives 1 or 2, which selects the prefab Artifact1 or
                    // Artifact2.
                    ArtifactProp arti = PoolManager.Pools["PropsPool"].Spawn("Artifact" + Random.Range(1, 3).ToString(),
                        spawnNode.Position, Quaternion.identity).GetComponent<ArtifactProp>();
                    arti.GainPoints = ArtifactsGainPoints;
                    arti.GainCredits = ArtifactsGainCredits;
                    arti.TTL = ArtifactsPropsTTL;
                    arti.PropsSpawner = this;
                    // All fields are set before Init, because Init reads WpNode for the HUD
                    // marker. The PropsSpawner reference is used later, when the prop lowers its
                    // count.
                    arti.WpNode = spawnNode;
                    arti.Init();

                    ArtifactsOnScene++;

                    PoolManager.Pools["PropsPool"].Spawn("ArtifactPickup", spawnNode.Position,
                        Quaternion.Euler(-90, 0, 0));

                    cTimeToSpawnArtifacts = timeToSpawnArtifacts;
                }
            }

            if (cTimeToSpawnHp <= 0 && State == SpawnerState.Spawning && Player.PlayerState != PlayerState.Dead &&
                HpOnScene < maxHpProps)
            {
                WaypointNode currPlayerWnode = waypointManager.GetWaypoint(Player.cTransform.position);
                List<WaypointNode> wpNodes = waypointManager.GetPropsWaypointsAround(currPlayerWnode);

                WaypointNode spawnNode = null;
                if (wpNodes.Count > 0)
                    spawnNode = wpNodes[Random.Range(0, wpNodes.Count)];

                if (spawnNode != null)
                {
                    spawnNode.PropsSpawned = true;
                    HpProp hpProp = PoolManager.Pools["PropsPool"].Spawn("HpProp",
                        spawnNode.Position, Quaternion.identity).GetComponent<HpProp>();
                    hpProp.GainPoints = HpGainPoints;
                    hpProp.GainCredits = HpGainCredits;
                    hpProp.GainHp = HpGainHp;
                    hpProp.TTL = HpPropsTTL;
                    hpProp.PropsSpawner = this;
                    hpProp.WpNode = spawnNode;
                    hpProp.Init();

                    HpOnScene++;

                    PoolManager.Pools["PropsPool"].Spawn("ArtifactPickup", spawnNode.Position,
                        Quaternion.Euler(-90, 0, 0));
                    
                    // The cooldown is reset only after a successful spawn. Example with
                    // timeToSpawnHp 30 and HpPropsTTL 30: a prop spawned at 30 s is gone by 60 s.
                    // By then its cooldown has run out again, so a replacement appears on the next
                    // cycle.
                    cTimeToSpawnHp = timeToSpawnHp;
                }
            }

            if (cTimeToSpawnLoot <= 0 && State == SpawnerState.Spawning && Player.PlayerState != PlayerState.Dead &&
                LootOnScene < maxLootProps)
            {
                WaypointNode currPlayerWnode = waypointManager.GetWaypoint(Player.cTransform.position);
                List<WaypointNode> wpNodes = waypointManager.GetPropsWaypointsAround(currPlayerWnode);

                WaypointNode spawnNode = null;
                if (wpNodes.Count > 0)
                    spawnNode = wpNodes[Random.Range(0, wpNodes.Count)];

                if (spawnNode != null)
                {
                    spawnNode.PropsSpawned = true;
                    LootProp lootProp = PoolManager.Pools["PropsPool"].Spawn("LootProp",
                        spawnNode.Position, Quaternion.identity).GetComponent<LootProp>();
                    lootProp.GainPoints = LootGainPoints;
                    lootProp.GainCredits = LootGainCredits;
                    lootProp.TTL = LootPropsTTL;
                    lootProp.PropsSpawner = this;
                    lootProp.WpNode = spawnNode;
                    lootProp.Init();

                    LootOnScene++;

                    PoolManager.Pools["PropsPool"].Spawn("ArtifactPickup", spawnNode.Position,
                        Quaternion.Euler(-90, 0, 0));

                    cTimeToSpawnLoot = timeToSpawnLoot;
                }
            }
        } 
    }
}

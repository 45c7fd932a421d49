/*
 * Spawns enemies from a pool around the player on a fixed tick, under a cap on how many may be
 * alive at once. That cap rises over time. Start launches a coroutine that runs for the object's
 * whole lifetime. The Start, Stop, Pause and Resume methods only change State, which gates both
 * the spawn tick and the countdown in LateUpdate that raises the cap. MonstersOnScene is checked
 * against monstersToSpawn, so the cap limits enemies alive at the same time, not enemies spawned
 * in total.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class AISpawner : MonoBehaviour
{
    [Header("General")]
    public SpawnerState State;
    public PlayerController Player;
    public WaypointManager waypointManager;
    /// <summary>
    /// Seconds left until monstersToSpawn rises again. It is refilled to timeStepIncrease times the
    /// new cap, so each step takes longer than the last.
    /// </summary>
    float cTimeStepIncrease;

    [Header("Spawn Parameters")]
    [Space(3)]
    public float spawnTime = 1.0f;
    public int maxMonsters = 20;
    public float timeStepIncrease = 10;

    [Header("AI settings")]
    [Space(3)]
    public float minHp = 70;
    public float maxHp = 120;
    public float attackPower = 20;

    [Header("Curr Values")]
    [Space(3)]
    public int monstersToSpawn;
    public int totalSpawned;

    /// <summary>
    /// Raised here on each spawn and lowered by GameController when an enemy dies (AIDead) or
    /// withdraws (AIDespawn), so spawning goes on once the cap is reached.
    /// </summary>
    public int MonstersOnScene;

    /// <summary>
    /// Set once the "Incoming" sound has played. A delayed ResumeSpawn clears it, so the sound
    /// plays again on the first spawn after that resume.
    /// </summary>
    bool _incomingPlayed = false;

    void Awake()
    {
        State = SpawnerState.Idle;
        monstersToSpawn = 1;
        MonstersOnScene = 0;
        totalSpawned = 0;
        // Matches the later formula: timeStepIncrease times a cap of 1.
        cTimeStepIncrease = timeStepIncrease;
    }

    void Start()
    {
        // The loop never ends and checks State on every tick, so the coroutine only needs to be
        // started once.
        StartCoroutine(MonstersSpawner());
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
        // Same effect as StopSpawn. The cap and the countdown are kept, so resuming carries on
        // from them.
        State = SpawnerState.Idle;
    }

    public void ResumeSpawn(float delay = 0.0f)
    {
        if (delay > 0)
        {
            _incomingPlayed = false;
            // Example with timeStepIncrease 10: a cap of 5 drops to 3 and the countdown restarts
            // at 30 s. A cap of 2 drops to 0 and is clamped up to 1.
            monstersToSpawn -= 2;
            monstersToSpawn = Mathf.Clamp(monstersToSpawn, 1, maxMonsters);
            cTimeStepIncrease = timeStepIncrease * monstersToSpawn;

            LeanTween.delayedCall(delay, () =>
            {
                // Checked when the delay ends, so a game that has left the Play state in the
                // meantime stays idle.
                if (Singleton<GameController>.Instance.GameState == GameState.Play)
                    State = SpawnerState.Spawning;
            });
        }
        else
        {
            State = SpawnerState.Spawning;
        }

        // Shows the click tutorial 6 s after resuming. The flag is stored both in ObscuredPrefs
        // and in memory so later resumes skip it.
        if (!Singleton<GameController>.Instance.TutorialPlayed)
        {
            LeanTween.delayedCall(6.0f, () =>
            {
                UIWindow.GetWindow(DialogController.TUTORIAL_CLICK).Show();

                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("TutorialPlayed", true);
                Singleton<GameController>.Instance.TutorialPlayed = true;
            });
        }
    }

    public void ResetSpawn()
    {
        monstersToSpawn = 1;
        totalSpawned = 0;
        cTimeStepIncrease = timeStepIncrease;
    }


    /// <summary>
    /// Counts down only while spawning, so idle time does not raise the cap. Example with
    /// timeStepIncrease 10: the cap goes from 1 to 2 after 10 s, from 2 to 3 after 20 s more, and
    /// from 3 to 4 after 30 s more; once it reaches maxMonsters the clamp holds it there.
    /// </summary>
    void LateUpdate()
    {
        if (State == SpawnerState.Spawning)
        {
            cTimeStepIncrease -= Time.deltaTime;
            if (cTimeStepIncrease <= 0)
            {
                monstersToSpawn++;
                monstersToSpawn = Mathf.Clamp(monstersToSpawn, 1, maxMonsters);
                cTimeStepIncrease = timeStepIncrease * monstersToSpawn;
            }
        }
    }

    IEnumerator MonstersSpawner()
    {
        while (true)
        {
            // At most one enemy appears per spawnTime, even when the count is far below the cap.
            yield return new WaitForSeconds(spawnTime);

            if (State == SpawnerState.Spawning && Player.PlayerState != PlayerState.Dead &&
                (MonstersOnScene < monstersToSpawn))
            {
                WaypointNode currPlayerWnode = waypointManager.GetWaypoint(Player.cTransform.position);
                List<WaypointNode> wpNodes = waypointManager.GetWaypointsAround(currPlayerWnode);
                // The int Random.Range excludes its maximum, so Count lets any node be picked. An empty
                // list throws here.
                WaypointNode spawnNode = wpNodes[Random.Range(0, wpNodes.Count)];

                // Random.value lies in [0,1], so about one spawn in five takes this branch, which
                // uses the Alien2 prefab with double attack power.
                if (Random.value > 0.8f)  //  spawn ogre
                {
                    AIController npc = PoolManager.Pools["CharacterPool"].Spawn("Alien2", 
                        spawnNode.Position, Quaternion.identity).GetComponent<AIController>();
                    // The float Random.Range includes both ends, so Hp can be any value from minHp
                    // to maxHp.
                    npc.Hp = Random.Range(minHp, maxHp);
                    npc.attackPower = attackPower * 2;
                    npc.Target = Player;
                    npc.startPos = spawnNode.Position;
                    npc.State = AIController.AIState.Init;
                    MonstersOnScene++;
                    // The spawn effect is placed one unit above the enemy's position.
                    PoolManager.Pools["CharacterPool"].Spawn("AlienSpawnFx", npc.transform.position + new Vector3(0, 1f, 0), Quaternion.identity);

                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("AlienSpawn", npc.cTransform);
                }
                else
                {
                    AIController npc = PoolManager.Pools["CharacterPool"].Spawn("Alien1", 
                        spawnNode.Position, Quaternion.identity).GetComponent<AIController>();
                    npc.Hp = Random.Range(minHp, maxHp);
                    npc.attackPower = attackPower;
                    npc.Target = Player;
                    npc.startPos = spawnNode.Position;
                    npc.State = AIController.AIState.Init;
                    MonstersOnScene++;
                    PoolManager.Pools["CharacterPool"].Spawn("AlienSpawnFx", npc.transform.position + new Vector3(0, 1f, 0), Quaternion.identity);

                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("AlienSpawn", npc.cTransform);
                }

                if (!_incomingPlayed)
                {
                    DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Incoming");
                    _incomingPlayed = true;
                }
            }
        } 
    }
}

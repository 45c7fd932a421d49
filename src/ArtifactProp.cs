/*
 * Pooled artifact pickup placed by PropsSpawner. The spawner sets the node, rewards, TTL and a
 * back-reference to itself, then calls Init. Init attaches a HUD marker and a map marker and
 * starts the lifetime countdown. The prop leaves either when TTL runs out or when the player
 * touches it; touching also reports mission progress and grants the reward. Both paths end in
 * Despawn, which frees the waypoint, lowers the spawner's artifact count and returns the prop and
 * its marker to their pools.
 */
using UnityEngine;
using PathologicalGames;

public class ArtifactProp : MonoBehaviour
{
    Transform cTransform;
    public PropsSpawner PropsSpawner { get; set; }

    public PropsHudFollow targetHud;

    public WaypointNode WpNode { get; set; }
    public int GainPoints { get; set; }
    public int GainCredits { get; set; }

    public float TTL { get; set; }

    /// <summary>
    /// Stays false from Despawn until the next Init, so a pooled instance does not count down while
    /// it is unused.
    /// </summary>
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
        targetHud = PoolManager.Pools["HUD"].Spawn("ArtifactHud", Singleton<GameController>.Instance.hudParentGo.transform).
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
            Singleton<MissionsManager>.Instance.ReportMissionProgress(MissionObjectiveType.Artifact, 1);
            Singleton<GameController>.Instance.AddIgReward(GainPoints, GainCredits);
            Despawn(true);
        }
    }

    void Despawn(bool withSound = false)
    {
        _isInited = false;
        // Frees the node for later props and makes room under maxArtifactsProps.
        WpNode.PropsSpawned = false;
        PropsSpawner.ArtifactsOnScene--;
        mapMarker.isActive = false;
        mapMarker.hide();

        PoolManager.Pools["HUD"].Despawn(targetHud.cTransform);
        PoolManager.Pools["PropsPool"].Despawn(cTransform);

        PoolManager.Pools["PropsPool"].Spawn("ArtifactPickup", cTransform.position, Quaternion.Euler(-90, 0, 0));

        if (withSound)
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3AndForget("PropsPickup", cTransform.position);
    }
}

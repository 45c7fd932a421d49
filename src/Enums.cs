/// <summary>
/// The game's enums. Those read from the game data XML (WeaponType, PlayerAbilityType, EffectType,
/// MissionObjectiveType) are parsed by member name, and saves store MissionObjectiveType, so
/// members are never renamed.
/// </summary>
public enum AIType
{
    Alien1,
    Alien2
}

public enum PlayerState
{
    Idle,
    Walking,
    Dead
}

public enum GameState
{
    Menu,
    Play,
    Pause,
    StopGame
}

public enum SpawnerState
{
    Idle,
    Spawning
}

public enum EffectType
{
    Rage,
    PowerUp
}

public enum AnounceEvent
{
    None,
    Kill
}

public enum MissionObjectiveType
{
    Doublekill,
    Tripplekill,
    Overkill,
    Artifact
}

public enum PlayerAbilityType
{
    Vampiric,
    DeathHand
}

public enum WeaponType
{
    SoloGun,
    Plasmagun,
    VulcanRifle,
    Shotgun,
    SniperRifle,
    Railgun,
    Seeker,
    PlasmaBeam
}

public enum ProjectileType
{
    SoloGun,
    PlasmaGun,
    Vulcan,
    Seeker
}

[System.Flags]
public enum SpellInfo_Flags
{
    None = 0,
    Passive = 1,
    Instant = 2,
    Channeled = 4,
    Area = 8
}

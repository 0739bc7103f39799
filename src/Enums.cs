namespace WeldeMex
{
    /// <summary>
    /// One..Eight are the player slots (index + 1); NotAssigned lies above every player.
    /// </summary>
    public enum PlayerNumber
    {
        NONE = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
        NotAssigned = 9
    }

    /// <summary>
    /// NONE maps to team index -1, One and Two to 0 and 1.
    /// </summary>
    public enum TeamNumber
    {
        NONE = 0,
        One = 1,
        Two = 2
    }

    public enum Direction
    {
        Still,
        Up,
        Down,
        Left,
        Right
    }

    public enum Facing
    {
        Left,
        Right
    }

    /// <summary>
    /// The names build resource paths ("Prefabs/PowerBehaviours/&lt;type&gt;-PowerBehaviour") and
    /// localization keys ("PowerOrb-&lt;type&gt;").
    /// </summary>
    public enum PowerType
    {
        NONE,
        Ultimate,
        Speed,
        Strength,
        Shield
    }

    /// <summary>
    /// The names build the character SFX paths ("&lt;char&gt;/&lt;char&gt;-&lt;type&gt;").
    /// </summary>
    public enum FeedbackType
    {
        Respawn,
        KO,
        Jump,
        Land,
        BadLanding,
        WallLatch,
        OutOfControl,
        Bounce,
        Block,
        Charge
    }

    public enum AttackDamageType
    {
        Standard
    }

    public enum AttackStrength
    {
        Weak,
        Medium,
        Strong
    }

    /// <summary>
    /// The name builds the attack SFX fallbacks ("&lt;char&gt;/&lt;char&gt;-&lt;nature&gt;").
    /// </summary>
    public enum AttackNature
    {
        Punch
    }

    /// <summary>
    /// An arena's path and scene are named "&lt;location&gt;_&lt;index&gt;".
    /// </summary>
    public enum LocationType
    {
        Loc1,
        Loc2,
        Loc3
    }
}

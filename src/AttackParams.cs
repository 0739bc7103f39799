namespace WeldeMex
{
    /// <summary>
    /// What a performance of an attack is started with; handed down from Attack.Perform to each
    /// AttackPart.PerformCO.
    /// </summary>
    public class AttackParams
    {
    }
}

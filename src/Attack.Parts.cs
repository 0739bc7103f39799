namespace WeldeMex
{
    public partial class Attack
    {
        /// <summary>
        /// Ties the part to this attack and its mover, and passes the part's start and end on as
        /// this attack's onPartStart and onPartEnd.
        /// </summary>
        void RegisterAttackPart(AttackPart part)
        {
            part.Initialise(mover, this);
            part.IsRegistered = true;

            part.onStart += (AttackPart p) => onPartStart.Trigger(p);
            part.onEnd += (AttackPart p) => onPartEnd.Trigger(p);
        }
    }
}

/*
 * Pairs an attack with its trigger; ToString shows only the trigger.
 */
namespace WeldeMex
{
    public struct AttackSlot
    {
        public Attack attack;
        public AttackTrigger trigger;

        public override string ToString()
        {
            return trigger.ToString();
        }
    }
}

namespace Briralio
{
    /// <summary>
    /// The combo state an actor's next attack is chosen from.
    /// </summary>
    public struct AttackInfo
    {
        public Actor attacker;
        public float comboTimeLeft;
        public float distance01;
        public int hitCount;
    }
}

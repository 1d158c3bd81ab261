namespace AssemblyCSharp
{
    /// <summary>
    /// A gift's share of the dice: it drops when the roll is below upperBounds. Ten gifts of 10%
    /// each end at 1000, 2000 … 10000 of GiftManager.DiceSize.
    /// </summary>
    public class DropChance
    {
        public float percentChance;
        public float lowerBounds;
        public float upperBounds;

        public DropChance(float percentChance, float lowerBounds)
        {
            this.percentChance = percentChance;
            this.lowerBounds = lowerBounds;
            upperBounds = lowerBounds + percentChance / 100f * GiftManager.DiceSize;
        }
    }
}

namespace AssemblyCSharp
{
    /// <summary>
    /// One birthday's gift collection: its id and a slot for each of its gifts.
    /// </summary>
    public class Collection
    {
        public int id;
        public Gift[] giftArray;

        public Collection(int id, int giftCount)
        {
            this.id = id;
            giftArray = new Gift[giftCount];
        }
    }
}

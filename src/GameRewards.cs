using System.Collections.Generic;

public class GameRewards
{
    // A class, not a struct: UIActivityDraw scales a reward through a local reference.
    public class RewardValue
    {
        public GameRewardType Type { get; set; }
        public PurchasedItem ItemId { get; set; }
        public int Value { get; set; }
        // Above 5 it counts minutes, otherwise hours; 0 means no time limit.
        public int TimeLimit { get; set; }
    }

    public List<RewardValue> Items = new List<RewardValue>();

    public GameRewards()
    {
    }

    // Copies each item, so changing the copy leaves the original table as it is.
    public GameRewards(GameRewards other)
    {
        foreach (RewardValue item in other.Items)
        {
            Items.Add(new RewardValue { Type = item.Type, ItemId = item.ItemId, Value = item.Value, TimeLimit = item.TimeLimit });
        }
    }
}

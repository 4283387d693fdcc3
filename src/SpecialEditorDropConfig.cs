using System.Collections.Generic;

// The stage editor's drop rules for a special: per colour, how many must be destroyed and how few
// may be left before the special drops (0 = no rule).
public class SpecialEditorDropConfig
{
    public class RelationConfig
    {
        public int destoryCount;
        public int leftCount;
    }

    public Dictionary<TBlockColor, RelationConfig> relation = new Dictionary<TBlockColor, RelationConfig>();
}

// One achievement: finish Target stages.
public class ArchivementData
{
    public int Id;
    public int Target;
    public ArchivementState state;
}

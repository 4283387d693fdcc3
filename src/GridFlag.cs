public enum GridFlag
{
    None,
}

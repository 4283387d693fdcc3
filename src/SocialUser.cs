public class SocialUser
{
    public string Id { get; set; }
    public string Name { get; set; }
    // A picture URL ("http...") or a local head id.
    public string ImgUrl { get; set; }
}

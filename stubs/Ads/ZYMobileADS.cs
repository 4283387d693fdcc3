// Stand-in for the ZY mobile ads SDK's AdPlatform type (only used as a field type).
namespace ZYMobileADS
{
    public enum AdPlatform
    {
    }
}

// Stand-in for Android.Content.Res.Resources (Mono.Android is not on this machine).
namespace Android.Content.Res
{
    public class Resources
    {
    }
}

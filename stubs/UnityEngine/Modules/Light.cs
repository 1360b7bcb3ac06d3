// Stand-in for UnityEngine.Light: nothing is lit; the light is switched on and off through its enabled flag.
namespace UnityEngine
{
    public class Light : Behaviour { }
}

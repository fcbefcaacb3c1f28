// The stand-in for the engine's UI: only the members that the scripts call.
namespace UnityEngine.UI;

public class Slider : Component
{
    public float value;
}

public class Text : Component
{
    public string text;
}

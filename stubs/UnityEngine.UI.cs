// Stand-in for Unity's UI: an Image and a Button whose click the host invokes.
namespace UnityEngine.UI;

public class Image : Behaviour
{
    public Sprite sprite;
}

public class Button : Behaviour
{
    public readonly ButtonClickedEvent onClick = new();

    public class ButtonClickedEvent
    {
        event Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void RemoveListener(Action call) => listeners -= call;
        public void Invoke() => listeners?.Invoke();
    }
}

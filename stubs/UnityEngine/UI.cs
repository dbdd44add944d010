// Stand-in for Unity's UI pieces (UnityEngine.UI, UnityEngine.EventSystems, CanvasGroup) and the
// post-processing stack's behaviour: state only, nothing is drawn.
namespace UnityEngine
{
	public class CanvasGroup : Component { public float alpha = 1f; public bool interactable = true, blocksRaycasts = true; }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour { public Color color = Color.white; }
	public class Text : Graphic { public string text = ""; public int fontSize = 14; }
	public class Image : Graphic { public Sprite sprite; public float fillAmount = 1f; public void SetNativeSize() { } }
	public class ScrollRect : Behaviour { }
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
	public class PointerEventData : BaseEventData { public Vector2 position, pressPosition; }
}

namespace UnityEngine.PostProcessing
{
	public class PostProcessingBehaviour : Behaviour { }
}

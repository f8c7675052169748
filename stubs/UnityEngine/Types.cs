// Stand-in for engine Unity (not rebuilt): the class hierarchy of the UnityEngine types the game's scripts use.
// Each type is declared partial here; its members live in the file that stands in for that part of the engine.
using System.Collections;

namespace UnityEngine
{
    public partial class Object { }
    public partial class Component : Object { }
    public partial class Behaviour : Component { }
    public partial class MonoBehaviour : Behaviour { }
    public sealed partial class GameObject : Object { }
    public partial class Transform : Component { }
    public partial class RectTransform : Transform { }
    public partial class ScriptableObject : Object { }
    public abstract partial class StateMachineBehaviour : ScriptableObject { }

    public partial class Collider : Component { }
    public partial class BoxCollider : Collider { }
    public partial class SphereCollider : Collider { }

    public partial class Renderer : Component { }
    public partial class MeshRenderer : Renderer { }
    public partial class SkinnedMeshRenderer : Renderer { }
    public partial class TrailRenderer : Renderer { }
    public partial class MeshFilter : Component { }
    public sealed partial class Mesh : Object { }
    public partial class Material : Object { }
    public partial class Texture : Object { }
    public partial class Texture2D : Texture { }
    public partial class RenderTexture : Texture { }
    public sealed partial class Sprite : Object { }
    public partial class TextAsset : Object { }
    public sealed partial class AudioClip : Object { }
    public partial class AudioSource : Behaviour { }
    public partial class Camera : Behaviour { }
    public partial class Light : Behaviour { }
    public partial class Animator : Behaviour { }
    public partial class RuntimeAnimatorController : Object { }
    public partial class ParticleSystem : Component { }
    public sealed partial class CanvasGroup : Behaviour { }
    public sealed partial class Canvas : Behaviour { }

    public partial class YieldInstruction { }
    public sealed partial class Coroutine : YieldInstruction { }
    public sealed partial class WaitForSeconds : YieldInstruction { }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public partial class AsyncOperation : YieldInstruction { }
    public abstract partial class CustomYieldInstruction : IEnumerator { }
    public sealed partial class WaitUntil : CustomYieldInstruction { }
}

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour { }
    public partial class EventSystem : UIBehaviour { }
    public partial class EventTrigger : MonoBehaviour { }
    public partial class BaseEventData { }
    public partial class PointerEventData : BaseEventData { }
}

namespace UnityEngine.UI
{
    public abstract partial class Graphic : UnityEngine.EventSystems.UIBehaviour { }
    public abstract partial class MaskableGraphic : Graphic { }
    public partial class Image : MaskableGraphic { }
    public partial class RawImage : MaskableGraphic { }
    public partial class Text : MaskableGraphic { }
    public partial class Selectable : UnityEngine.EventSystems.UIBehaviour { }
    public partial class Button : Selectable { }
    public partial class Toggle : Selectable { }
    public partial class ScrollRect : UnityEngine.EventSystems.UIBehaviour { }
    public partial class CanvasScaler : UnityEngine.EventSystems.UIBehaviour { }
}

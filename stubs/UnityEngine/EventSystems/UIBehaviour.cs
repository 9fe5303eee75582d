// Stand-in for Unity's EventSystems.UIBehaviour (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components; its lifecycle methods are virtual, as in Unity.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}

// Stands in for UnityEngine.Component, Behaviour, Collider/BoxCollider and Camera (orthographic, size 1).
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        /// <summary>Sends OnEnable/OnDisable on change (when the object is active).</summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.RefreshComponent(this);
            }
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class BoxCollider : Collider { }

    /// <summary>Orthographic camera of size 1: a world unit is Screen.height/2 pixels, its position maps to the screen centre.</summary>
    public class Camera : Behaviour
    {
        static float Unit => Screen.height / 2f;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var d = position - transform.position;
            return new Vector3(d.x * Unit + Screen.width / 2f, d.y * Unit + Screen.height / 2f, d.z);
        }
    }
}

// Stand-in for Unity's UnityEngine.Transform and RectTransform: 2D placement, z rotation only (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private float m_LocalAngle;
        [SerializeField] private Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

        internal void CopyLocal(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalAngle = other.m_LocalAngle;
            m_LocalScale = other.m_LocalScale;
        }

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        private float WorldAngle => parentT == null ? m_LocalAngle : parentT.WorldAngle + m_LocalAngle;
        private Vector3 LossyScale => parentT == null ? m_LocalScale : Mul(parentT.LossyScale, m_LocalScale);

        public Vector3 position
        {
            get => parentT == null ? m_LocalPosition : parentT.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles
        {
            // Only the z component is ever non-zero here, whereas Unity reports all three world
            // Euler angles.
            get => new Vector3(0f, 0f, Mathf.Repeat360(WorldAngle));
            set => m_LocalAngle = Mathf.Repeat360(value.z - (parentT == null ? 0f : parentT.WorldAngle));
        }

        public Vector3 localEulerAngles
        {
            get => new Vector3(0f, 0f, m_LocalAngle);
            set => m_LocalAngle = Mathf.Repeat360(value.z);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0f, 0f, WorldAngle);
            set => eulerAngles = value.eulerAngles;
        }

        public Vector3 right
        {
            get => Quaternion.Euler(0f, 0f, WorldAngle) * new Vector3(1f, 0f, 0f);
            // The setters for right and up take only the x and y of the given direction and turn
            // about z, whereas Unity can tilt the object out of the plane to face a 3D direction.
            set => eulerAngles = new Vector3(0f, 0f, (float)(Math.Atan2(value.y, value.x) * 180.0 / Math.PI));
        }

        public Vector3 up
        {
            get => Quaternion.Euler(0f, 0f, WorldAngle) * new Vector3(0f, 1f, 0f);
            set => eulerAngles = new Vector3(0f, 0f, (float)(Math.Atan2(-value.x, value.y) * 180.0 / Math.PI));
        }

        /// <summary>
        /// The x and y angles are ignored in this stub, whereas Unity's Rotate applies all three.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => m_LocalAngle = Mathf.Repeat360(m_LocalAngle + zAngle);
        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);

        internal Vector3 TransformPoint(Vector3 p) => position + Quaternion.Euler(0f, 0f, WorldAngle) * Mul(LossyScale, p);

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Euler(0f, 0f, -WorldAngle) * (p - position);
            Vector3 s = LossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        private static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Transform parent
        {
            get => parentT;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentT))
            {
                return;
            }
            Vector3 worldPosition = position, worldScale = LossyScale;
            float worldAngle = WorldAngle;
            GameObject oldRoot = go.Root;
            Engine.ChangeHierarchy(go, () =>
            {
                if (parentT != null)
                {
                    parentT.children.Remove(this);
                }
                else
                {
                    Engine.roots.Remove(go);
                }
                parentT = parent;
                if (parent != null)
                {
                    parent.children.Add(this);
                }
                else
                {
                    go.scene = oldRoot.scene;
                    go.asset = oldRoot.asset;
                    if (!go.asset)
                    {
                        Engine.roots.Add(go);
                    }
                }
            });
            if (worldPositionStays)
            {
                position = worldPosition;
                eulerAngles = new Vector3(0f, 0f, worldAngle);
                Vector3 ps = parent == null ? new Vector3(1f, 1f, 1f) : parent.LossyScale;
                m_LocalScale = new Vector3(ps.x == 0f ? m_LocalScale.x : worldScale.x / ps.x,
                    ps.y == 0f ? m_LocalScale.y : worldScale.y / ps.y, ps.z == 0f ? m_LocalScale.z : worldScale.z / ps.z);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetAsLastSibling()
        {
            List<Transform> siblings = parentT?.children;
            if (siblings != null)
            {
                siblings.Remove(this);
                siblings.Add(this);
            }
            else if (Engine.roots.Remove(go))
            {
                Engine.roots.Add(go);
            }
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Anchors and pivot are ignored here, so this reads and writes the x and y of
        /// localPosition directly, whereas Unity measures it from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}

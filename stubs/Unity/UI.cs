// Stand-in for the Unity engine: UI (Graphic mesh rebuild with mesh effects, Text, Image, Button, Slider, CanvasGroup, ScrollRect) and UnityEvent.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextGenerator { public int fontSizeUsedForBestFit; }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class CanvasGroup : Behaviour
    {
        [field: SerializeField] public float alpha { get; set; } = 1;
        [field: SerializeField] public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_Calls.Add(call);
        public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [SerializeField] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in m_Calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    // A triangle stream (three vertices a triangle).
    public class VertexHelper
    {
        readonly List<UIVertex> stream = new List<UIVertex>();
        public void Clear() => stream.Clear();
        public void GetUIVertexStream(List<UIVertex> output) { output.Clear(); output.AddRange(stream); }
        public void AddUIVertexTriangleStream(List<UIVertex> verts) => stream.AddRange(verts);
        public void AddUIVertexQuad(UIVertex[] q) { stream.Add(q[0]); stream.Add(q[1]); stream.Add(q[2]); stream.Add(q[2]); stream.Add(q[3]); stream.Add(q[0]); }
    }

    // At the end of a frame each active dirty Graphic builds a plain mesh, passes it through the enabled
    // BaseMeshEffects of its object in order and keeps the result in vertices.
    public abstract class Graphic : UIBehaviour
    {
        internal static readonly List<Graphic> dirty = new List<Graphic>();
        internal static Material defaultMaterial;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        [NonSerialized] public List<UIVertex> vertices = new List<UIVertex>();
        bool queued;

        public virtual Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }
        public virtual Material material
        {
            get => m_Material ?? (defaultMaterial ??= new Material("Default UI Material"));
            set { m_Material = value; SetVerticesDirty(); }
        }
        public virtual Material materialForRendering => material;
        public virtual void SetVerticesDirty() { if (queued) return; queued = true; dirty.Add(this); }
        protected virtual void OnEnable() => SetVerticesDirty();

        /// <summary>
        /// The default mesh is a fixed 100 by 100 quad, not the RectTransform rect Unity uses.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) => Quad(vh, 0, 0, 100, 100);

        protected void Quad(VertexHelper vh, float x0, float y0, float x1, float y1)
        {
            UIVertex V(float x, float y) => new UIVertex { position = new Vector3(x, y), color = m_Color };
            vh.AddUIVertexQuad(new[] { V(x0, y0), V(x0, y1), V(x1, y1), V(x1, y0) });
        }

        public void Rebuild()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (var e in GetComponents<BaseMeshEffect>()) if (e.enabled) e.ModifyMesh(vh);
            var v = new List<UIVertex>();
            vh.GetUIVertexStream(v);
            vertices = v;
        }

        internal static void RebuildDirty()
        {
            var list = dirty.ToArray();
            dirty.Clear();
            foreach (var g in list) g.queued = false;
            foreach (var g in list) if (!g.destroyed && g.isActiveAndEnabled && g.gameObject.inScene) g.Rebuild();
        }
    }

    public class MaskableGraphic : Graphic { }

    // Glyph i of the text is a quad spanning x from i*fontSize/2 to (i+1)*fontSize/2.
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment;
        [field: SerializeField] public bool resizeTextForBestFit { get; set; }
        [field: SerializeField] public int resizeTextMaxSize { get; set; } = 40;

        public virtual string text { get => m_Text; set { value ??= ""; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); } }
        public int fontSize { get => m_FontSize; set { m_FontSize = value; SetVerticesDirty(); } }
        public TextAnchor alignment { get => m_Alignment; set { m_Alignment = value; SetVerticesDirty(); } }
        /// <summary>
        /// Reports resizeTextMaxSize whenever best fit is on, instead of the size Unity actually
        /// fits.
        /// </summary>
        public TextGenerator cachedTextGenerator => new TextGenerator { fontSizeUsedForBestFit = resizeTextForBestFit ? resizeTextMaxSize : m_FontSize };

        /// <summary>
        /// Each character becomes one fixed-width quad and alignment is ignored, unlike Unity's
        /// layout from font metrics.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            float w = m_FontSize * 0.5f;
            for (int i = 0; i < m_Text.Length; i++) Quad(vh, i * w, 0, (i + 1) * w, m_FontSize);
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get => m_Sprite; set { m_Sprite = value; SetVerticesDirty(); } }
        /// <summary>
        /// Sprite and fillAmount only mark the mesh dirty; the inherited quad ignores them, unlike
        /// Unity's Image.
        /// </summary>
        public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
    }

    public class Selectable : UIBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;
        [field: SerializeField] public float maxValue { get; set; } = 1;
        /// <summary>
        /// Clamped to 0..maxValue with no minValue or onValueChanged, both of which Unity's Slider
        /// has.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, 0, maxValue); }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] Vector2 m_Position = new Vector2(0, 1);
        /// <summary>
        /// Only stored and clamped here; Unity derives it from the content position and moves the
        /// content when it is set.
        /// </summary>
        public Vector2 normalizedPosition { get => m_Position; set => m_Position = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic => GetComponent<Graphic>();
        protected virtual void OnEnable() => graphic?.SetVerticesDirty();
        protected virtual void OnDisable() => graphic?.SetVerticesDirty();
        public abstract void ModifyMesh(VertexHelper vh);
    }
}

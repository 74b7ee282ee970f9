/*
 * Draws an outline by repeating the mesh eight times, offset to the four diagonals and four axis
 * directions of effectDistance and tinted with effectColor. Each ApplyShadow pass turns the block
 * appended by the previous pass into shadows in place and appends an untouched copy, so the
 * original geometry ends up last and is drawn over all eight shadows; n vertices become 9n.
 */
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Effects/Extensions/Nicer Outline")]
	public class NicerOutline : BaseMeshEffect
	{
		[SerializeField]
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		[SerializeField]
		private Vector2 m_EffectDistance = new Vector2(1f, -1f);

		[SerializeField]
		private bool m_UseGraphicAlpha = true;

		public Color effectColor
		{
			get
			{
				return this.m_EffectColor;
			}
			set
			{
				this.m_EffectColor = value;
				if (this.graphic != null)
				{
					this.graphic.SetVerticesDirty();
				}
			}
		}

		public Vector2 effectDistance
		{
			get
			{
				return this.m_EffectDistance;
			}
			set
			{
				// Each axis is clamped to ±600 before comparing, so a value that is equal after
				// clamping causes no rebuild.
				if (value.x > 600f)
				{
					value.x = 600f;
				}
				if (value.x < -600f)
				{
					value.x = -600f;
				}
				if (value.y > 600f)
				{
					value.y = 600f;
				}
				if (value.y < -600f)
				{
					value.y = -600f;
				}
				if (this.m_EffectDistance == value)
				{
					return;
				}
				this.m_EffectDistance = value;
				if (this.graphic != null)
				{
					this.graphic.SetVerticesDirty();
				}
			}
		}

		public bool useGraphicAlpha
		{
			get
			{
				return this.m_UseGraphicAlpha;
			}
			set
			{
				this.m_UseGraphicAlpha = value;
				if (this.graphic != null)
				{
					this.graphic.SetVerticesDirty();
				}
			}
		}

		protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			int requiredCapacity = verts.Count * 2;
			if (verts.Capacity < requiredCapacity)
			{
				verts.Capacity = requiredCapacity;
			}
			for (int i = start; i < end; i++)
			{
				UIVertex vertex = verts[i];
				verts.Add(vertex);
				Vector3 position = vertex.position;
				position.x += x;
				position.y += y;
				vertex.position = position;
				Color32 shadowColor = color;
				if (this.m_UseGraphicAlpha)
				{
					// verts[i] is still the unshadowed vertex here, so the shadow alpha is the
					// effect alpha scaled by the source alpha: 128 stays 128 over a source of 255
					// and becomes 63 over a source of 127.
					shadowColor.a = (byte)(shadowColor.a * verts[i].color.a / 255);
				}
				vertex.color = shadowColor;
				// The shifted vertex takes the slot, while the copy appended above keeps the
				// original for the next pass.
				verts[i] = vertex;
			}
		}

		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			int requiredCapacity = verts.Count * 2;
			if (verts.Capacity < requiredCapacity)
			{
				verts.Capacity = requiredCapacity;
			}
			this.ApplyShadowZeroAlloc(verts, color, start, end, x, y);
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!this.IsActive())
			{
				return;
			}
			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			Text text = base.GetComponent<Text>();
			float scale = 1f;
			if (text && text.resizeTextForBestFit)
			{
				// Best-fit text shrinks the outline proportionally: a font drawn at 20 with
				// maximum size 41 gives 20/40, half the distance.
				scale = (float)text.cachedTextGenerator.fontSizeUsedForBestFit / (text.resizeTextMaxSize - 1);
			}
			float x = this.effectDistance.x * scale;
			float y = this.effectDistance.y * scale;
			int start = 0;
			int count = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, x, y);
			// Each later pass starts where the previous one ended, so it shadows only the original
			// copies just appended.
			start = count;
			count = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, x, -y);
			start = count;
			count = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, -x, y);
			start = count;
			count = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, -x, -y);
			start = count;
			count = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, x, 0f);
			start = count;
			count = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, -x, 0f);
			start = count;
			count = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, 0f, y);
			start = count;
			count = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, 0f, -y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}

/*
 * Mesh effect that widens or narrows the gaps between letters of a sibling Text by shifting each
 * glyph's six vertices sideways, line by line, with a correction for centre or right alignment.
 */
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Effects/Extensions/Letter Spacing")]
	public class LetterSpacing : BaseMeshEffect
	{
		[SerializeField]
		private float m_spacing;

		protected LetterSpacing()
		{
		}

		public float spacing
		{
			get
			{
				return this.m_spacing;
			}
			set
			{
				// Equal values return early so the mesh is not rebuilt for nothing.
				if (this.m_spacing == value)
				{
					return;
				}
				this.m_spacing = value;
				if (this.graphic != null)
				{
					this.graphic.SetVerticesDirty();
				}
			}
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
			if (text == null)
			{
				Debug.LogWarning("LetterSpacing: Missing Text component");
				return;
			}
			string[] lines = text.text.Split(new char[]
			{
					'\n'
			});
			Vector3 offset;
			// Spacing is in hundredths of the font size: spacing 10 at font size 40 moves each
			// letter 4 units further than the one before.
			float letterOffset = this.spacing * text.fontSize / 100f;
			float alignmentFactor = 0f;
			int glyphIdx = 0;
			switch (text.alignment)
			{
				case TextAnchor.UpperLeft:
				case TextAnchor.MiddleLeft:
				case TextAnchor.LowerLeft:
					alignmentFactor = 0f;
					break;
				case TextAnchor.UpperCenter:
				case TextAnchor.MiddleCenter:
				case TextAnchor.LowerCenter:
					alignmentFactor = 0.5f;
					break;
				case TextAnchor.UpperRight:
				case TextAnchor.MiddleRight:
				case TextAnchor.LowerRight:
					alignmentFactor = 1f;
					break;
			}
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				// Moves the line back by the alignment share of its added width: a centred
				// 5-letter line with a 4-unit offset shifts back 8, so its letters move -8, -4, 0,
				// 4, 8.
				float lineOffset = (line.Length - 1) * letterOffset * alignmentFactor;
				for (int j = 0; j < line.Length; j++)
				{
					int idx1 = glyphIdx * 6;
					int idx2 = glyphIdx * 6 + 1;
					int idx3 = glyphIdx * 6 + 2;
					int idx4 = glyphIdx * 6 + 3;
					int idx5 = glyphIdx * 6 + 4;
					int idx6 = glyphIdx * 6 + 5;
					// When the stream has fewer quads than characters, the method returns before
					// writing back, leaving the mesh unchanged.
					if (idx6 > verts.Count - 1)
					{
						return;
					}
					UIVertex vert1 = verts[idx1];
					UIVertex vert2 = verts[idx2];
					UIVertex vert3 = verts[idx3];
					UIVertex vert4 = verts[idx4];
					UIVertex vert5 = verts[idx5];
					UIVertex vert6 = verts[idx6];
					offset = Vector3.right * (letterOffset * j - lineOffset);
					vert1.position += offset;
					vert2.position += offset;
					vert3.position += offset;
					vert4.position += offset;
					vert5.position += offset;
					vert6.position += offset;
					verts[idx1] = vert1;
					verts[idx2] = vert2;
					verts[idx3] = vert3;
					verts[idx4] = vert4;
					verts[idx5] = vert5;
					verts[idx6] = vert6;
					glyphIdx++;
				}
				// Steps past the glyph slot counted for the newline that ended this line.
				glyphIdx++;
			}
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}

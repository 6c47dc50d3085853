/*
 * Colours the snake body by pointing each material's _ColorIdx vector into _GradientTex: y picks a
 * row from a colour index, and x slides between the first and last column texel centres. Setup
 * must run before SetColor or UpdateSelected because it reads the texture size.
 */
using UnityEngine;

public class SnakeBody : MonoBehaviour {

	bool m_Selected;

	float m_InvHalfTexWidth;
	float m_InvTexHeight;

	float m_Speed = 1.0f;

	public void SetSpeed(float a_Val)
	{
		m_Speed = a_Val;
	}

	Vector4 m_UV = new Vector4();
	
	public void PlayAnim(string a_Anim)
	{
		GetComponent<VertexAnimator>().Play(a_Anim, VertexAnimator.PlayMode.ToEnd, m_Speed);
	}

	public void Setup()
	{
		Texture tex = renderer.material.GetTexture("_GradientTex");
		m_InvHalfTexWidth = 0.5f/tex.width;
		m_InvTexHeight = 1f/tex.height;
		m_UV.x = m_InvHalfTexWidth;
	}

	public void Pose(string a_Anim)
	{
		VertexAnimator animator = GetComponent<VertexAnimator>();
		animator.PoseAnim(a_Anim, animator.GetLength(a_Anim));
	}

	public void SetColor(int a_Val)
	{
		// With a 4-pixel-high texture, index 0 gives 1 − 0.125 = 0.875, index 1 gives 0.625, and
		// index 2 wraps back to 0.875, so the modulo keeps results within the top two rows.
		m_UV.y = 1.0f - (m_InvTexHeight * a_Val + m_InvTexHeight * (0.5f)) % (m_InvTexHeight * 2.0f);
		UpdateColorIdx(transform);
	}

	/// <summary>
	/// Recurses through every child, so all materials of every renderer under this object get the
	/// same vector.
	/// </summary>
	void UpdateColorIdx(Transform a_Current)
	{
		if(a_Current.renderer != null)
		{
			Material[] mats = a_Current.renderer.materials;
			foreach(Material mat in mats)
			{
				mat.SetVector("_ColorIdx", m_UV);
			}
		}

		for(int i = 0; i < a_Current.childCount; ++i)
		{
			UpdateColorIdx(a_Current.GetChild(i));
		}
	}
	
	public void UpdateSelected(float x)
	{
		m_UV.x = Mathf.Lerp(m_InvHalfTexWidth, 1f - m_InvHalfTexWidth, x);
		UpdateColorIdx(transform);
	}
	
}

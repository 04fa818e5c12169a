using System;
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(Renderer))]
public class FlareGlow : MonoBehaviour
{
	private Renderer m_renderer;
	private MaterialPropertyBlock m_block;
	
	public Color StartColor = Color.white;
	public Color EndColor = Color.white;
	public float SpriteScale = 1f;
	[Range(0.0001f, 10f)]
	public float GradientScale = 1f;

	public void Awake()
	{
		m_renderer = GetComponent<Renderer>();
	}

	public void Update()
	{
		if(m_block == null)
			m_block = new MaterialPropertyBlock();

		// Get the current value of the material properties in the renderer.
		m_renderer.GetPropertyBlock(m_block);
		
		m_block.SetColor("_StartColor", StartColor);
		m_block.SetColor("_EndColor", EndColor);
		m_block.SetFloat("_ScaleTexture", SpriteScale);
		m_block.SetFloat("_ScaleGradient", GradientScale);
		
		// Apply the edited values to the renderer.
		m_renderer.SetPropertyBlock(m_block);
	}
}

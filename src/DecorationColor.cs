/*
 * Gives each decoration its own _Color through a MaterialPropertyBlock, so objects can share one
 * material yet tint differently. It runs on Awake and on inspector edits, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(MeshRenderer))]
public class DecorationColor : MonoBehaviour
{
	public Color Color = Color.white;

	private MaterialPropertyBlock m_PropertyBlock;
	private Renderer m_renderer;

	private void Awake()
	{
		UpdateColor();
	}

	private void OnValidate()
	{
		UpdateColor();
	}

	private void UpdateColor()
	{
		// Created lazily because OnValidate can run before Awake, when neither field is set yet.
		if(m_PropertyBlock == null)
			m_PropertyBlock = new MaterialPropertyBlock();

		if(m_renderer == null)
			m_renderer = GetComponent<MeshRenderer>();

		m_renderer.GetPropertyBlock(m_PropertyBlock);
		// Clearing after the read drops any other per-renderer overrides, so the block applied
		// below carries only _Color.
		m_PropertyBlock.Clear();

		m_PropertyBlock.SetColor("_Color", Color);
		
		m_renderer.SetPropertyBlock(m_PropertyBlock);
	}
}

/*
 * Creates one material per shader name on first request and caches it. Dispose destroys every
 * cached material and empties the cache, so later calls to Get build new ones.
 */
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : System.IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            // Repeated requests for the same shader name return the same material instance.
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                // An unknown shader name throws instead of returning null.
                if (shader == null)
                    throw new System.ArgumentException(string.Format("Shader not found ({0})", shaderName));

                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var kvp in m_Materials)
                   GraphicsUtils.Destroy(kvp.Value);

            m_Materials.Clear();
        }
    }
}

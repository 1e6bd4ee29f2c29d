/*
 * Caches one material per shader name. A material is created on its first request, and Dispose
 * destroys every cached material.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            // Later requests with the same name return the same Material instance.
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                // An unknown shader raises an ArgumentException and caches nothing.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The name keeps only the text after the last slash; with no slash, LastIndexOf
                // gives -1 and the whole name is kept. DontSave keeps the material from being
                // saved or unloaded automatically, and Dispose destroys it.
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
            foreach (var mat in m_Materials)
                GraphicsUtils.Destroy(mat.Value);

            // Clearing the cache lets the factory be reused, with later Get calls building fresh
            // materials.
            m_Materials.Clear();
        }
    }
}

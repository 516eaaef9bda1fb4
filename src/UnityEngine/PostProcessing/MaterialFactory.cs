/*
 * Keeps one material per shader name so repeated lookups reuse the same instance, and frees all of
 * them together when disposed. Get checks the dictionary first and only searches for the shader
 * and builds a material on a miss. Dispose destroys every cached material and empties the cache,
 * so a later Get builds new ones.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// This class lets you create new materials and gracefully ignores
    /// calls to DestroyImmediate on NULL objects.
    /// </summary>
    public sealed class MaterialFactory : IDisposable
    {
        /// <summary>
        /// Keyed by the exact shader name passed to Get. Each value is created here and belongs to
        /// this factory until Dispose.
        /// </summary>
        Dictionary<string, Material> m_Materials;

        /// <summary>
        /// Creates a new instance of the <see cref="MaterialFactory"/> class.
        /// </summary>
        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        /// <summary>
        /// Gets a material.
        /// </summary>
        /// <param name="shaderName">Name of the shader</param>
        /// <returns>A new material</returns>
        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                // An unknown name throws before anything is cached, so the next call for that name
                // searches again.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The display name keeps only the text after the last slash, so "Hidden/Foo"
                // becomes "PostFX - Foo". With no slash, LastIndexOf gives -1 and the whole name
                // is kept.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        /// <summary>
        /// Disposes the factory and destroy all the created materials.
        /// </summary>
        public void Dispose()
        {
            foreach (var material in m_Materials)
                GraphicsUtils.Destroy(material.Value);

            m_Materials.Clear();
        }
    }
}

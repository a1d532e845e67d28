/*
 * Caches one Material per shader name, creating it on the first Get and throwing ArgumentException
 * when Shader.Find returns null. Dispose passes every cached material to GraphicsUtils.Destroy and
 * empties the cache.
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

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                if (shader == null)
                    throw new System.ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The name uses the text after the last slash, so Hidden/Foo becomes PostFX - Foo;
                // DontSave keeps it out of saved scenes.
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
            foreach (var material in m_Materials)
                GraphicsUtils.Destroy(material.Value);

            m_Materials.Clear();
        }
    }
}

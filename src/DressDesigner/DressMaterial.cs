/*
 * Describes a detail material whose two textures are found in Resources by name; LoadTextures
 * fills them in when needed, and SetValues copies one instance's fields into another.
 */
using UnityEngine;

namespace DressDesigner
{
    /// <summary>
    /// A detail material: a tiled detail normal map (Resources/DressDesigner/DetailMaps/&lt;name&gt;
    /// and its _Preview) with its strength, smoothness and specular colour.
    /// </summary>
    public class DressMaterial
    {
        public int id;
        public bool unlocked;
        public string name;
        public Texture2D detailNormalMap;
        public Texture2D detailNormalMapPreview;
        public float intensity = 1f;
        public float detailNormalMapTile = 1f;
        public float smoothness = 0.5f;
        public Color specularColor = Color.black;

        public void LoadTextures()
        {
            // Only empty slots are loaded, so textures already present, for instance taken over
            // through SetValues, stay as they are; a missing resource leaves the field null.
            if (detailNormalMap == null)
                detailNormalMap = Resources.Load("DressDesigner/DetailMaps/" + name, typeof(Texture2D)) as Texture2D;
            if (detailNormalMapPreview == null)
                detailNormalMapPreview = Resources.Load("DressDesigner/DetailMaps/" + name + "_Preview", typeof(Texture2D)) as Texture2D;
        }

        public void SetValues(DressMaterial m)
        {
            id = m.id;
            unlocked = m.unlocked;
            name = m.name;
            // Texture fields copy the reference, so both instances share the same Texture2D
            // objects.
            detailNormalMap = m.detailNormalMap;
            detailNormalMapPreview = m.detailNormalMapPreview;
            intensity = m.intensity;
            detailNormalMapTile = m.detailNormalMapTile;
            smoothness = m.smoothness;
            specularColor = m.specularColor;
        }
    }
}

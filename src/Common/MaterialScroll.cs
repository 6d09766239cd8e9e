namespace FendaTo.Common
{
    using UnityEngine;

    /// <summary>
    /// Scrolls the main texture of the attached renderer's material, for flowing water and the
    /// like, while scrollable is set.
    /// </summary>
    [RequireComponent(typeof(Renderer))]
    public class MaterialScroll : MonoBehaviour
    {
        #region Fields

        public bool scrollable = true;
        /// <summary>
        /// Texture offset change per second, in UV units.
        /// </summary>
        public Vector2 speed = new Vector2(0f, 0.1f);

        private Renderer cachedRenderer;

        #endregion

        #region Methods

        void Update()
        {
            if (!scrollable) return;

            if (!cachedRenderer) cachedRenderer = GetComponent<Renderer>();
            Material material = cachedRenderer.material;
            Vector2 offset = material.mainTextureOffset + speed * Time.deltaTime;
            // Kept within -1..1 so the offset never grows large enough to lose precision.
            material.mainTextureOffset = new Vector2(offset.x % 1f, offset.y % 1f);
        }

        #endregion
    }
}

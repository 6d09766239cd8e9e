namespace FendaTo.Common
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Switches between camera post effects by id. Each controller holds its effects as
    /// behaviours; enabling one id turns that effect on and the others off.
    /// </summary>
    public class PostProcessController : MonoBehaviour
    {
        public enum PostProcessId : byte
        {
            None = 0,
            Woods = 10,
        }

        [Serializable]
        public class PostEffect
        {
            public PostProcessId id;
            public Behaviour effect;
        }

        #region Fields

        public List<PostEffect> effects = new List<PostEffect>();

        #endregion

        #region Methods

        /// <summary>
        /// Applies to every controller in the loaded scenes; None turns all effects off.
        /// </summary>
        public static void EnablePostEffect(PostProcessId id)
        {
            foreach (PostProcessController controller in FindObjectsOfType<PostProcessController>())
            {
                foreach (PostEffect postEffect in controller.effects)
                {
                    if (postEffect.effect) postEffect.effect.enabled = postEffect.id == id;
                }
            }
        }

        #endregion
    }
}

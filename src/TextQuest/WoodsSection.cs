/*
 * Defines one section of a wrapping woods area. Each section stores a 3×3 chunk layout, its eight
 * neighbour section ids with their rotations, and a wrap rule plus target for each of its four
 * edges. When the player exits, OnTriggerExit finds the edge crossed and applies that edge's rule
 * to the inherited wrap overrides. It then hands off to the base wrap. A static midWrap flag makes
 * every section ignore exits until the wrap has settled.
 */
using FendaTo.Common;
using FendaTo.Common.Collections;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The WoodsSection class is used in the Woodland building location.
    /// </summary>
	public class WoodsSection : TqWrapZone 
	{
		public WoodsSectionId id;
        public WoodsChunkId topLeftChunk = WoodsChunkId.Basic;
        public WoodsChunkId topCenterChunk = WoodsChunkId.Basic;
        public WoodsChunkId topRightChunk = WoodsChunkId.Basic;
        public WoodsChunkId centerLeftChunk = WoodsChunkId.Basic;
        public WoodsChunkId centerChunk = WoodsChunkId.Empty;
        public WoodsChunkId centerRightChunk = WoodsChunkId.Basic;
        public WoodsChunkId bottomLeftChunk = WoodsChunkId.Basic;
        public WoodsChunkId bottomCenterChunk = WoodsChunkId.Basic;
        public WoodsChunkId bottomRightChunk = WoodsChunkId.Basic;

        public WoodsSectionId topLeftSection;
        public WoodsSectionId topSection;
        public WoodsSectionId topRightSection;
        public WoodsSectionId leftSection;
        public WoodsSectionId rightSection;
        public WoodsSectionId bottomLeftSection;
        public WoodsSectionId bottomSection;
        public WoodsSectionId bottomRightSection;

        public WoodsWrapType xMinWrapping = WoodsWrapType.Self;
        public WoodsWrapType xMaxWrapping = WoodsWrapType.Self;
        public WoodsWrapType zMinWrapping = WoodsWrapType.Self;
        public WoodsWrapType zMaxWrapping = WoodsWrapType.Self;
        public WoodsSectionId xMinWrapTarget = WoodsSectionId.Empty;
        public WoodsSectionId xMaxWrapTarget = WoodsSectionId.Empty;
        public WoodsSectionId zMinWrapTarget = WoodsSectionId.Empty;
        public WoodsSectionId zMaxWrapTarget = WoodsSectionId.Empty;

        public float topLeftRotation;
        public float topRotation;
        public float topRightRotation;
        public float leftRotation;
        public float rightRotation;
        public float bottomLeftRotation;
        public float bottomRotation;
        public float bottomRightRotation;

        /// <summary>
        /// Set only through WoodReference and needed before any exit through a Target edge.
        /// </summary>
        private WoodsManager woodsReference;
        public WoodsManager WoodReference
        {
            set { woodsReference = value; }
        }

        /// <summary>
        /// Nine chunks in row-major order from top-left, with the centre at index 4.
        /// </summary>
        public WoodsChunkId[] Chunks
        {
            get
            {
                return new WoodsChunkId[]
                {
                    topLeftChunk,topCenterChunk,topRightChunk,
                    centerLeftChunk,centerChunk,centerRightChunk,
                    bottomLeftChunk,bottomCenterChunk,bottomRightChunk,
                };
            }
        }

        /// <summary>
        /// The eight neighbours in row-major order with the centre skipped.
        /// SurroundingSectionRotations uses the same order.
        /// </summary>
        public WoodsSectionId[] SurroundingSections
        {
            get
            {
                return new WoodsSectionId[]
                {
                    topLeftSection,topSection,topRightSection,
                    leftSection,rightSection,
                    bottomLeftSection,bottomSection,bottomRightSection
                };
            }
        }

        public float[] SurroundingSectionRotations
        {
            get
            {
                return new float[]
                {
                    topLeftRotation,topRotation,topRightRotation,
                    leftRotation,rightRotation,
                    bottomLeftRotation,bottomRotation,bottomRightRotation
                };
            }
        }

        /// <summary>
        /// Shared by all sections. It is set when a wrap starts and cleared after one fixed update
        /// and two frames, so exits fired by the wrap's own move are ignored.
        /// </summary>
        static bool midWrap = false;
        IEnumerator DelayCoroutine()
        {
            yield return new WaitForFixedUpdate();
            yield return null;
            yield return null;

            midWrap = false;
        }

        protected override void OnTriggerExit(Collider col)
        {
            Debug.Log(gameObject.name);
            if (midWrap)
                return;

			// The player's position is clamped onto the collider's bounds, so a player outside the
			// box yields a point on the edge it left by.
			Vector3 point = CachedCollider.ClosestPointOnBounds(col.transform.position);

            // Leaving past min x with a Target rule sets the max-x override to that target
            // section. Any Empty edge crossed ends the method before midWrap is set.
            if (point.x <= MinX)
            {
                if (xMinWrapping == WoodsWrapType.Empty)
                    return;
                else if (xMinWrapping == WoodsWrapType.Target)
                    wrapOverrideMaxX = woodsReference.GetSection(xMinWrapTarget);
            }
            if (point.x >= MaxX)
            {
                if (xMaxWrapping == WoodsWrapType.Empty)
                    return;
                else if (xMaxWrapping == WoodsWrapType.Target)
                    wrapOverrideMinX = woodsReference.GetSection(xMaxWrapTarget);
            }
            // For z edges, a Self rule also clears the override to null before any target is set.
            if (point.z <= MinZ)
            {
                if (zMinWrapping == WoodsWrapType.Empty)
                    return;
                wrapOverrideMaxZ = null;
                if (zMinWrapping == WoodsWrapType.Target)
                {
                    wrapOverrideMaxZ = woodsReference.GetSection(zMinWrapTarget);
                }
            }
            if (point.z >= MaxZ)
            {
                if (zMaxWrapping == WoodsWrapType.Empty)
                    return;
                wrapOverrideMinZ = null;
                if (zMaxWrapping == WoodsWrapType.Target)
                {
                    // Leaving past max z with a Target rule also sets the inherited min-z flip
                    // flag along with the override.
                    flipOverrideMinZ = true;
                    wrapOverrideMinZ = woodsReference.GetSection(zMaxWrapTarget);
                }
            }

            midWrap = true;

            // midWrap is set before the base wrap runs, so exits raised during the move are
            // skipped.
            base.OnTriggerExit(col);

            StartCoroutine(DelayCoroutine());
        }
    }
}

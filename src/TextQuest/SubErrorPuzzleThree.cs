/*
 * Runs a password puzzle built from letter tiles, podiums and slots. Start gathers all three from
 * the children and subscribes to each tile's VerbSuccess. When a tile is dropped, WarpTile fades
 * its image out over tileDisolveTime. It then either places the tile on the podium that carries
 * the same letter or destroys it if no podium matches. Slots are containers that hold one inserted
 * tile, and SlotValues reports their letters in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// SubErrorLetterTile class is the controller for any of the
    /// Letter Tiles used in the Password puzzle of the 
    /// sub-error challenge at the Glenraccoon Trail.
    /// </summary>
    public class SubErrorLetterTile : Item
    {
        /// <summary>
        /// None is zero and means no tile. Letters are compared by value with podium and slot
        /// letters.
        /// </summary>
        public enum LetterValue
        {
            None = 0,
            A = 10, B = 20, C = 30, D = 40, E = 50, F = 60, G = 70, H = 80, I = 90, J = 100,
            K = 110, L = 120, M = 130, N = 140, O = 150, P = 160, Q = 170, R = 180, S = 190, T = 200,
            U = 210, V = 220, W = 230, X = 240, Y = 250, Z = 260,
        };

        Image tileImage;
        public Image TileImage
        {
            get
            {
                // Looks up the first Image in the children once and reuses it.
                return tileImage ? tileImage : tileImage = GetComponentInChildren<Image>();
            }
        }

        public LetterValue value;
    }

    /// <summary>
    /// SubErrorLetterTilePodium class is the controller for the Letter Tile Podium
    /// Tiles used in the Password puzzle of the sub-error challenge at the Glenraccoon Trail.
    /// </summary>
    public class SubErrorLetterTilePodium : MonoBehaviour
    {
        public SubErrorLetterTile.LetterValue letter;
        public Transform tileAnchor;
        public Transform TileAnchor
        {
            get
            {
                // Without a tileAnchor the podium's own transform is used.
                return tileAnchor ? tileAnchor : transform;
            }
        }
    }

    /// <summary>
    /// SubErrorPuzzleThree class is the controller for the Password puzzle in
    /// the sub-error challenge at the Glenraccoon Trail.
    /// </summary>
    public class SubErrorPuzzleThree : SubErrorPuzzle
    {
        public string password = string.Empty;
        public float tileDisolveTime = 1f;

        /// <summary>
        /// One entry per slot in tileSlots order, with a space for an empty slot. For example,
        /// slots holding A, nothing and C give "A", " ", "C".
        /// </summary>
        public List<string> SlotValues
        {
            get
            {
                List<string> values = new List<string>();
                for (int i = 0; i < tileSlots.Length; i++ )
                {
					values.Add(tileSlots[i].Value == SubErrorLetterTile.LetterValue.None ? " " : tileSlots[i].Value.ToString());
                }
                return values;
            }
        }

        public SubErrorLetterTile[] tiles = new SubErrorLetterTile[0];
        public SubErrorLetterTilePodium[] podiums = new SubErrorLetterTilePodium[0];
        public SubErrorTileSlot[] tileSlots = new SubErrorTileSlot[0];

        /// <summary>
        /// Only the Drop verb starts the warp. Other verbs on a tile are ignored.
        /// </summary>
        void OnTileDropped(InteractiveObject tileObject, Verb verb)
        {
            if (verb.verb == VerbType.Drop)
            {
                SubErrorLetterTile tile = tileObject as SubErrorLetterTile;
                StartCoroutine(WarpTile(tile));
            }
        }

        IEnumerator WarpTile(SubErrorLetterTile tile)
        {
            SubErrorLetterTilePodium tilePodium = null;
            float disolveTime = tileDisolveTime;
            // The first podium with a matching letter is used.
            foreach (SubErrorLetterTilePodium podium in podiums)
            {
                if (podium.letter == tile.value)
                {
                    tilePodium = podium;
                    break;
                }
            }
            // The tile cannot be interacted with while it fades.
            tile.InteractionCollider.enabled = false;
            while (disolveTime > 0f)
            {
                // Fill shrinks with the remaining time. With tileDisolveTime 1 and 0.25 s left,
                // fill is 0.25.
                tile.TileImage.fillAmount = disolveTime / tileDisolveTime;
                disolveTime -= Time.deltaTime;
                yield return null;
            }

            if (tilePodium != null)
            {
                // The tile is moved first and then parented, so it keeps the anchor's world
                // position. Full fill and interaction are restored.
                tile.transform.position = tilePodium.TileAnchor.position;
                tile.transform.parent = tilePodium.TileAnchor;
                tile.TileImage.fillAmount = 1f;
                tile.InteractionCollider.enabled = true;
            }
            else
            {
                Destroy(tile.gameObject);
            }
        }

        void Start()
        {
            // Replaces the inspector arrays with the tiles, podiums and slots found among the
            // children at start.
            tiles = GetComponentsInChildren<SubErrorLetterTile>();
            podiums = GetComponentsInChildren<SubErrorLetterTilePodium>();
            tileSlots = GetComponentsInChildren<SubErrorTileSlot>();
            foreach (SubErrorLetterTile tile in tiles)
                tile.VerbSuccess += OnTileDropped;
        }
    }

    /// <summary>
    /// SubErrorTileSlot class is the controller for the Tile Slots used in the 
    /// Password puzzle of the sub-error challenge at the Glenraccoon Trail.
    /// </summary>
    public class SubErrorTileSlot : Container
    {
        public Transform tileAnchor;
        SubErrorLetterTile insertedTile;

		public override string Description {
			get {
				return base.Description;
			}
		}

        /// <summary>
        /// Setting this only records the tile. InsertTile also moves it into place.
        /// </summary>
        public SubErrorLetterTile InsertedTile
        {
            get { return insertedTile; }
            set { insertedTile = value; }
        }

        public SubErrorLetterTile.LetterValue Value
        {
            get
            {
                // An empty slot reports None.
                return InsertedTile ? InsertedTile.value : SubErrorLetterTile.LetterValue.None;
            }
        }
        public Transform TileAnchor
        {
            get
            {
                return tileAnchor ? tileAnchor : transform;
            }
        }

        public void InsertTile(SubErrorLetterTile tile)
        {
            // Parenting and then zeroing the local position and rotation snaps the tile exactly
            // onto the anchor.
            tile.transform.parent = TileAnchor;
            tile.transform.localPosition = Vector3.zero;
            tile.transform.localRotation = Quaternion.identity;

            insertedTile = tile;
        }
    }
}

/*
 * Runs a pillar puzzle in which the player spells a word by touching letter pillars. Each
 * LetterPillar raises OnPillarHit. SubErrorPuzzleOne appends the letter and checks the sequence
 * against paths: a prefix of any path lights the pillar, an exact match completes the puzzle and
 * drops the barrier, and anything else unlights every pillar and raises the barrier. A pillar
 * whose letter is "-" empties the sequence and re-arms all pillars. Pillars only light once armed
 * by Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// LetterPillar class is the core puzzle controller in
    /// the sub-error challenge at the Glenraccoon Trail.
    /// </summary>
    public class LetterPillar : MonoBehaviour
    {
        /// <summary>
        /// Raised with this pillar and its letter each time the player touches it while unlit.
        /// </summary>
        public event PillarEvent OnPillarHit = delegate (LetterPillar a, string b) { return; };
        public delegate void PillarEvent(LetterPillar pillar, string letter);

        public string letter = string.Empty;
        public GameObject indicator;
        public AudioClip activationSound;

        /// <summary>
        /// initialized arms the pillar so Activate can light it. activated marks it lit.
        /// </summary>
        bool initialized = false;
        bool activated = false;

        AudioSource Audio
        {
            get
            {
                // Prefers an AudioSource on this object, otherwise the first one in its children.
                return GetComponent<AudioSource>() ? GetComponent<AudioSource>() : GetComponentInChildren<AudioSource>();
            }
        }

        /// <summary>
        /// The first call only arms the pillar. Later calls, while already armed, also turn a lit
        /// pillar off.
        /// </summary>
        public void Initialize()
        {
            if (!initialized)
            {
                initialized = true;
            }
            else
            {
                if (activated)
                {
                    activated = false;
                    indicator.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Disarms the pillar, so it cannot light again until Initialize is called.
        /// </summary>
        public void Deactivate()
        {
            initialized = false;
            if (activated)
            {
                activated = false;
                indicator.SetActive(false);
            }
        }

        /// <summary>
        /// Does nothing unless the pillar is armed and unlit, so the sound plays once per lighting.
        /// </summary>
        public void Activate()
        {
            if (initialized && !activated)
            {
                activated = true;
                indicator.SetActive(true);
                Audio.PlayOneShot(activationSound);
            }
        }

        void OnTriggerEnter(Collider col)
        {
            // Lit pillars raise no event, so touching them again has no effect.
            if (col.tag == "Player" && !activated)
            {
                OnPillarHit(this, letter);
            }
        }

        void Start()
        {
            if (indicator.activeSelf)
                indicator.SetActive(false);
        }
    }

    /// <summary>
    /// SubErrorPuzzle base controller for all sub-error puzzles.
    /// </summary>
    public class SubErrorPuzzle : MonoBehaviour
    {
        /// <summary>
        /// Subclass Start methods skip their setup when this is already true.
        /// </summary>
        bool completed = false;
        public bool Completed
        {
            get { return completed; }
            set { completed = value; }
        }
    }

    /// <summary>
    /// SubErrorPuzzleOne class is the controller for the Pillar puzzle in
    /// the sub-error challenge at the Glenraccoon Trail.
    /// </summary>
    public class SubErrorPuzzleOne : SubErrorPuzzle
    {
        public GameObject barrier;
        public List<string> paths = new List<string>();
        public List<LetterPillar> pillars = new List<LetterPillar>();

        /// <summary>
        /// Letters collected so far in touch order. Only a "-" pillar empties it, so after a failed
        /// sequence it keeps the failed letters.
        /// </summary>
        string letters = string.Empty;
        /// <summary>
        /// Pillars counted in the current round, so lingering on or re-touching a pillar adds its
        /// letter only once until pillars are re-initialised or deactivated.
        /// </summary>
        List<LetterPillar> usedPillars = new List<LetterPillar>();

        void OnPillarEvent(LetterPillar pillar, string pillarLetter)
        {
            if (!usedPillars.Contains(pillar))
            {
                usedPillars.Add(pillar);
                if (pillarLetter == "-")
                {
                    letters = string.Empty;
                    // Re-arms every pillar and clears usedPillars. CheckLetters then sees an empty
                    // sequence and lights this pillar.
                    InitializePillars();
                }
                else
                {
                    letters += pillarLetter;
                }

                CheckLetters(pillar);
            }
        }

        void InitializePillars()
        {
            foreach (LetterPillar pillar in pillars)
            {
                pillar.Initialize();
                usedPillars.Clear();
            }
        }

        void DeactivatePillars()
        {
            foreach (LetterPillar pillar in pillars)
            {
                pillar.Deactivate();
                usedPillars.Clear();
            }
        }

        /// <summary>
        /// Worked example with paths ["AB"]: after "-", touching A gives "A", which matches AB at
        /// index 0, so A lights. Touching B gives "AB", which equals the path, so the puzzle
        /// completes and the barrier hides. Touching C instead gives "AC", which breaks at index 1,
        /// so all pillars are deactivated.
        /// </summary>
        void CheckLetters(LetterPillar pillar)
        {
            bool isAvailable = false;
            // An empty sequence, as right after a reset, always counts as valid.
            if (string.IsNullOrEmpty(letters))
            {
                isAvailable = true;
            }
            else
            {
                foreach (string path in paths)
                {
                    if (path == letters)
                    {
                        isAvailable = true;
                        Completed = true;
                        barrier.SetActive(false);
                        break;
                    }
                    else
                    {
                        // A path shorter than the sequence cannot have it as a prefix.
                        if (letters.Length > path.Length)
                        {
                            continue;
                        }
                        else
                        {
                            for (int i = 0; i < letters.Length; i++)
                            {
                                // The prefix check compares letters without regard to case.
                                if (path.ToLower()[i] != letters.ToLower()[i])
                                    break;
                                else
                                {
                                    // All letters matched up to the last one, so the sequence is a
                                    // prefix of this path.
                                    if (i == letters.Length - 1)
                                    {
                                        isAvailable = true;
                                        break;
                                    }
                                }
                            }
                            if (isAvailable)
                                break;
                        }
                    }
                }
            }

            if (!isAvailable)
            {
                // Deactivation also disarms the pillars, so none lights again until a "-" pillar
                // re-initialises them.
                DeactivatePillars();
                if (!barrier.activeSelf)
                    barrier.SetActive(true);
            }
            else
            {
                pillar.Activate();
            }
        }

        void Start()
        {
            if (!Completed)
            {
                // Replaces the inspector list with the LetterPillar children found at start and
                // subscribes to each.
                pillars = GetComponentsInChildren<LetterPillar>().ToList();
                barrier.SetActive(true);
                foreach (LetterPillar pillar in pillars)
                {
                    pillar.OnPillarHit += OnPillarEvent;
                }
            }
        }
    }
}

/*
 * Shows randomly chosen images for an image puzzle. At start, SubErrorPuzzleTwo links each
 * SubErrorImage child to itself and loads a CSV asset of responses. It sorts those responses into
 * final and regular lists by the row's ID. A SubErrorImage's GenerateImage asks the controller for
 * image info that has not been used yet. It shows the sprite and, when the info carries an
 * animator controller, runs it with a bool parameter set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// SubErrorImage class is the controller for the Image portion of the
    /// sub-error puzzle at the Glenraccoon Trail.
    /// </summary>
    public class SubErrorImage : MonoBehaviour
    {
        /// <summary>
        /// Assigned by SubErrorPuzzleTwo.Start, which must run before GenerateImage.
        /// </summary>
        public SubErrorPuzzleTwo puzzleController;

        SpriteRenderer imageRenderer;
        SpriteRenderer SpriteRenderer
        {
            get
            {
                // The sprite renderer and the animator below are each looked up in the children
                // once and reused.
                return imageRenderer ? imageRenderer : imageRenderer = GetComponentInChildren<SpriteRenderer>();
            }
        }

        Animator imageAnimator;
        Animator ImageAnimator
        {
            get
            {
                return imageAnimator ? imageAnimator : imageAnimator = GetComponentInChildren<Animator>();
            }
        }

        Sprite imageSprite;
        RuntimeAnimatorController controller;
        bool animate = false;
        string stateId = string.Empty;

        public void GenerateImage()
        {
            SubErrorImageInfo info = puzzleController.GetImageInfo();
            imageSprite = info.imageSprite;
            // Animation is only set up when the info has a controller. Otherwise only the sprite
            // is shown.
            if (info.controller != null)
            {
                controller = info.controller;
                stateId = info.animationStateId;
                animate = true;
            }
            SetImage();
        }

        void SetImage()
        {
            SpriteRenderer.sprite = imageSprite;
            if (animate)
            {
                ImageAnimator.enabled = true;
                ImageAnimator.runtimeAnimatorController = controller;
                // Sets the Animator bool parameter named by animationStateId to true.
                ImageAnimator.SetBool(stateId, true);
            }
        }
    }

    /// <summary>
    /// One selectable image: its sprite, with an optional animator controller and the bool
    /// parameter that starts it.
    /// </summary>
    [Serializable]
    public class SubErrorImageInfo
    {
        public string id = string.Empty;
        public Sprite imageSprite;
        public string animationStateId = string.Empty;
        public RuntimeAnimatorController controller;
    }

    /// <summary>
    /// SubErrorPuzzleTwo class is the controller for the Image puzzle in
    /// the sub-error challenge at the Glenraccoon Trail.
    /// </summary>
    public class SubErrorPuzzleTwo : SubErrorPuzzle
    {
        const string ID = "ID";
        const string RESPONSE = "RESPONSE";

        public TextAsset responseInfo;
        public List<SubErrorImageInfo> imagesInfo = new List<SubErrorImageInfo>();
        public List<string> responses = new List<string>();
        public List<string> finalResponses = new List<string>();

        public SubErrorImage[] images = new SubErrorImage[0];

        List<SubErrorImageInfo> usedImages = new List<SubErrorImageInfo>();

        /// <summary>
        /// Picks random entries until one not yet handed out is found and records it, so each entry
        /// is returned at most once.
        /// </summary>
        public SubErrorImageInfo GetImageInfo()
        {
            SubErrorImageInfo info = null;
            while (info == null)
            {
                // The integer overload of Random.Range excludes the upper bound, so indices run
                // from 0 to Count-1.
                info = imagesInfo[UnityEngine.Random.Range(0, imagesInfo.Count)];
                if (usedImages.Contains(info))
                {
                    info = null;
                }
                else
                {
                    usedImages.Add(info);
                }
            }
            return info;
        }

        void Start()
        {
            if (!Completed)
            {
                images = GetComponentsInChildren<SubErrorImage>();

                // Each parsed row is read by its ID and RESPONSE column keys.
                var parsedData = Common.CsvParser.ParseCsvToDictionary(responseInfo.text);
                foreach (SubErrorImage image in images)
                    image.puzzleController = this;

                foreach (var row in parsedData)
                {
                    // Rows whose ID contains "FINAL" anywhere, case-sensitively, go to
                    // finalResponses. For example, an ID of "FINAL_2" does.
                    if (row[ID].Contains("FINAL"))
                    {
                        finalResponses.Add(row[RESPONSE]);
                    }
                    else
                    {
                        responses.Add(row[RESPONSE]);
                    }
                }
            }
        }
    }
}

/*
 * A pooled item picker for combat. Show fills selectionArea with one ItemSelection per inventory
 * combat item, numbered from 1, and Hide recycles them. A click on a selection and typed input
 * through CheckInput both end in OnItemSelected. The back button, or typing back or b, raises
 * OnBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;

namespace FendaTo.TextQuest {
    public class CombatItemMenu : MonoBehaviour {
        public delegate void ItemEvent(Item item);
        public delegate void MenuEvent();

        public GameObject root;
        public RectTransform selectionArea;
        public Button backButton;
        public ItemSelection selectionPrefab;

        private Inventory cachedInventory;
        private List<ItemSelection> selections = new List<ItemSelection>();

        public event MenuEvent OnBack = () => { };
        public event ItemEvent OnItemSelected = (Item a) => { };

        protected Inventory CachedInventory {
            get {
                return cachedInventory ? cachedInventory : cachedInventory = Global.Get<Inventory>();
            }
        }

        public void Show() {
            // Building only while the root is inactive keeps a repeated Show from adding a second
            // set of selections.
            if (!root.activeSelf) {
                GenerateItemSelections();
                root.SetActive(true);
            }
        }

        public void Hide() {
            if (root.activeSelf) {
                root.SetActive(false);
                RecycleItemSelections();
            }
        }

        public void CheckInput(string input) {
            // The back words are compared exactly, so case matters here.
            if (input == "back" || input == "b") {
                OnBack();
                return;
            }

            for (int i = 0; i < selections.Count; ++i) {
                // Input matches an item by its name or by its shown number, e.g. "2" picks the
                // second item; only the first match is raised.
                if (!selections[i].ItemReference.CheckName(input) && input != selections[i].Index.ToString()) {
                    continue;
                }
                OnItemSelected(selections[i].ItemReference);
                break;
            }
        }

        private void GenerateItemSelections() {
            RecycleItemSelections();
            List<Item> items = CachedInventory.CombatItems;
            for (int i = 0; i < items.Count; ++i) {
                ItemSelection itemSelection = PoolManager.Request<ItemSelection>(selectionPrefab, selectionArea);
                itemSelection.SetInfo(items[i], i + 1);
                itemSelection.OnItemSelected += ItemSelected;
                selections.Add(itemSelection);
            }
        }

        private void RecycleItemSelections() {
            // Unsubscribing before recycling keeps a reused pooled selection from calling this
            // menu twice.
            for (int i = selections.Count - 1; i >= 0; --i) {
                ItemSelection selection = selections[i];
                selection.OnItemSelected -= ItemSelected;
                selections.RemoveAt(i);
                PoolManager.Recycle(selection.gameObject);
            }
        }

        private void ItemSelected(Item item) {
            OnItemSelected(item);
        }

        private void OnBackClicked() {
            OnBack();
        }

        /// <summary>
        /// Wired in Awake so the back button works before the first Show.
        /// </summary>
        private void Awake() {
            backButton.onClick.AddListener(OnBackClicked);
        }
    }
}

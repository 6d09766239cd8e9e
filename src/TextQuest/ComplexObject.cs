/*
 * Groups several interactive objects under one: its interaction list is its configured child list,
 * and on Awake each child is given this object's Modules so that all of them share the same
 * modules.
 */
using FendaTo.Common;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FendaTo.TextQuest {
    public class ComplexObject : InteractiveObject {
        public bool listOnlyFirst = false;

        public List<InteractiveObject> interactiveObjects = new List<InteractiveObject>();

        public override InteractiveObject[] InteractionList {
            get {
                return interactiveObjects.ToArray();
            }
        }

        protected override void Awake() {
            base.Awake();

            foreach (var interObj in InteractionList) {
                interObj.Modules = Modules;
            }
        }
    }
}

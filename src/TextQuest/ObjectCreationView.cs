/*
 * Declares a view type that adds no members to GameView.
 */
using MEC;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class ObjectCreationView : GameView
    {
    }
}

/*
 * An interaction spot whose own trigger does nothing, leaving only its flag changes to take
 * effect.
 */
using UnityEngine;
using Assets.Scripts.World;

namespace Assets.Scripts.Interaction {
    public class EmptyAction : InteractionSpot
    {
        protected override void Trigger() {
        }
    }
}

/*
 * Exposes a player's Animator and the IDiable object that handles its death.
 */
using UnityEngine;

namespace Player
{
    public interface IPlayerController
    {
        Animator PlayerAnimator { get; }
        IDiable Diable { get; }
    }
}

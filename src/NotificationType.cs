/*
 * Names the kinds of game event, from obstacle spawns and touch input to player damage, menu
 * presses and score loading.
 */
using UnityEngine;

public enum NotificationType
{
    OnSpawnObstacle,
    OnSpawnMultipleObstacles,
    OnSpawnBuilding,
    OnSpeedUp,
    OnTouchedScreenAccel,
    OnTouchedScreenJump,
    OnPlayerJumps,
    OnPlayerLands,
    OnPlayerDestroyed,
    OnPlayerReceiveDamage,
    OnPlayerHitFromBack,
    OnPlayerHitFromSide,
    OnIntroDone,
    OnPressedReturnToMenu,
    OnPressedPlayAgain,
    OnBoughtItem,
    OnFadeOutDone,
    OnBadgeUpdate,
    OnVideoShown,
    OnScoreLoaded,

    /// <summary>
    /// With implicit values from zero, this last member equals 20, the count of members above it.
    /// </summary>
    TotalNotifications,
}

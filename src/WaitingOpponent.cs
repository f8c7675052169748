/*
 * A NetworkingStatus with nothing added; its own type lets ScreenManager's exact-type lookup find
 * it.
 */
using UnityEngine;
using Gameplay;
using ScreenLib;
using DG.Tweening;
using UnityEngine.UI;

public class WaitingOpponent : NetworkingStatus
{
}

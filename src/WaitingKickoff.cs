/*
 * A NetworkingStatus with nothing added; its own type lets ScreenManager's exact-type lookup find
 * it.
 */
using UnityEngine;

using ScreenLib;
using Gameplay;
using UnityEngine.UI;
using UnityEngine.Events;
using SmartLocalization;

public class WaitingKickoff : NetworkingStatus
{
}
